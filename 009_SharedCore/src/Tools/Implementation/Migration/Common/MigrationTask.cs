using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

using Dravelin.SharedCore.Tools.Implementation;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Services;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Serialization;

using Dravelin.Transport.Sftp;
using Dravelin.SharedCore.Xen;
using System.Xml.Serialization;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
	/// <summary>
	/// Summary description for MigrationTask.
	/// </summary>
	[Serializable]
	public class MigrationTask : ICloneable
	{
        /// <summary>
        /// Key shared by EncryptPortableProfileData and DecryptPortableProfileData. Changing it
        /// leaves credentials encrypted earlier unreadable.
        /// </summary>
        private static readonly byte[] password = Encoding.ASCII.GetBytes("PLACEHOLDER_ENCRYPTION_KEY");

        /// <summary>
        /// Returned by the AutoLogon getters when no user, password or domain is known.
        /// </summary>
        private static readonly string undefined = "undefined";

        //temp folder
        private string tempFolder = string.Empty;

        //profile
        private TaskProfile taskProfile;

		#region Constructors
		public MigrationTask()
			: this(MigrationMode.Manual)
		{}	
	
		public MigrationTask(int nameConvention, bool esxEnabled)
			: this(MigrationMode.Manual, nameConvention, esxEnabled)
		{}
	
		/// <summary>
		/// Batch tasks start as Single runs scheduled one hour after creation.
		/// </summary>
		public MigrationTask(MigrationMode mode)
		{
			this.mode = mode;
            if (mode == MigrationMode.Batch)
            {
                this.TaskType = TaskScheduleType.Single;
                this.StartDateTime = DateTime.Now.AddHours(1);
            }
			this.TaskProfile = new TaskProfile();
		}	
	
		/// <summary>
		/// Replaces the profile made by the chained constructor with one built from esxEnabled.
		/// </summary>
		public MigrationTask(MigrationMode mode, int nameConvention, bool esxEnabled)
			: this(mode)
		{
            this.namingConvention = nameConvention;
			this.TaskProfile = new TaskProfile(esxEnabled);
		}						
		#endregion

		#region Fields
		private int id = default(int);
		
		//Esx server info
		private ServerInfo esxServer = null;

		//Migration task type
		private TargetTypeCodes targetType = TargetTypeCodes.NetworkSharedFolder;

		//migration properties
		private TaskScheduleType taskScheduleType = default(TaskScheduleType);
		
		/// <summary>
		/// One block device per volume index, padded by the TargetBlockDevice setter.
		/// </summary>
		private ArrayList targetBlockDevice = new ArrayList();
		private int currentVolume = 0;

		private bool customTempFolder = false;		
		private string vmUuid = string.Empty;
		private string vmFolder = string.Empty;

		//migration mode properties
		private MigrationMode mode = MigrationMode.Manual;
		private MigrationTaskStatus status = MigrationTaskStatus.NotStarted;
		/// <summary>
		/// MinValue means unset; Schedule, InitialDateTime and ChangeRecurrentStartTime compare
		/// against these sentinels.
		/// </summary>
		private TimeSpan migrationTime = TimeSpan.MinValue;
		[NonSerialized]
        private EventHandler onStatusChanged;
		private DateTime startDateTime = DateTime.MinValue;
		private DateTime initialDateTime = DateTime.MinValue;
		/// <summary>
		/// While true, every StartDateTime change is also copied to initialDateTime.
		/// ChangeRecurrentStartTime clears it while rescheduling, so the first start is kept.
		/// </summary>
		private bool isInitialDateTimeChanged = true;
		/// <summary>
		/// Not serialized; the getter rebuilds it from tempFolder whenever that is set.
		/// </summary>
		[NonSerialized]
		[NonSerializable]
		private string migrationConfigFilePath = string.Empty;

		//Client Server
		private InvComputer sourceServer = null;

		private InvComputer targetServer = null;

		//targetInfo		
		private string targetFolder = null;
		private string targetVMName = null;
        [NonSerialized]
        [NonSerializable]
		private string targetShare = null;

		//backup properties
		private MigrationType migrationType = default(MigrationType);

		//x2v properties
		private bool overwrite = false;

		//only 1 type of migration is necessary
        private bool oneTimeMigrationJobDone = false;

		//drives properties
		private LogicalDisksList disksForMigration;

		//Start migration flag
		private bool startImmediately = false;

        //onetime-continuous properties
        private TimeSpan synchronizationInterval = TimeSpan.MinValue;
        private DateTime finalDateTime = DateTime.MinValue;
        [NonSerialized]
        private EventHandler onStartDateTimeChanged;

        [NonSerialized]
        private EventHandler onTaskTypeChanged;

        private ServiceManager serviceManager = null;
	
        //naming_convention for x2v conversion
        private int namingConvention = 0; 

        //windows agent properties
        private bool useWindowsAgent = false;
        private string windowsAgentLogin = string.Empty;
        private string windowsAgentPassw = string.Empty;

        //our defaultNotes
        private static string defaultVmNotes = null;

        //rdm properties
        private string rdmName = null;
        private long rdmSize = 0;
        private bool rdmTypePhysical = true;

        //recurrent run properties
        private bool finalCutoverStep = false;
        private bool wasRunByScheduler = false;
        private bool recurrentInitialRun = true;
        private bool recurrentHotFinalFailed = false;
        private DifferentTargetStepType differentTargetStep = DifferentTargetStepType.Initial;

        //target type
        public enum TargetTypeCodes { NetworkSharedFolder, ESXServer, XENServer, Computer, SpecificStorage, RinohRescue, SDRescue }
        //migration modes
        public enum TaskScheduleType { Manual, Single, SingleCold, Cutover, ContinuousProtection, DifferentTargetCutover,
            BootConfigure, Collect, ConvertToVMware, HMBImageToVM, Replication, ServicePackRecurrentTask, VMToVM, X2VImageToVM }

        //cutover and continuous properties
        private bool useSectorCopying = true;


        private bool isCutoverStopPending = false;
        /// <summary>
        /// Event if task status changed.
        /// </summary>
        public event EventHandler StatusChanged {
            add { onStatusChanged += value; }
            remove { onStatusChanged -= value; }
        }

        /// <summary>
        /// Event if StartDateTime property changed.
        /// </summary>
        public event EventHandler StartDateTimeChanged {
            add { onStartDateTimeChanged += value; }
            remove { onStartDateTimeChanged -= value; }
        }

        /// <summary>
        /// Event if TaskScheduleType property changed.
        /// </summary>
        public event EventHandler TaskTypeChanged {
            add { onTaskTypeChanged += value; }
            remove { onTaskTypeChanged -= value; }
        }


        /// <summary>
        /// Profile for this MigrationTask instance.
        /// </summary>
        public TaskProfile TaskProfile {
            get { return taskProfile; }
            set { taskProfile = value; }
        }

		/// <summary>
		/// Gets or sets current migration task type.
		/// </summary>
		public TaskScheduleType TaskType {
			get { return taskScheduleType; }
			// Choosing ContinuousProtection forces file-based copying; other types leave the
			// copying mode as it was. The event fires after the change.
			set {
				taskScheduleType = value;

                if (taskScheduleType == TaskScheduleType.ContinuousProtection)
                    this.UseSectorCopying = false;

                if (onTaskTypeChanged != null) onTaskTypeChanged(this, System.EventArgs.Empty);
			}
		}

        /// <summary>
        /// Gets or sets current differenet target cutover step type.
        /// </summary>
        public DifferentTargetStepType DifferentTargetStep {
            get { return differentTargetStep; }
            set { differentTargetStep = value; }
        }

        /// <summary>
        /// get or set value, whether uses sector copying.
        /// </summary>
        public bool UseSectorCopying {
            get {
                // After a successful run, the final step of a DifferentTargetCutover is always
                // file-based, whatever was stored.
                if (TaskType == TaskScheduleType.DifferentTargetCutover && DifferentTargetStep == DifferentTargetStepType.Final && RecurrentSucceed)
                    return false;
                else return useSectorCopying;
            }
            set { useSectorCopying = value; }
        }


		/// <summary>
		/// Gets or sets transfer mode for migration task.
		/// </summary>
		public TransferMode TransferModeProperty {
			get {
                return UseSectorCopying ? TransferMode.BlockBased : TransferMode.FileBased;
			}
			set {
                // Any value other than FileBased selects block-based copying.
                this.UseSectorCopying =! (value == TransferMode.FileBased);
			}	
		}



        /// <summary>
        /// get value, whether uses cold migration.
        /// </summary>
        public bool UseColdMigration {
            // SingleCold is always cold. Otherwise, a hot final attempt that has not failed wins.
            // Otherwise, only the final step of Cutover or DifferentTargetCutover is cold.
            get {
                if (TaskType == TaskScheduleType.SingleCold) return true;
                if (TryUseHotFinal && !RecurrentHotFinalFailed) return false;
                if (RecurrentFinalStep)
                {
                    if (TaskType == TaskScheduleType.DifferentTargetCutover || TaskType == TaskScheduleType.Cutover)
                        return true;
                    else
                        return false;
                }                
                else return false;
            }
        }


        /// <summary>
        /// Gets or sets time interval between recurrent migrations.
        /// </summary>
        public TimeSpan SynchronizationInterval {
            get { return synchronizationInterval; }
            set { synchronizationInterval = value; }
        }

        /// <summary>
        /// Gets or sets date and time of finishing recurrent migrations.
        /// </summary>
        public DateTime FinalDateTime {
            get { return finalDateTime; }
            set { finalDateTime = value; }
        }



        /// <summary>
        /// Change startDateTime on next recurrent task run.
        /// </summary>
        /// <returns>new startDateTime is setted.</returns>
        public bool ChangeRecurrentStartTime() {
            // Moves a scheduled, non-final recurrent task to its next slot on the interval grid
            // starting at StartDateTime, or to a final step once the grid passes FinalDateTime. A
            // pending stop consumes the call without rescheduling. The return value is true
            // whenever the task qualified, even if the time stayed the same.
            this.isInitialDateTimeChanged = false;
            bool valueChanged = false;
            int waitTimeDelayBeforeStart = 0; // seconds
            if(!this.isCutoverStopPending) {
                if(this.RecurrentTask && this.Schedule && !this.RecurrentFinalStep) {
                    DateTime tempForCurrentTerm = System.DateTime.Now.AddSeconds(waitTimeDelayBeforeStart);
                    valueChanged = true;
                    // Calculate closest time to the current for the next task execution from startDateTime with fixed SynchronizationInterval
                    DateTime closestTime = startDateTime;
                    // useSectorCopying should be false
                    this.UseSectorCopying = false;
                    // File can'tb be overwrite
                    this.overwrite = false;

                    // Advances in whole intervals until the time is not earlier than now. For
                    // example, start 10:00, interval 30 minutes, now 11:10 gives 11:30. The
                    // interval must be positive or the loop never ends.
                    for(; closestTime < tempForCurrentTerm; closestTime += synchronizationInterval) {
                    }

                    // Still before FinalDateTime, so another intermediate step runs.
                    if(closestTime < this.finalDateTime) {
                        this.StartDateTime = closestTime;
                        this.RecurrentFinalStep = false;
                    }
                    else if(this.TaskType == TaskScheduleType.Cutover || (this.TaskType == TaskScheduleType.DifferentTargetCutover && this.DifferentTargetStep == DifferentTargetStepType.Final)) {
                        // Past the final time, only Cutover and final-step DifferentTargetCutover
                        // get a final run, at FinalDateTime or now, whichever is later.
                        // ContinuousProtection keeps its previous start.
                        this.RecurrentFinalStep = true;
                        this.StartDateTime = this.FinalDateTime > tempForCurrentTerm ? this.FinalDateTime : tempForCurrentTerm;
                    }

                    // Every task that qualified is set to Waiting, even when no new time was
                    // chosen.
                    this.Status = MigrationTaskStatus.Waiting;
        			
                }
            }
            else {
                this.isCutoverStopPending = false;
            }
            this.isInitialDateTimeChanged = true;
            return valueChanged;
        }


		#endregion

        #region continuous and cutover props

        private bool continuousSucceed = false;

        /// <summary>
        /// if cutover or continuous task status completed or failed on this run
        /// </summary>
        public bool RecurrentSucceed {
            get { return continuousSucceed; }
            set { continuousSucceed = value; }
        }

        #endregion

        #region Windows agent migration

        /// <summary>
        /// Whether to use agent login/passw or default source login/passw for migration service
        /// </summary>
        public bool UseWindowsAgent
        {
            get { return useWindowsAgent; }
            set { useWindowsAgent = value; }
        }

        /// <summary>
        /// Agent login
        /// </summary>
        public string WindowsAgentLogin
        {
            get { return windowsAgentLogin; }
            set { windowsAgentLogin = value; }
        }

        /// <summary>
        /// Agent password
        /// </summary>
        public string WindowsAgentPassw
        {
            get { return windowsAgentPassw; }
            set { windowsAgentPassw = value; }
        }
	
        #endregion

        

        public string DefaultVmNotes {
            get { return defaultVmNotes; }
            set { defaultVmNotes = value; }
        }

        /// <summary>
        /// Gets or sets flag if fish file naming should be used (with _disk0, _disk1...).
        /// </summary>
        public int NamingConvention {
            get { return namingConvention; }
            set { namingConvention = value; }
        }

        /// <summary>
        /// Gets or sets temproraty image files path if not default.
        /// </summary>
        public string CustomTempFolder {
            get {
                if (!customTempFolder) return null;
                return tempFolder;
            }
            set {
                customTempFolder = true;
                tempFolder = value;
            }
        }



		#region MigrationProperties

		/// <summary>
		/// Gets or sets flag if we should overwrite existing image files.
		/// </summary>
		public bool Overwrite {
			get { return overwrite; }
			set { overwrite = value; }
		}

		/// <summary>
		/// Gets or sets migration time (TimeSpan).
		/// </summary>
		public TimeSpan MigrationTime {
			get { return migrationTime; }
			set { migrationTime = value; }
		}

        public bool UseRemoteLogin
        {
            get { return TaskProfile.UseRemoteLogin; }
            set { TaskProfile.UseRemoteLogin = value; }
        }

		
		/// <summary>
		/// SFTP style target image file name.
		/// </summary>
		/// <param name="volumeIndex">volume</param>
		/// <returns>SFTP style target image file name</returns>
		public string SftpStyleTargetFile(int volumeIndex)
		{
			ServerInfo server = EsxServer;
            if (server == null) return null;

            // On appliances, XEN uses the regular image path and ESX the /tmp appliance path. An
            // appliance on any other target falls through to the host address. An empty port is
            // passed as null.
            if (server.UseVa) //ESX & XEN with VA have access by SFTP to /tmp folder,
            {
                if (targetType == TargetTypeCodes.XENServer && server is XenServerInfo)
                    return SftpPathHelper.MakeSftpPath((server as XenServerInfo).VaAddress, (server.Port.Length == 0) ? null : server.Port,
                                server.AgentLogin, server.AgentPassword, ((GetTargetImageFileName(volumeIndex, false).StartsWith("/")) ? "" : "/") + GetTargetImageFileName(volumeIndex, false));
                else if (targetType == TargetTypeCodes.ESXServer)
                return SftpPathHelper.MakeSftpPath(server.VaAddress, (server.Port.Length == 0) ? null : server.Port,
                            server.AgentLogin, server.AgentPassword, ((GetVaTargetImageFileName(volumeIndex).StartsWith("/")) ? "" : "/") + GetVaTargetImageFileName(volumeIndex));
            }
            
            // A leading slash is added when the path lacks one, e.g. "vm/vm.vmdk" becomes
            // "/vm/vm.vmdk".
            return SftpPathHelper.MakeSftpPath(server.Address, (server.Port.Length == 0) ? null : server.Port,
				server.AgentLogin, server.AgentPassword, ((GetTargetImageFileName(volumeIndex, false).StartsWith("/")) ? "" : "/") + GetTargetImageFileName(volumeIndex, false));
		}

		/// <summary>
		/// Current SFTP style target image file name.
		/// </summary>
		public string SftpStyleCurrentTargetFile
		{
			get {
				return SftpStyleTargetFile(currentVolume);
			}		
		}

		/// <summary>
		/// Check whenever image file has folder else current task folder.
		/// </summary>
        /// <param name="volumeIndex">volume</param>
        /// <returns>true/false</returns>
        public bool ImageFileHasSpecifiedFolder(int volumeIndex)
        {
            // A disk folder counts as specified only when it is non-empty and differs from the
            // translated default "TargetFolder" text.
            return Translator.GetString("TargetFolder").CompareTo(DisksForMigration[volumeIndex].TargetFolder) != 0 && !string.IsNullOrEmpty(DisksForMigration[volumeIndex].TargetFolder);
        }

		/// <summary>
		/// Current check whenever image file has folder else current task folder.
		/// </summary>
		public bool CurrentImageFileHasSpecifiedFolder
		{
			get {
				return ImageFileHasSpecifiedFolder(CurrentVolume);
			}		
		}



		/// <summary>
		/// Current target image file name.
		/// </summary>
		public string GetCurrentTargetImageFileName {
			get { return GetTargetImageFileName(currentVolume, false); }
		}		

		/// <summary>
		/// Current logical disk.
		/// </summary>
		public LogicalDisk GetCurrentDiskForMigration {
			get {
				return DisksForMigration[currentVolume];
			}
		}			


        /// <summary>
        /// Path of an image on the appliance. Example: VM "srv", extension vmdk, namingConvention 0
        /// and disk "D:" gives "/tmp/srv_D.vmdk". With other conventions, index 2 gives
        /// "/tmp/srv_2.vmdk" and index 0 gives "/tmp/srv.vmdk".
        /// </summary>
        public string GetVaTargetImageFileName(int volumeIndex) {          
             string separator = targetType == TargetTypeCodes.ESXServer || targetType == TargetTypeCodes.XENServer ? "/" : "\\";
             
		   //don't support network sharing folder for ESX 
  		   string target_dir = "", target_sub_folder = "";
           // && binds tighter than ||, so every XEN target gets /tmp while ESX needs an appliance.
           // Otherwise only the bare file name is returned.
           if (targetType == TargetTypeCodes.XENServer || targetType == TargetTypeCodes.ESXServer && EsxServer != null && EsxServer.UseVa)
           {
               target_dir = "/tmp";
               target_sub_folder = separator;
           }
		  
		  //All disk image files saved in the same folder       
         if (!SeparateImageFiles)  return target_dir+target_sub_folder+targetVMName+"."+MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType);

            //each image file is saved in its own folder
            if (namingConvention == 0) //drive letter
                return target_dir+target_sub_folder+targetVMName+"_"+DisksForMigration[volumeIndex].Name.Replace(":", "")+"."+MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType); //also only for esx conversion

            return target_dir + target_sub_folder + targetVMName + (volumeIndex > 0 ? "_" + volumeIndex : "") + "." + MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType); // always for xen
            //fish naming
		}


		/// <summary>
		/// Check whenever image file has folder else current task folder.
		/// </summary>
		/// <param name="volumeIndex">volume</param>
		/// <param name="localShareAsLocalPath">true force use local path for network sharing folder</param>
		/// <returns>target image file path</returns>
		public string GetTargetImageFileName(int volumeIndex, bool localShareAsLocalPath)
		{
            // A null or empty disk list gives null; a volumeIndex out of range throws.
            if (DisksForMigration  == null || DisksForMigration.Count == 0)
                return null;
			LogicalDisk migrationDisk = DisksForMigration[volumeIndex];  
           
            //don't support network sharing folder for ESX 
            string separator = (targetType == TargetTypeCodes.ESXServer || targetType == TargetTypeCodes.XENServer ? "/" : "\\");
          

            string target_dir, target_sub_folder;
            // XEN targets always write under /tmp.
            if (targetType == TargetTypeCodes.XENServer)
            {
                target_dir = "/tmp";
                target_sub_folder = separator;
            }
            else if (targetType == TargetTypeCodes.NetworkSharedFolder && !string.IsNullOrEmpty(migrationDisk.TargetShare) && !localShareAsLocalPath)
            {
                // A per-disk share is used unless localShareAsLocalPath asks for the local form.
                target_dir = migrationDisk.TargetShare;
                target_sub_folder = separator;
            }
            else
            {
                // A disk's own folder is used only with separate files. A missing trailing
                // separator is appended to the stored TargetFolder, so this getter modifies the
                // disk.
                if (ImageFileHasSpecifiedFolder(volumeIndex) && SeparateImageFiles)
                {
                    if (separator.CompareTo(migrationDisk.TargetFolder[migrationDisk.TargetFolder.Length - 1].ToString()) != 0)
                        migrationDisk.TargetFolder += separator;

                    target_dir = migrationDisk.TargetFolder;
                }
                else
                    target_dir = TargetFolder;

                // With an appliance, the subfolder is VmFolder once a VM UUID exists, otherwise
                // the VM name.
                if (EsxServer != null && EsxServer.UseVa)
                    target_sub_folder = (string.IsNullOrEmpty(VmUuid) ? targetVMName : VmFolder) + separator;//esx 389, fish 500: path can contain only Ansi characters. vm could be on Chinese 
                else target_sub_folder = targetVMName + separator;
            }
		   		 
		   //All disk image files saved in the same folder       
		  if (!SeparateImageFiles)  return target_dir+target_sub_folder+targetVMName+"."+MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType);

			//each image file is saved in its own folder
			if (namingConvention == 0) //drive letter
				return target_dir+target_sub_folder+targetVMName+"_"+DisksForMigration[volumeIndex].Name.Replace(":", "")+"."+MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType); //also only for esx conversion
			
            // Index naming: volume 0 has no suffix and others get "_index", e.g.
            // "D:\img\web\web.ext" and "D:\img\web\web_1.ext".
            return target_dir + target_sub_folder + targetVMName + (volumeIndex > 0 ? "_" + volumeIndex : "") + "." + MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType); // always for xen

			//fish naming
		}

		/// <summary>
		/// Gets or sets number of volumes that are migered.
		/// </summary>		
		public int CurrentVolume {
			// Indexes DisksForMigration and TargetBlockDevices; nothing checks its range.
			get { return currentVolume; }
			set { currentVolume = value; }
		}




		#region profile props
        //USERNAME AND PASSWORD FOR CONNECTING TO ESXServer/XenSever
        public string RemoteUserName
        {
            get
            {
                // Every read decrypts the stored bytes again and overwrites the plain values in
                // the profile. Every write re-encrypts both name and password.
                DecryptPortableProfileData(TaskProfile);
                return TaskProfile.RemoteUserName;
            }
            set
            {
                TaskProfile.RemoteUserName = value;
                EncryptPortableProfileData(TaskProfile);
            }
        }

        public string RemotePassword
        {
            get
            {
                DecryptPortableProfileData(TaskProfile);
                return TaskProfile.RemotePassword;
            }
            set
            {
                TaskProfile.RemotePassword = value;
                EncryptPortableProfileData(TaskProfile);
            }
        }


        //VMware tools
        public bool InstallVmwareTools
        {
            get { return TaskProfile.InstallVmwareTools; }
            set { TaskProfile.InstallVmwareTools = value; }
        }


		#endregion

        
		/// <summary>
		/// Gets or sets migration task identifier.
		/// </summary>
		public int Id {
            get { return id; }
			set { id = value; }
		}

        public string TempFolder {
            get { return tempFolder;  }
            set { tempFolder = value; }
        }
        
        public string MigrationConfigFilePath {
            get
            {
                // Whenever tempFolder is non-empty the path is always MigrationConfig.ini inside
                // it, and an explicitly set path is overwritten.
                if (!string.IsNullOrEmpty(tempFolder))
                    migrationConfigFilePath = Path.Combine(tempFolder, "MigrationConfig.ini");
                 return migrationConfigFilePath;
            }
            set { migrationConfigFilePath = value; }
			
        }


		/// <summary>
		/// Gets or sets task migration attribute.
		/// </summary>
		public MigrationMode Mode {
			get { return mode; }
			set { mode = value; }
		}

        /// <summary>
        /// Gets or sets flag if rdm file using 
        /// </summary>
        public bool UseRdm
        {
            // There is no setter; RDM is on exactly when RdmName is non-empty.
            get
            {
                return !string.IsNullOrEmpty(rdmName);
            }
        }
        
        /// <summary>
        /// Gets or sets flag Rdm compatibility mode
        /// (physical or virtual).
        /// </summary>
        public bool RdmTypePhysical
        {
            get { return rdmTypePhysical; }
            set { rdmTypePhysical = value; }

        } 

        /// <summary>
        /// Gets or sets Rdm esx file name.
        /// </summary>
        public string RdmName
        {
            get
            {
                return rdmName;
            }
            set
            {
                rdmName = value;
            }
        }

        /// <summary>
        /// Gets or sets Rdm size
        /// </summary>
        public long RdmSize
        {
            get
            {
                return rdmSize;
            }
            set
            {
                rdmSize = value;
            }
        }
		#endregion

		#region Startup Options
		
		/// <summary>
		/// Gets or sets task migration status.
		/// </summary>
		public MigrationTaskStatus Status {
			get { return status; }
			set 
			{
				// Assigning the same status raises no event. Entering StopPending on a recurrent
				// task arms isCutoverStopPending, which makes the next ChangeRecurrentStartTime
				// skip rescheduling.
				if (value != status) {
					status = value;

					if (RecurrentTask && this.Status == MigrationTaskStatus.StopPending)
						this.isCutoverStopPending = true;

                    if (onStatusChanged != null) 
						onStatusChanged(this, System.EventArgs.Empty);
				}
			}
		}	 	

		/// <summary>
		/// Gets service manager.
		/// </summary>
		public ServiceManager ServiceManager
		{
			get
			{
				// Rebuilt whenever it is absent or bound to another source server, so a value from
				// the setter is replaced on the next read if its Server differs.
				if (serviceManager == null ||
					serviceManager.Server == null || (serviceManager.Server != null && !serviceManager.Server.Equals(sourceServer)))
					serviceManager = new ServiceManager(this.SourceServer, null);

				return serviceManager;
			}
			set
			{
				serviceManager = value;
			}
		}

        #region Scripts handlers support

        /// <summary>
        /// Gets or sets scripts list
        /// </summary>
        public List<ScriptPackage> Scripts
        {
            get { return TaskProfile.Scripts; }
            set { TaskProfile.Scripts = value; }
        }
        #endregion
		/// <summary>
		/// Fill and Sort disks for migration.
		/// </summary>
		public void FillAndSortDisksForMigration()
		{
			//copy local disks
			if (sourceServer != null )
            {
                // Shares the source server's list object and sorts it in place, by physical drive
                // and then by index within a drive. Only strictly greater pairs swap, so equal
                // keys keep their order. A null source or an empty list leaves the field null.
                if(sourceServer.DisksForMigration != null && sourceServer.DisksForMigration.Count > 0)
                {
                    this.disksForMigration = sourceServer.DisksForMigration;
                    bool swaped;
                    do
                    {
                        swaped = false;
                        //Simple bubble sort.
                        for (int i = 0; i < this.disksForMigration.Count - 1; i++)
                        {
                            if ((this.disksForMigration[i].PhysicalDriveIndex > this.disksForMigration[i + 1].PhysicalDriveIndex)
                                || ((this.disksForMigration[i].PhysicalDriveIndex == this.disksForMigration[i + 1].PhysicalDriveIndex) & (this.disksForMigration[i].Index > this.disksForMigration[i + 1].Index)))
                            {
                                LogicalDisk temp = this.disksForMigration[i];
                                this.disksForMigration[i] = this.disksForMigration[i + 1];
                                this.disksForMigration[i + 1] = temp;
                                swaped = true;
                            }
                        }
                    }
                    while (swaped);
                    return;
                }
            }

            //otherwise
			disksForMigration = null;	
		}

		/// <summary>
		/// Gets or sets source server.
		/// </summary>
		public InvComputer SourceServer {
			get { return sourceServer; }
			set {
                bool changed = sourceServer != value;
                sourceServer = value;

                // Adapter defaults are reapplied only when the server really changes and the task
                // is not running.
                if (changed && !IsRunning)
                    SelectDefaultAdapterType();
            }
		}

        /// <summary>
        /// selects default adaptertype
        /// </summary>
        public void SelectDefaultAdapterType()
        {
            // ESX or VMFS keeps Lsi or Bus and otherwise picks Lsi; any Windows 2000 OS disk
            // switches to Bus. All other targets are reset to Ide unconditionally.
            if (targetType == MigrationTask.TargetTypeCodes.ESXServer || X2VMigrationOptions.VmType == VmType.VMFS)
            {
                if (X2VMigrationOptions.AdapterType != AdapterType.Lsi && X2VMigrationOptions.AdapterType != AdapterType.Bus)
                    X2VMigrationOptions.AdapterType = AdapterType.Lsi; //by default
                //check os, if win2k - set another
                if (sourceServer != null && sourceServer.DisksWithOs != null && sourceServer.DisksWithOs.Count > 0)
                    foreach (LogicalDisk disk in sourceServer.DisksWithOs)
                        if (disk.OsInfo.Version == OsVersion.Win2K) { X2VMigrationOptions.AdapterType = AdapterType.Bus; break; }

            }
            else X2VMigrationOptions.AdapterType = AdapterType.Ide; //for xen/thurp by default
            
        }


        
		/// <summary>
		/// Gets or sets target server (only for network migration).
		/// </summary>
		public InvComputer TargetServer {
			get { return targetServer; }
			set { targetServer = value; }
		}


		/// <summary>
		/// Gets or sets target folder for processing task properly.
		/// </summary>
		public string TargetFolder {
			get { 
                if (string.IsNullOrEmpty(targetFolder)) return targetFolder;

                // Adds a trailing / for ESX and \ for shared folders without changing the stored
                // value, e.g. "vmfs/vol" reads as "vmfs/vol/" on ESX. Other targets are returned
                // as stored.
                if (targetFolder[targetFolder.Length - 1] != '/' && this.TargetType == TargetTypeCodes.ESXServer)
                    return targetFolder + '/'; //this kind of slash for esx only
                else if (targetFolder[targetFolder.Length - 1] != '\\' && this.TargetType == TargetTypeCodes.NetworkSharedFolder)
                    return targetFolder + '\\';
                else return targetFolder; 
            }
			set { targetFolder = value; }
		}

		/// <summary>
		/// Gets or sets target block device when migration target is DFencode server.
		/// </summary>
        public ArrayList TargetBlockDevices
        {
            get { return targetBlockDevice; }
            set { targetBlockDevice = value; }
        }

		/// <summary>
		/// Gets or sets target block device when migration target is DFencode server.
		/// </summary>
		public string TargetBlockDevice {
			get {
				// The getter throws when CurrentVolume is past the list end. The setter pads with
				// empty strings, e.g. setting volume 2 on an empty list gives ["", "", value].
				if (targetBlockDevice == null)
                    return "";
				
                return ((string)targetBlockDevice[CurrentVolume]);
			}
			set {
				if(targetBlockDevice == null) targetBlockDevice = new ArrayList();

                while (targetBlockDevice.Count <= CurrentVolume)
                     targetBlockDevice.Add(string.Empty);

                targetBlockDevice[CurrentVolume] = value;
			}
		}

		/// <summary>
		/// VM name
		/// </summary>
		public string TargetVMName {
            get { return targetVMName; }
            set
            {
                targetVMName = value;
            }
		}

		/// <summary>
		/// Get virtual machine resources, those needs to be inited while migration.
		/// </summary>
		/// <returns>migration resources</returns>
		public  List<string> UsingResources()
		{
			// Lists the VM folders and appliance-side files that a run of this task will use.
			List<string> res = new List<string>();
			string separator = TargetType == TargetTypeCodes.ESXServer || TargetType == TargetTypeCodes.XENServer ? "/" : "\\";
			// The VM folder is listed only for shared folders and for ESX without an appliance;
			// ESX needs EsxServer set here.
			if (TargetFolder != null)
			{
				//folder
				if ((targetType == TargetTypeCodes.NetworkSharedFolder || (TargetType == MigrationTask.TargetTypeCodes.ESXServer && !EsxServer.UseVa)))
					res.Add(TargetFolder+TargetVMName);
			}
			if (DisksForMigration == null || DisksForMigration.Count == 0)
                return res; // should not trow images files exception
			// XEN and ESX targets always take the per-disk loop, so in single-file mode the same
			// three names are added once per disk.
			if (this.SeparateImageFiles || targetType == TargetTypeCodes.XENServer  || targetType == TargetTypeCodes.ESXServer ) //everyone creates own image file
			{
				for (int i = 0; i < DisksForMigration.Count; i++) //for every disk
				{  //add specified folder for image file
                    if (targetType == TargetTypeCodes.XENServer || targetType == TargetTypeCodes.ESXServer && EsxServer != null && EsxServer.UseVa  ) 
                    
                    { 
                        // Three names per image: the header, the -flat image, and the header plus
                        // .hmb. For example, VM "web", extension vmdk, index 1 gives
                        // /tmp/web_1.vmdk, /tmp/web_1-flat.vmdk and /tmp/web_1.vmdk.hmb.
                        string tmp_dir = "/tmp/", flat_part = "-flat", flat_header_part = "hmb";

                        if (!this.SeparateImageFiles)
                        {
                            res.Add(tmp_dir + targetVMName + "." + MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType)); // single file means single header file, the main
                            res.Add(tmp_dir + targetVMName + flat_part + "." + MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType)); // main descriptor for all flat images
                            res.Add(tmp_dir + targetVMName + "." + MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType) + "." + flat_header_part); // main flat header descriptor for all flat images
                        }
                        else if (namingConvention == 0) //drive letter
                        {
                            res.Add(tmp_dir + targetVMName + "_" + DisksForMigration[i].Name.Replace(":", "") + "."  + MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType)); //also only for esx conversion
                            res.Add(tmp_dir + targetVMName + "_" + DisksForMigration[i].Name.Replace(":", "") + flat_part + "." + MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType));
                            res.Add(tmp_dir + targetVMName + "_" + DisksForMigration[i].Name.Replace(":", "") + "." + MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType)+"."+flat_header_part); //also only for esx conversion
                            
                        }
                        else
                        {
                            res.Add(tmp_dir + targetVMName + (i > 0 ? "_" + i : "") + "." + MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType)); // always for xen
                            res.Add(tmp_dir + targetVMName + (i > 0 ? "_" + i : "") + flat_part + "." + MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType));
                            res.Add(tmp_dir + targetVMName + (i > 0 ? "_" + i : "") + "." + MigrationOptions.GetFileExtension(TaskProfile.X2VMigrationOptions.VmType)+"."+ flat_header_part);
                        }
                        //config fiiles if current server/vm
                         SftpPathHelper.MakeSftpPath(EsxServer.VaAddress, (EsxServer.Port.Length == 0) ? null : EsxServer.Port,
                         EsxServer.AgentLogin, EsxServer.AgentPassword, ((GetTargetImageFileName(i, false).StartsWith("/")) ? "" : "/") + GetVaTargetImageFileName(i));
                        continue;
                    }

                    // Each distinct specified folder is added once. A missing trailing separator
                    // is appended to the disk's stored folder.
                    if (ImageFileHasSpecifiedFolder(i) && !string.IsNullOrEmpty(this.TargetVMName) && !res.Contains(DisksForMigration[i].TargetFolder+TargetVMName ))
					{
						if (separator.CompareTo(""+DisksForMigration[i].TargetFolder[DisksForMigration[i].TargetFolder.Length-1]) != 0)
							DisksForMigration[i].TargetFolder += separator;
                        
                        res.Add(DisksForMigration[i].TargetFolder+TargetVMName);
					}

				}				
				
			}

			return res;
		}

		/// <summary>
		/// Gets config file path.
		/// </summary>
        public string VmDescriptorFile
        {
            get
            {
                // Example: ESX folder "vmfs/vol", VM "web", descriptor extension vmx gives
                // "vmfs/vol/web/web.vmx".
                if (TargetFolder == null || TargetVMName == null) return null;


                string separator = TargetType == TargetTypeCodes.ESXServer || TargetType == TargetTypeCodes.XENServer ? "/" : "\\";                
                string target_sub_folder =  TargetVMName + separator;
                return TargetFolder + target_sub_folder + TargetVMName + "." + MigrationOptions.GetDescriptorFileExtension(X2VMigrationOptions.VmType);                         
            }
        }

        /// <summary>
        /// Get files that are being here when the task runs.
        /// </summary>
        public List<string> UsingFiles()
        {
            List<string> res = new List<string>();

            if (DisksForMigration == null || DisksForMigration.Count == 0) return res; 
            for(int i = 0; i < DisksForMigration.Count; i++) //all images added
            {
                if(!String.IsNullOrEmpty(GetTargetImageFileName(i, false)) && !res.Contains(GetTargetImageFileName(i, false)))
                    res.Add(GetTargetImageFileName(i, false));

                // VMFS always adds a flat file; Vmware and LegacyVmware add one only when flat.
                // "-flat" goes before the last dot, e.g. "web.vmdk" becomes "web-flat.vmdk". A
                // name without a dot makes Insert throw.
                if (X2VMigrationOptions.VmType == VmType.VMFS || (X2VMigrationOptions.VmType == VmType.Vmware || X2VMigrationOptions.VmType == VmType.LegacyVmware) && FlatTargetFile)
                {
                    string file_name = GetTargetImageFileName(i, false);
                    file_name = file_name.Insert(file_name.LastIndexOfAny(".".ToCharArray()), "-flat");

                    if (!res.Contains(file_name))
                        res.Add(file_name); //remove flat img for vmware
                }
            }
            //we don't need to add config file here, it will be removed directly by migration task (if needed) not by cleanning function
            //not all vm consists of only 1 header so everything will be removed from the folder via separate function
            return res;
        }

        /// <summary>
        /// Gets or sets target task migration type.
        /// </summary>
        public TargetTypeCodes TargetType
        {
            get { return targetType; }
            set { targetType = value; }

        }

        /// <summary>
        /// Gets or sets EsxServer. Seems to be unused anymore but is still used in many places all over the code.
        /// </summary>
        public ServerInfo EsxServer {
			// When any credential is null, server storage is reloaded and the last stored server
			// with the same address replaces the field. A null Address throws.
			get {
				if (esxServer == null) return null;

				//for XML serialization			
				if (esxServer.AgentLogin == null || esxServer.AgentPassword == null ||
					esxServer.EsxLogin == null || esxServer.EsxPassword == null || esxServer.EsxRootPassword == null)
				{
					ServerStorageManager.ServerStorage.Load();
					foreach (ServerInfo server in ServerStorageManager.ServerStorage.Servers)
						if (esxServer.Address.Equals(server.Address))
							esxServer = server;
				}		
		
			  return esxServer;		  
			}
			set { esxServer = value; }
		}


		public string TargetShare{
			get{return this.targetShare;}
			set{this.targetShare=value;}
			}
            
        /// <summary>
        /// Target file flat/non flat for "Vmware" or homogeneous "LegacyVmware". Not used for fields.
        /// </summary>
        public bool FlatTargetFile
        {
            get { return TaskProfile.FlatTargetFile; }
            set { TaskProfile.FlatTargetFile = value; }
        }


		/// <summary>
		/// Gets or sets task backup type.
		/// </summary>
		public MigrationType MigrationType {
			get { return migrationType; }
			set { migrationType = value; }
		}

        /// <summary>
        /// Gets or sets vm data (hdd controller type, number of processors, memory size, etc.).
        /// </summary>
        public X2VMigrationOptions X2VMigrationOptions
        {
            get { return TaskProfile.X2VMigrationOptions; }
            set { TaskProfile.X2VMigrationOptions = value; }
        }

		/// <summary>
		/// Gets or sets flag if we should start migration immediately after adding.
		/// </summary>
		public bool StartImmediately {
			get { return startImmediately; }
			set { startImmediately = value; }
		}

		/// <summary>
		/// Gets or sets flag if we should start migration at specified time.
		/// </summary>
		public bool Schedule {
			get { 
                // Manual tasks and the Moving step of DifferentTargetCutover are never scheduled.
                // Recurrent tasks need start, final time and interval all set; other tasks need
                // only a start.
                if (TaskType == TaskScheduleType.Manual) return false;

                if (this.TaskType == MigrationTask.TaskScheduleType.DifferentTargetCutover && this.DifferentTargetStep == DifferentTargetStepType.Moving)
                    return false;

                if (RecurrentTask) 
                    return StartDateTime != System.DateTime.MinValue && FinalDateTime != System.DateTime.MinValue && SynchronizationInterval != System.TimeSpan.MinValue;
                else
                    return StartDateTime != System.DateTime.MinValue;
			}
		}

		public void ResetSchedule()
		{
			TaskType = TaskScheduleType.Manual;
		}

        
        /// <summary>
        /// Gets initial date and time.
        /// </summary>
        public DateTime InitialDateTime
        {
            get
            {
                // Falls back to the start time until a separate initial time has been recorded.
                if (this.initialDateTime != DateTime.MinValue)
                    return this.initialDateTime;
                return startDateTime;
            }
        }

        /// <summary>
		/// Gets or sets date and time at specified migration will start.
		/// </summary>
		public DateTime StartDateTime {
			get { return startDateTime; }
			set {
                // Equal values change nothing and raise no event. Any real change clears
                // WasRunByScheduler.
                if (!startDateTime.Equals(value))
                {
                    startDateTime = value;
                    WasRunByScheduler = false;
                    if (isInitialDateTimeChanged)
                        this.initialDateTime = this.startDateTime;                     
                    if (onStartDateTimeChanged != null)
                        onStartDateTimeChanged(this, System.EventArgs.Empty);
                }
			}
		}


		/// <summary>
		/// Gets value indicating whether this task not started.
		/// </summary>
		public bool IsNotStarted {
			get { return status == MigrationTaskStatus.NotStarted; }
		}

		/// <summary>
		/// Gets value indicating whether this task running.
		/// </summary>
		public bool IsRunning {
			// Paused and StopPending also count as running.
			get { return (status == MigrationTaskStatus.Running || status == MigrationTaskStatus.Paused || status == MigrationTaskStatus.StopPending); }
		}

		/// <summary>
		/// Gets value indicating whether this task finished.
		/// </summary>
		public bool IsFinished {
			get { return (status == MigrationTaskStatus.Failed || status == MigrationTaskStatus.Stopped || status == MigrationTaskStatus.Succeeded); }
		}

		/// <summary>
		/// Gets value indicating whether this task stopping.
		/// </summary>
		public bool IsStopPending {
			get { return status == MigrationTaskStatus.StopPending; }
		}

		/// <summary>
		/// Gets value indicating whether this task has disks for OS migration.
		/// </summary>
		public bool HasDisksForOsMigration {
			get {
				LogicalDisksList disks = DisksForOsMigration;
				return disks != null && disks.Count > 0;
			}
		}
        
        /// <summary>
        /// Gets or sets value indicating whether this task has neead for OS migration.
        /// </summary>
        public bool NeedsOsMigration{
            // For the cutover types, OS migration happens only on the final step.
            get { return TaskType == TaskScheduleType.Cutover || TaskType == TaskScheduleType.DifferentTargetCutover? RecurrentFinalStep && HasDisksForOsMigration : HasDisksForOsMigration;}
        }

		/// <summary>
		/// Gets disks for migration
		/// </summary>
		public LogicalDisksList DisksForMigration {
			// Every read re-takes and re-sorts the source server's disk list.
			get {
				FillAndSortDisksForMigration();
                return disksForMigration; 
			}
		}

		/// <summary>
		/// Gets disks for OS migration.
		/// </summary>
		public LogicalDisksList DisksForOsMigration {
            get
            {
                FillAndSortDisksForMigration();
                LogicalDisksList retVal = new LogicalDisksList();

                if (disksForMigration == null || disksForMigration.Count == 0) return retVal;
                
                foreach (LogicalDisk disk in disksForMigration)
                    if (disk.ContainsOsToMigrate)
                        retVal.Add(disk);
                return retVal ;                
            }
        }
		
		/// <summary>
		/// Gets value indicating whether this task has NTFS disks for migration.
		/// </summary>
		public bool HasNtfsDisksForMigration {
			get { 
                if (SourceServer == null) return false;
                else return SourceServer.HasNtfsDisksForMigration;
            }
		}

		
		/// <summary>
		/// Gets disks with OS.
		/// </summary>
		public LogicalDisksList DisksWithOs 
		{
			get { return SourceServer == null? null : SourceServer.DisksWithOs; }
		}



		/// <summary>
		/// Gets or sets flag if we need to create VM.
		/// Only for Thurp.
		/// </summary>
		public bool CreateVm
		{
			get { return TaskProfile.CreateVm; }
			set { TaskProfile.CreateVm = value; }
		}

        /// <summary>
        /// Gets or sets value indicationg whether this task only once migration job is done.
        /// </summary>
        public bool OneTimeMigrationJobDone {
            get { return oneTimeMigrationJobDone; }
            set { oneTimeMigrationJobDone = value; }
        }
        #region migration recurrent task run properties
        /// <summary>
        /// Gets or sets flag causing task run on ESX/XEN ready step, while cutover final step
        /// </summary>
        public bool RecurrentFinalStep
        {
            get { return finalCutoverStep; }
            set { finalCutoverStep = value; }
        }
        #endregion

        
        /// <summary>
        /// Gets or sets value indicating option after succeded migration. Shutdown or keep online.
        /// </summary>
        public bool StopSource {
			get { return TaskProfile.StopSource; }
			set { TaskProfile.StopSource = value; }
		}


        /// <summary>
        /// Gets or sets value indicating option after succeded migration. Run vm or not
        /// </summary>
        public bool RunVm {
            get { return TaskProfile.RunVm; }
            set { TaskProfile.RunVm = value; }
        }


		/// <summary>
		/// Gets or sets value indicating whether migration will automaticly login after reboot.
		/// Only needs when shutdown after succeded migration.
		/// </summary>
		public bool AutoLogon {
			get { return TaskProfile.AutoLogon; }
			set { TaskProfile.AutoLogon = value; }
		}




        //always with separate paths in new versions
        public bool SeparateImageFiles {
            get {
                // One disk or fewer always means a single image file, whatever the profile says. A
                // null disk list defers to the profile.
                if (DisksForMigration != null && DisksForMigration.Count <= 1)
                    return false;
                return TaskProfile.SeparateImageFiles; 
            }
            set { TaskProfile.SeparateImageFiles = value; }
        }

        #region X2V options


        //bad sectors - this options are ppartition backup features
        public bool BadsectorsSkip {
            get { return TaskProfile.BadsectorsSkip; }
            set { TaskProfile.BadsectorsSkip = value; } 
        }    
    
        //vmoptions
        public VmOptions VmOptions {
            get { return TaskProfile.VmOptions; }
            set { TaskProfile.VmOptions = value; }
        }


        /// <summary>
        /// Gets source server HalType if it is undefined by Win2k3 disk with OS.
        /// If we didn't make that job earlier, task is usuall start adding is opened, restart needs, log offon needs and so on
        /// </summary>
        public bool CheckHalType()
        {
            // Probes the HAL only when it is unknown and an OS disk will be migrated; SourceServer
            // must be non-null. A failed probe leaves Undefined and returns false.
            if (SourceServer.HalType == HalType.Undefined && HasDisksForOsMigration) //if no one managed this settings yet
            {
                //this is long time operation in case of offline xp, 2k3 os (about 13 minutes), we should inform user about this operation or perform it somehow over network
                //launch utility
                //or select manually
                try
                {
                    ComputerResourcesTaker.GetHalType(SourceServer);
                }
                catch { SourceServer.HalType = HalType.Undefined; }


                if (SourceServer.HalType == HalType.Undefined) return false;
                //w2k disks keep its own halType
                foreach (LogicalDisk os in DisksWithOs)
                {
                    // WinNT disks take the source HAL as is. Other disks get the HAL recommended
                    // for the target VM type with the same ACPI flag.
                    if (os.OsInfo.Version == OsVersion.WinNT)
                        os.OsInfo.HalType = SourceServer.HalType;
                    else
                        os.OsInfo.HalType = MigrationOptions.GetRecommendedHalType(SourceServer.HalType, X2VMigrationOptions.VmType); //newest versions support more than current server supports
                }
            }
            return true;
        }
        #endregion


        public object Clone()
		{
			// Source server, target server and profile are cloned. Other references are shared
			// with the original, including the disk list, service manager, EsxServer and event
			// handlers.
			MigrationTask cloneMigrationTask = (MigrationTask)this.MemberwiseClone();
			
			if (this.sourceServer != null)
				cloneMigrationTask.sourceServer = (InvComputer)this.sourceServer.Clone();

			if (this.targetServer != null)
				cloneMigrationTask.targetServer = (InvComputer)this.targetServer.Clone();
            
            if(this.taskProfile != null)
                cloneMigrationTask.taskProfile = (TaskProfile)this.taskProfile.Clone();

			return cloneMigrationTask;
		}

		/// <summary>
		/// Gets label lable for target goups.
		/// </summary>
		public string TargetLabel {
			get {
				string serverName = "";
				// ESX and XEN labels prefer the server name, then the address. With no EsxServer
				// the label has an empty name after the prefix.
				if (EsxServer != null)
				{
					if (TargetType == TargetTypeCodes.ESXServer || TargetType == TargetTypeCodes.XENServer)
					{
						if (!string.IsNullOrEmpty(EsxServer.Name))
							serverName = EsxServer.Name;
						else serverName = EsxServer.Address;
					}
				}
			
				if (TargetType == TargetTypeCodes.ESXServer) return "ESX : "+serverName;
                else if (TargetType == TargetTypeCodes.XENServer) return "XEN : " + serverName;
				if (TargetServer == null) return Translator.GetString(GetType(), "labelServer_Undefined");
			
				return TargetServer.Name;
			}
		}

		/// <summary>
		/// Gets label lable for target goups and their ip adresses.
		/// </summary>
		public string TargetLabelIp {
			get {
				if (TargetType == TargetTypeCodes.ESXServer || TargetType == TargetTypeCodes.XENServer)
				{
					if (EsxServer == null) return "";
					return EsxServer.Address;					
				}

				if (TargetServer == null || !TargetServer.Available)
					return Translator.GetString(GetType(), "labelServer_Undefined");
				
				return TargetServer.IpAddress.ToString();
			}
		}
		
        #region profile props
        //AUTOLOGIN
        public InvLogin AutoLogonLogin
        {
            get
            {
                return TaskProfile.AutoLogonLogin;
            }
            set
            {
                TaskProfile.AutoLogonLogin = value;
            }
        }

        public string AutoLogonUser
		{
            get {
                if (TaskProfile.AutoLogonLogin == null)
                {
                    if (SourceServer.CachedLogin == null || SourceServer.CachedLogin.Username == null)
                        return undefined;
                    else
                        return SourceServer.CachedLogin.Username.Remove(0, SourceServer.CachedLogin.Username.LastIndexOf(@"\") + 1);
                }
                else
                {
                    return TaskProfile.AutoLogonLogin.Username.Remove(0, TaskProfile.AutoLogonLogin.Username.LastIndexOf(@"\") + 1);
                }
            }
		}

		public string AutoLogonPassword {
            get {
                if (TaskProfile.AutoLogonLogin == null)
                {
                    if (SourceServer.CachedLogin == null || SourceServer.CachedLogin.Password == null)
                        return undefined;
                    else
                        return SourceServer.CachedLogin.Password;
                }
                else
                {
                    return TaskProfile.AutoLogonLogin.Password;
                }
            }
		}

		public string AutoLogonDomain {
            get
            {
                if (TaskProfile.AutoLogonLogin == null || !TaskProfile.AutoLogonLogin.Username.Contains(@"\"))
                {
                    if (SourceServer.CachedLogin == null || SourceServer.CachedLogin.Username == null)
                        return undefined;
                    else if(!SourceServer.CachedLogin.Username.Contains(@"\"))
                        return undefined;
                    else
                        return SourceServer.CachedLogin.Username.Remove(SourceServer.CachedLogin.Username.LastIndexOf(@"\"));
                }
                else
                {
                    if (!TaskProfile.AutoLogonLogin.Username.Contains(@"\"))
                        return undefined;
                    else
                        return TaskProfile.AutoLogonLogin.Username.Remove(TaskProfile.AutoLogonLogin.Username.LastIndexOf(@"\"));
                }
            }
		}

        /*
        "ON RESTART RUN" option
        */
        public bool UninstallHotFixes {
            get { return TaskProfile.UninstallHotFixes; }
            set { TaskProfile.UninstallHotFixes = value; }
        }


        public bool TryUseHotFinal
        {
            get { return TaskProfile.TryUseHotFinal; }
            set { TaskProfile.TryUseHotFinal = value; }
        }

        #endregion

        /// <summary>
        /// is used for recurrent tasks
        /// </summary>
        public bool WasRunByScheduler {
            get { return wasRunByScheduler; }
            set { wasRunByScheduler = value; }
        }

        /// <summary>
        /// initial run of recurrent task, first run, or failed during it's run 
        /// </summary>
        public bool RecurrentInitialStep
        {
            get { return recurrentInitialRun; }
            set { recurrentInitialRun = value; }
        }
        /// <summary>
        /// for task with final cutover step, if hotfinal step failed, 
        /// cold final cutover step will take place in the next step
        /// </summary>
        public bool RecurrentHotFinalFailed {
            get { return recurrentHotFinalFailed; }
            set { recurrentHotFinalFailed = value; }
        }
        /// <summary>
        /// if task is recurrent (continuous or cutover) and it's not initial or final run
        /// </summary>
        public bool RecurrentIntermediateStep {
            get { if (RecurrentTask && !RecurrentInitialStep && !RecurrentFinalStep) return true;  return false; }
        }
        /// <summary>
        /// if task is related to cutover/continuous recurrent type with ready state for ESX/XEN target
        /// </summary>
        public bool RecurrentTask {
            get { return TaskType == TaskScheduleType.ContinuousProtection || TaskType == TaskScheduleType.Cutover || TaskType == TaskScheduleType.DifferentTargetCutover; }
        }



        /// <summary>
        /// Gets ESX/XEN VM UUID
        /// </summary>
        public string VmUuid {
            get { return vmUuid; }
            set { vmUuid = value; }
        }
        /// <summary>
        /// Gets ESX/XEN VM Folder
        /// </summary>
        public string VmFolder {
            get { return vmFolder;}
            set { vmFolder = value; }
        }

        /// <summary>
        /// Binary machines TransferMode
        /// </summary>
        public enum TransferMode { BlockBased, FileBased }


        /// <summary>
        /// Resets migration run props, setting task to interrupted state
        /// </summary>
        public void ResetRunProperties()
        {
            // The status field is written directly, so StatusChanged is not raised. Schedule,
            // interval and targets are left as they are.
            this.status = MigrationTaskStatus.NotStarted;
            
            //should be done for this profile only
            this.oneTimeMigrationJobDone = false;
            this.finalCutoverStep = false;
            this.continuousSucceed = false;
            this.wasRunByScheduler = false;
            this.recurrentInitialRun = true;
            this.recurrentHotFinalFailed = false;
            this.differentTargetStep = DifferentTargetStepType.Initial;
        }


        /// <summary>
        /// Different target cutover step type. Profiles from BB 
        /// that should be moved to the ESX/XEN target before next proccesing
        /// Enabled step of processing for this profile
        /// </summary>
        public enum DifferentTargetStepType { Initial, Moving, Final, CompressMode }
        


        /// <summary>
        /// Encrypt username and password in profile
        /// </summary>
        /// <param name="profile"></param>
        public static void EncryptPortableProfileData(TaskProfile profile)
        {            
            // Null values are skipped, so the previous encrypted bytes stay when a value is set to
            // null.
            if (profile.RemoteUserName != null)
                profile.EncryptedRemoteUserName = Rijndael.Encrypt(Encoding.Unicode.GetBytes(profile.RemoteUserName), password);
            if (profile.RemotePassword != null)
                profile.EncryptedRemotePassword = Rijndael.Encrypt(Encoding.Unicode.GetBytes(profile.RemotePassword), password);
        }

        /// <summary>
        /// Encrypt credentials for profile list
        /// </summary>
        /// <param name="profiles"></param>
        public static void EncryptPortableProfilesData(List<TaskProfile> profiles)
        {
            foreach (TaskProfile profile in profiles)
                EncryptPortableProfileData(profile);
        }


        /// <summary>
        /// Decrypt username and password for profile
        /// </summary>
        /// <param name="profile"></param>
        public static void DecryptPortableProfileData(TaskProfile profile)
        {
            // Missing encrypted data becomes an empty array before decryption, and the plain
            // fields are always overwritten.
            if (profile.EncryptedRemoteUserName == null)
                profile.EncryptedRemoteUserName = new byte[0];

            if (profile.EncryptedRemotePassword == null)
                profile.EncryptedRemotePassword = new byte[0];

            profile.RemoteUserName = Encoding.Unicode.GetString(Rijndael.Decrypt(profile.EncryptedRemoteUserName, password));
            profile.RemotePassword = Encoding.Unicode.GetString(Rijndael.Decrypt(profile.EncryptedRemotePassword, password));
        }

        /// <summary>
        /// Decrypt credentials for profile list
        /// </summary>
        /// <param name="profiles"></param>
        public static void DecryptPortableProfilesData(List<TaskProfile> profiles)
        {
            foreach (TaskProfile profile in profiles)
                DecryptPortableProfileData(profile);
		}
		#endregion
	}
}
