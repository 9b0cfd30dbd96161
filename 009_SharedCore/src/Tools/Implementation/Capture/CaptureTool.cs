/*
 * Runs the capture utility for one migration step on the task's source server and then reads back
 * the mounted-devices index file the utility leaves. CaptureDisks drives the sequence. For a
 * XenServer target behind a virtual appliance, it first prepares the appliance disk. It then
 * builds the command line from the MigrationTask, launches the tool through the base class and
 * parses the result. ParseOutput fetches the .hmb index over SFTP for ESX and XEN targets and from
 * disk otherwise, then deletes it for non-recurrent tasks. The MigrationTask is shared and changed
 * here: GetCommandLine can set FlatTargetFile, and ParseOutput sets TargetBlockDevice and each
 * disk's MountedDeviceInfo.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Protocols;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedCore.Xen;
using Dravelin.Transport.Sftp;

namespace Dravelin.SharedCore.Tools.Implementation.Capture
{
	internal class CaptureTool : InvTool
	{
		private string migrationId;
		private MigrationTask task;

		protected string MigrationId
		{
			get
			{
				return migrationId;
			}
		}

		protected MigrationTask Task
		{
			get
			{
				return task;
			}
		}

		/// <summary>
		/// Created only by CaptureDisks for a XenServer target using a virtual appliance;
		/// GetCommandLine reads it in that same case.
		/// </summary>
		private XenVirtualAppliance xVA;
		private EsxVirtualAppliance eVA;

		/// <summary>
		/// Any architecture other than x32 selects the 64-bit capture utility; the tool runs on
		/// task.SourceServer, so task must not be null.
		/// </summary>
		public CaptureTool(string migrationId, MigrationTask task, OsArchitecture acrhitecture)
			: base(
			new InvToolSettings(acrhitecture == OsArchitecture.x32 ? InvUtility.CaptureTool : InvUtility.CaptureToolX64, migrationId, task.SourceServer),
			InvApplication.ProductActivator)
		{
			this.task = task;
			this.migrationId = migrationId;
		}

		public override Type GetToolStatesType()
		{
			return typeof (CaptureToolState);
		}

		/// <summary>
		/// Appends arguments in a fixed order: VM type, logging, image format, adapter, config,
		/// volumes, MBR, flags and migration id, then target connection parameters, and finally
		/// copy-mode options; for ESX and XEN targets it also sets Task.FlatTargetFile.
		/// </summary>
		private string GetCommandLine()
		{
			CommandLineBuilder commandLineBuilder = new CommandLineBuilder();

			// Source VM type
			if (Task.X2VMigrationOptions.VmType == VmType.Vpc
				|| Task.X2VMigrationOptions.VmType == VmType.VIron || Task.X2VMigrationOptions.VmType == VmType.VServer)
			{
				// Vpc, VIron and VServer all map to vm=Vpc; VM types not handled by these blocks
				// get no vm parameter, and LegacyVmware becomes vm=Vmware plus hwVersion=3.
				commandLineBuilder.AppendParam("vm", VmType.Vpc);
			}
			if (Task.X2VMigrationOptions.VmType == VmType.XEN)
			{
				commandLineBuilder.AppendParam("vm", VmType.XEN);
			}

			if (Task.X2VMigrationOptions.VmType == VmType.Vmware
				|| Task.X2VMigrationOptions.VmType == VmType.VMFS)
			{
				commandLineBuilder.AppendParam("vm", VmType.Vmware);
			}

			if (Task.X2VMigrationOptions.VmType == VmType.LegacyVmware)
			{
				commandLineBuilder.AppendParam("vm", VmType.Vmware);
				commandLineBuilder.AppendParam("hwVersion", "3");
			}

			// Local/Remote
			if (!Task.SourceServer.Local)
				commandLineBuilder.AppendParamKey("localLog");

			// Target Type
			if(Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer || Task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
			{
				if (Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
				{
					commandLineBuilder.AppendParamKey("flat_VMFS");
				}
				else
				{
					commandLineBuilder.AppendParamKey("flat");
				}
				commandLineBuilder.AppendParamKey("precreate");
				// Writes back to the shared task, so the flag stays set after this call returns.
				Task.FlatTargetFile = true;
			}
			else if(Task.FlatTargetFile)
			{
				// Without an ESX or XEN target, the VMFS variant is chosen by the source VM type
				// rather than the target.
				if(Task.X2VMigrationOptions.VmType == VmType.VMFS)
				{
					commandLineBuilder.AppendParamKey("flat_VMFS");
				}
				else
				{
					commandLineBuilder.AppendParamKey("flat");
				}
			}
	
			// These four VM types pass the task's adapter type, XEN always passes IDE, and other
			// types pass no adapter.
			if(Task.X2VMigrationOptions.VmType == VmType.Vmware 
				|| Task.X2VMigrationOptions.VmType == VmType.LegacyVmware 
				|| Task.X2VMigrationOptions.VmType == VmType.VMFS 
				|| Task.X2VMigrationOptions.VmType == VmType.VServer) 
			{
				commandLineBuilder.AppendParam("adapter", Task.X2VMigrationOptions.AdapterType);
			}
			
			if(Task.X2VMigrationOptions.VmType == VmType.XEN) 
			{
				commandLineBuilder.AppendParam("adapter", AdapterType.Ide);
			}

			// Configuration file
			if (File.Exists(Task.MigrationConfigFilePath))
				commandLineBuilder.AppendParam("config", Task.SourceServer.Local ? Task.MigrationConfigFilePath : Path.GetFileName(Task.MigrationConfigFilePath));

			// Volumes
			bool firstVolume = true;
			
			// Counts only disks marked Migrate, so CurrentVolume indexes migrated disks. Example:
			// disks C (migrate), D (skip) and E (migrate) with separate image files and
			// CurrentVolume 1 emit only vol=E. Without separate files every migrated disk is
			// emitted, and each one after the first is followed by ext.
			int currentIndx = 0;
			foreach (LogicalDisk disk in Task.DisksForMigration)
			{
			    if (disk.Migrate)
			    {
			        if (!Task.SeparateImageFiles || (currentIndx == Task.CurrentVolume))
			        {
                        commandLineBuilder.AppendParam("vol", disk.Name);
                        // Zero means no resize; otherwise the converted size is rounded up, so a
                        // converted 1023.2 becomes resize=1024Mb.
                        if (disk.Resize != 0)
                            commandLineBuilder.AppendParam("resize", string.Format("{0}Mb", Math.Ceiling(VolumeSizeConverter.ConvertToMegabytes(disk.Resize))));
						
                        if (firstVolume)
                            firstVolume = false;
                        else
                            commandLineBuilder.AppendParamKey("ext");
			        }
			        currentIndx += 1;
                }
			}

			// MBR index
			LogicalDisk systemDisk = Task.SourceServer.PhysicalDisks.FindLogicalDisk(Task.SourceServer.SystemDisks.Count > 0 ? Task.SourceServer.SystemDisks[0] : "");
			// mbr is added only when the first listed system disk is found among the physical
			// disks.
			if (systemDisk != null)
				commandLineBuilder.AppendParam("mbr", systemDisk.PhysicalDriveIndex.ToString());

			// Overwrite
			if (Task.Overwrite)
				commandLineBuilder.AppendParamKey("overwrite");
			
			// Bad sectors
			commandLineBuilder.AppendParam("badsectors", Task.BadsectorsSkip ? "skip" : "ask");

			// MigrationId
			commandLineBuilder.AppendParam("mid", MigrationId);

			// Target volume
			switch (Task.TargetType)
			{
				// Credentials come from the local share account when a target share is set, either
				// for the task or for the current disk when the image has its own folder.
				// Otherwise they come from the remote login when that is enabled and the target
				// path is not local. winsftp is added only for agent-based sector copying, and the
				// image name is always the last argument here.
				case MigrationTask.TargetTypeCodes.NetworkSharedFolder:
					if(!string.IsNullOrEmpty(Task.TargetShare) || (Task.CurrentImageFileHasSpecifiedFolder && !string.IsNullOrEmpty(Task.DisksForMigration[Task.CurrentVolume].TargetShare)))
					{
						if(Task.UseWindowsAgent && Task.UseSectorCopying)
							commandLineBuilder.AppendParam("winsftp", Task.TargetServer.Name);
						commandLineBuilder.AppendParam("u", string.Format(@"{0}\{1}", Task.TargetServer.Name, LocalShareUserAccount.UserName));
						commandLineBuilder.AppendParam("p", LocalShareUserAccount.UserPassword);
						
					}
					else if(Task.UseRemoteLogin && !PathValidation.IsLocalPath(Task.GetCurrentTargetImageFileName))
					{
						if(Task.UseWindowsAgent && Task.UseSectorCopying)
							commandLineBuilder.AppendParam("winsftp", Task.TargetServer.Name);
						commandLineBuilder.AppendParam("u", Task.RemoteUserName);
						commandLineBuilder.AppendParam("p", Task.RemotePassword);
					}

					commandLineBuilder.AppendParamValue(Task.GetCurrentTargetImageFileName);
					break;

				case MigrationTask.TargetTypeCodes.ESXServer:

	                        // Appliance mode connects to the appliance with agent credentials and
	                        // passes the ESX host as the SDK endpoint with user root; without a
	                        // task VmUuid, the target VM name is reused as uuid and folder.
	                        if (Task.EsxServer.UseVa)
                        {
                            commandLineBuilder.AppendParam("vesx", Task.EsxServer.VaAddress);

                            commandLineBuilder.AppendParam("u", Task.EsxServer.AgentLogin);
                            commandLineBuilder.AppendParam("p", Task.EsxServer.AgentPassword);
                            commandLineBuilder.AppendParam("port", Task.EsxServer.Port);

                            commandLineBuilder.AppendParam("sdk", Task.EsxServer.Address);
                            commandLineBuilder.AppendParam("sdku", "root");
                            commandLineBuilder.AppendParam("sdkp", Task.EsxServer.EsxRootPassword);
                            commandLineBuilder.AppendParam("sdkport", Task.EsxServer.VmwareSDKPort.ToString());

                            commandLineBuilder.AppendParam("vaname", Task.EsxServer.VaUuid);
                            if (!String.IsNullOrEmpty(Task.VmUuid))
                            {
                                commandLineBuilder.AppendParam("vmuuid", Task.VmUuid);
                                commandLineBuilder.AppendParam("vmname", Task.TargetVMName);
                                commandLineBuilder.AppendParam("vmfolder", Task.VmFolder);
                            }
                            else
                            {
                                commandLineBuilder.AppendParam("vmname", Task.TargetVMName);
                                commandLineBuilder.AppendParam("vmuuid", Task.TargetVMName);
                                commandLineBuilder.AppendParam("vmfolder", Task.TargetVMName);
                            }


                            // For example, attached disk sdb gives bdev=/../dev/sdb.
                            commandLineBuilder.AppendParam("bdev", "/../dev/" + Task.EsxServer.AttachedDiskName);
                            commandLineBuilder.AppendParamValue(Task.GetCurrentTargetImageFileName);
                        }
                        else
                        {
		            // Direct mode puts the image name right after the connection parameters,
		            // followed by any RDM options.
		            commandLineBuilder.AppendParam("esx", Task.EsxServer.Address);

		            commandLineBuilder.AppendParam("u", Task.EsxServer.AgentLogin);
		            commandLineBuilder.AppendParam("p", Task.EsxServer.AgentPassword);

		            commandLineBuilder.AppendParam("port", Task.EsxServer.Port);
					commandLineBuilder.AppendParamValue(Task.GetCurrentTargetImageFileName);

		            // Task-level RDM takes priority; per-disk RDM is checked only with separate
		            // image files, using the disk currently being captured, and rdmp is chosen
		            // when the physical flag is set, rdmv otherwise.
		            if(Task.UseRdm)
		            {
		                if (Task.RdmTypePhysical)
		                {
		                    commandLineBuilder.AppendParamKey("rdmp");
		                } else { 
		                    commandLineBuilder.AppendParamKey("rdmv");
		                }
		                commandLineBuilder.AppendParamValue(Task.RdmName);
		                commandLineBuilder.AppendParam("rdmsize", Task.RdmSize.ToString());
		            } else if (Task.SeparateImageFiles) {
		                LogicalDisk currentDisk = Task.GetCurrentDiskForMigration;
                        if (currentDisk.UseRdm)
		                {
		                    if (currentDisk.RdmTypePhysical)
		                    {
		                        commandLineBuilder.AppendParamKey("rdmp");
		                    } else { 
		                        commandLineBuilder.AppendParamKey("rdmv");
		                    }
		                    commandLineBuilder.AppendParamValue(currentDisk.RdmName);
		                    commandLineBuilder.AppendParam("rdmsize", currentDisk.RdmSize.ToString());
		                }		                
		            }
                        }

					break;
				case MigrationTask.TargetTypeCodes.XENServer:
					// XEN targets require EsxServer to be a XenServerInfo; anything else throws
					// ApplicationException.
					if(Task.EsxServer is XenServerInfo)
					{
						if(!Task.EsxServer.UseVa)
						{
						commandLineBuilder.AppendParam("xen", Task.EsxServer.Address);

						commandLineBuilder.AppendParam("u", Task.EsxServer.AgentLogin);
						commandLineBuilder.AppendParam("p", Task.EsxServer.AgentPassword);

						commandLineBuilder.AppendParam("port", Task.EsxServer.Port);
						// TargetBlockDevice is the same property that ParseOutput fills from the
						// ### marker in the index file.
						commandLineBuilder.AppendParam("vdi", Task.TargetBlockDevice);
						commandLineBuilder.AppendParamValue(Task.GetCurrentTargetImageFileName);
					}
						else
						{
							commandLineBuilder.AppendParam("vxen", Task.EsxServer.VaAddress);

							commandLineBuilder.AppendParam("u", Task.EsxServer.AgentLogin);
							commandLineBuilder.AppendParam("p", Task.EsxServer.AgentPassword);

							commandLineBuilder.AppendParam("port", Task.EsxServer.Port);
							commandLineBuilder.AppendParam("sdk", Task.EsxServer.Address);
							commandLineBuilder.AppendParam("sdku", "root");
							commandLineBuilder.AppendParam("sdkp", Task.EsxServer.EsxRootPassword);
							commandLineBuilder.AppendParam("sdkport", Task.EsxServer.VmwareSDKPort.ToString());
							// Recurrent intermediate and final steps reuse the stored
							// TargetBlockDevice; initial and non-recurrent runs use the
							// appliance's attached disk.
							if (Task.RecurrentIntermediateStep || Task.RecurrentFinalStep)
							{
								commandLineBuilder.AppendParam("bdev", Task.TargetBlockDevice);
							}
							else
							{
								commandLineBuilder.AppendParam("bdev", "/../dev/" + Task.EsxServer.AttachedDiskName);
							}

							// Needs xVA, which CaptureDisks creates for this case before building
							// the command line; vdiname drops the extension, so disk1.vhd gives
							// disk1.
							commandLineBuilder.AppendParam("vaname", xVA.GetVMbyName(Task.EsxServer.VaVmName));
							commandLineBuilder.AppendParam("vdiname", Path.GetFileNameWithoutExtension(Task.GetCurrentTargetImageFileName));
							commandLineBuilder.AppendParam("sruuid", xVA.GetSRbyName(Task.TargetFolder));
							commandLineBuilder.AppendParamValue(Task.GetCurrentTargetImageFileName);
					}
					}
					else
					{
						throw new ApplicationException("CaptureTool preparing error: XenStructure is damaged");
					}
					break;
			}

			// Various features
			if (!Task.UseSectorCopying)
			{
				// Example with delta enabled: DeltaBlockSize 64 and DeltaMinFileSize 1024 give
				// blockSize=65536kb and minBlocks=16. The division truncates, and a DeltaBlockSize
				// of 0 throws DivideByZeroException.
				commandLineBuilder.AppendParamKey("byfile");

				// Delta
				if (UserSettings.Current.DeltaEnable)
				{
					commandLineBuilder.AppendParamKey("useDelta");

					int deltaBlockSizeKb = UserSettings.Current.DeltaBlockSize*1024;
					int deltaMinBlocks = UserSettings.Current.DeltaMinFileSize/UserSettings.Current.DeltaBlockSize;
					commandLineBuilder.AppendParam("blockSize", deltaBlockSizeKb + "kb");
					commandLineBuilder.AppendParam("minBlocks", deltaMinBlocks.ToString());
				}
			}

			if (Task.UseColdMigration)
				commandLineBuilder.AppendParamKey("novss");

			// Recurrent tasks add cutover on every step except the initial one.
			if (Task.RecurrentTask)
				if(!Task.RecurrentInitialStep)
					commandLineBuilder.AppendParamKey("cutover");

			// Source-specific parameters are appended last, as one key.
			commandLineBuilder.AppendParamKey(task.SourceServer.GetSpecificCommandLineParameters());

			return commandLineBuilder.ToString();
		}

		/// <summary>
		/// Recurrent tasks keep the index file after parsing; all others have it deleted.
		/// </summary>
		private bool deleteOutput() 
		{
			if(Task.RecurrentTask)
			{
				return false;
			}
			return true;
		}

		private void ParseOutput()
		{
			// The index sits beside the target image with an .hmb suffix; appliance-based ESX or
			// XEN runs read it from /tmp instead, so image disk1.vmdk gives /tmp/disk1.vmdk.hmb.
			string imageMountedDevicesFilePath = task.GetTargetImageFileName(task.CurrentVolume,true) + ".hmb";
			if(Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer || Task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
			{
				if (Task.EsxServer.UseVa)
				{
					imageMountedDevicesFilePath = "/tmp/" + Path.GetFileName(Task.GetCurrentTargetImageFileName) + ".hmb";
				}
			}
			string imageMountedDevicesFileData = "";
			try 
			{
				if(Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer || Task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
				{
					try 
					{
						// A failed connection or an empty or short read returns without parsing,
						// though the finally block still runs. Any thrown exception is logged and
						// parsing continues with empty data.
						SftpClient client = new SftpClient();
						string address = task.EsxServer.UseVa ? Task.EsxServer.VaAddress : Task.EsxServer.Address;
						if(!client.Connect(address,task.EsxServer.AgentLogin,
							task.EsxServer.AgentPassword, task.EsxServer.Port))
						{
							client.Disconnect();
							Log.ErrorFormat("Can't connect to server : {0} port : {1}",task.EsxServer.Address,task.EsxServer.Port);
							return;
						}
						
						SftpFile file = client.OpenFile(imageMountedDevicesFilePath, 3u);
						ulong fileSize = file.GetSize();
						if(fileSize == 0)
						{
							Log.ErrorFormat("Can't open file from server : {0}",imageMountedDevicesFilePath);
							client.Disconnect();
							return;
						}
						byte[] fileBuffer = new byte[fileSize];
						int readSize = file.ReadFile(fileBuffer,(int)fileSize);
						if(readSize != (int)fileSize)
						{
							Log.ErrorFormat("Can't read file from server : {0}",imageMountedDevicesFilePath);
							client.Disconnect();
							return;
						}

						// Keeps every second byte starting at offset 2, so a 10-byte file
						// contributes the bytes at 2, 4, 6 and 8.
						for (ulong i = 2; i < fileSize; i+=2)
							imageMountedDevicesFileData += (char)fileBuffer[i];
						
						if(!client.Disconnect())
						{
							Log.ErrorFormat("Can't disconnect from server : {0} port : {1}",task.EsxServer.Address,task.EsxServer.Port);
						}
					}
					catch(Exception)
					{
						Log.ErrorFormat("Can't read file from server : {0}",imageMountedDevicesFilePath);
					}
				} 
				else 
				{
					// Local targets require the file; a missing one throws InvException after the
					// finally block has tried to delete it.
					if (!File.Exists(imageMountedDevicesFilePath))
					{
						Log.ErrorFormat("Missing mounted devices index file: {0}", imageMountedDevicesFilePath);
						throw new InvException(Translator.GetString("ME_MissingMountedDevicesIndex"));
					}
					using (StreamReader sr = File.OpenText(imageMountedDevicesFilePath))
					{
						imageMountedDevicesFileData = sr.ReadToEnd();
					}
				}
			}
			finally
			{
				try
				{
					// Cleanup runs whether reading succeeded or not; only IOException and
					// UnauthorizedAccessException from it are logged and swallowed.
					if(deleteOutput())
					{
						if(Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer || Task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
						{
							// Removal uses a second SFTP session to the host address.
							SftpClient client = new SftpClient();
							if(!client.Connect(task.EsxServer.Address,task.EsxServer.AgentLogin,
								task.EsxServer.AgentPassword, task.EsxServer.Port))
							{
								client.Disconnect();
								Log.ErrorFormat("Can't connect to server : {0} port : {1}",task.EsxServer.Address,task.EsxServer.Port);
							}
							
							client.RemoveFile(imageMountedDevicesFilePath);
							if(!client.Disconnect())
							{
								Log.ErrorFormat("Can't disconnect from server : {0} port : {1}",task.EsxServer.Address,task.EsxServer.Port);
							}
						}
						else
						{
							File.Delete(imageMountedDevicesFilePath);
						}
					}
				}
				catch (IOException ioEx)
				{
					Log.Error(ioEx);
				}
				catch (UnauthorizedAccessException uaEx)
				{
					Log.Error(uaEx);
				}
			}

			// Stored whenever the ### markers are found, even when no OS migration follows; for
			// example, ###xvdb### gives xvdb.
			Match blockDevicesMatch = BlockDevicesRegex.Match(imageMountedDevicesFileData);
			if (blockDevicesMatch.Success)
				Task.TargetBlockDevice = blockDevicesMatch.Groups[1].Value;

		    if (!Task.NeedsOsMigration) return;

            Hashtable mountedDevices = new Hashtable();
            // Line endings are normalized first so that $ does not leave a trailing \r in info; a
            // later line for the same drive overwrites an earlier one.
            foreach (Match matchPair in MountedDeviceRegex.Matches(Regex.Replace(imageMountedDevicesFileData, @"\r*\n", "\n")))
			{
				string disk = matchPair.Groups["disk"].Value;
				string info = matchPair.Groups["info"].Value;
				mountedDevices[disk] = info;
			}

			// Disks missing from the map are cleared only when all volumes share one image, so
			// with separate image files, info set on earlier volumes' runs is kept.
			foreach (LogicalDisk disk in task.DisksForMigration)
				if (mountedDevices.Contains(disk.Name))
					disk.MountedDeviceInfo = (string)mountedDevices[disk.Name];
			    else if (!task.SeparateImageFiles)
                    disk.MountedDeviceInfo = null;
		}

		/// <summary>
		/// Prepends the config file when it exists; for remote sources GetCommandLine passes it by
		/// file name alone.
		/// </summary>
		protected override string[] ToolAdditionalFiles
		{
			get
			{
				if (File.Exists(Task.MigrationConfigFilePath))
				{
					string[] returnValue = new string[base.ToolAdditionalFiles.Length + 1];
					
					returnValue[0] = Task.MigrationConfigFilePath ;
					
					base.ToolAdditionalFiles.CopyTo(returnValue, 1);
					return returnValue;
				}
				return base.ToolAdditionalFiles;
			}
		}

		/// <summary>
		/// Order matters: xVA is created and the appliance disk prepared before the command line is
		/// built, and output is parsed only after LaunchRemoteTool returns.
		/// </summary>
		public void CaptureDisks()
		{
			if((Task.EsxServer != null) && Task.EsxServer.UseVa)
			{
				if(Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer || Task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
				{
					if(Task.TargetType == MigrationTask.TargetTypeCodes.XENServer && Task.EsxServer is XenServerInfo)
					{
						xVA = new XenVirtualAppliance(Task.EsxServer as XenServerInfo);
						xVA.PrepareDiskForCapture(Task.EsxServer.VaVmName);
					}
				}
			}
			LaunchRemoteTool(Task.SourceServer, GetCommandLine());
			ParseOutput();
		}

		/// <summary>
		/// Matches an uppercase drive letter and colon at line start, then optional spaces, so "D:
		/// data" gives disk D: and info data.
		/// </summary>
		private static readonly Regex MountedDeviceRegex = new Regex("^(?<disk>[A-Z]:) *(?<info>.+)$", RegexOptions.Multiline | RegexOptions.Compiled);
		private static readonly Regex BlockDevicesRegex = new Regex("###(.+)###", RegexOptions.Multiline | RegexOptions.Compiled);
		/// <summary>
		/// Runs under the session lock; with no open session it does nothing, and a zero result
		/// from the ask throws InvProtocolException.
		/// </summary>
		public virtual void SkipAllBadSectors()
		{
			lock (protocolSessionLock)
			{
				if (protocolSession != IntPtr.Zero)
				{
					if (InvProtocol.SendProtocolAsk(protocolSession, (int)InvToolAskCode.CTRMSkipAllBadSectors) == 0)
						throw new InvProtocolException("Send skip all bad sectors failed.");
				}
			}
		}
	}
}
