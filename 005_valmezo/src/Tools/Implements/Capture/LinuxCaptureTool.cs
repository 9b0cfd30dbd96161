/*
 * Captures the disks of a Linux source server into virtual disks on a target host. CaptureDisks
 * starts a migration session for the task through LinuxMigrationManager and resolves the datastore
 * the disks go to. For each disk selected for migration, it creates a virtual disk, uploads a
 * key=value parameter file to the source over SSH, runs a build script there with that file, and
 * releases the disk; the session is closed after the last disk. GetConfigFileText builds the
 * parameter file from the task, its target host and the source server, and PreparingConfigFile
 * uploads it. BreakExecution cancels the session while holding the tool's locks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Linux;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Tools;
using Dravelin.SharedCore.Tools.Implementation.Capture;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.VirtualMachineConfiguration.Devices;
using Dravelin.Valmezo.Client.Common.Objects.Linux;
using Zalvitec.Commands;


namespace Dravelin.Valmezo.Client.Tools.Implements.Capture
{
    internal class LinuxCaptureTool : InvTool
    {
        #region Fields

        private string migrationId;
        private MigrationTask task;

        #endregion

        #region Properties

        protected string MigrationId
        {
            get { return migrationId; }
        }
        protected MigrationTask Task
        {
            get { return task; }
        }
        #endregion


        #region Constructors

        public LinuxCaptureTool(string migrationId, MigrationTask task)
            : base(new InvToolSettings(InvUtility.CaptureTool, migrationId, task.SourceServer), InvApplication.ProductActivator)
        {
            this.task = task;
            this.migrationId = migrationId;
        }
        #endregion

        #region tool implementation

        public override Type GetToolStatesType()
        {
            // Progress states of this tool are of type CaptureToolState.
            return typeof(CaptureToolState);
        }
        #endregion
        #region specific methods


        /// <summary>
        /// Builds the parameter file as one key=value pair per line. The device line joins the
        /// current volume's disk name, the target's attached disk name and the disk size with
        /// colons, e.g. name sda, attached disk sdb and size 100 give device=sda:sdb:100.
        /// </summary>
        private string GetConfigFileText()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("username=" + Task.EsxServer.AgentLogin);
            sb.AppendLine("password=" + Task.EsxServer.AgentPassword);
            sb.Append("device=");
            sb.Append(Task.DisksForMigration[Task.CurrentVolume].Name);
            sb.Append(":");
            sb.Append(Task.EsxServer.AttachedDiskName);
            sb.AppendLine(":" + Task.DisksForMigration[Task.CurrentVolume].Size);
            sb.AppendLine("sftp_hostname=" + Task.EsxServer.Address);
            try
            {
                IPHostEntry myhostentry = Dns.GetHostEntry(Dns.GetHostName());
                IPAddress selfAddress = myhostentry.AddressList[0];
                foreach (IPAddress candidate in myhostentry.AddressList)
                {
                    if (candidate.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(candidate))
                    {
                        selfAddress = candidate;
                        break;
                    }
                }
                sb.AppendLine("pt_hostname=" + selfAddress);
            }
            catch (SocketException give_up)
            {
                // A DNS failure is wrapped, with the socket error kept as the inner exception.
                throw new Exception("Can't get self ip-address :", give_up);
            }
            
            // The as cast yields null when the source server is not an InvComputerLinux, and the
            // next line then throws.
            InvComputerLinux linuxServer = Task.SourceServer as InvComputerLinux;
            sb.AppendLine("interface="+linuxServer.NetInterface);
            sb.AppendLine("source_ip="+linuxServer.IpAddress);
            // The netmask comes from the first NIC configured for the target VM; the port on this
            // machine is fixed at 5000.
            sb.AppendLine("netmask=" + Task.VmOptions.Nics[0].TcpIpOptions.SubnetMAsk);
            sb.AppendLine("sftp_port="+ Task.EsxServer.Port);
            sb.AppendLine("session_id="+ Task.TargetVMName);
            sb.AppendLine("pt_port=5000");
            // Boot device and partition are joined as device:partition.
            sb.AppendLine("boot_dev=" + linuxServer.Boot_dev+":"+linuxServer.Boot_part);
            sb.AppendLine("root_dev=" + linuxServer.Root_dev);
            sb.AppendLine("os_version=" + linuxServer.OsVersion);
            // Kernel boot parameters are read from the first physical disk's logical disk at the
            // current volume index.
            sb.AppendLine("cmdline=" + linuxServer.PhysicalDisks[0].LogicalDisks[Task.CurrentVolume].OsInfo.BootParams);
            sb.AppendLine("mac=" + linuxServer.MacAddress);
            sb.AppendLine("kernel=" + linuxServer.Kernel);
            return sb.ToString();
        }

        private void PreparingConfigFile()
        {
            try
            {
                // The file is written on the source server at this fixed path, which the build
                // script run in CaptureDisks reads.
                string destFile = "/tmp/mtp/parameters.txt";
                InvComputerLinux linuxServer = Task.SourceServer as InvComputerLinux;
                // Logs in with the root account when one is set and with the SSH account
                // otherwise; the root password is passed in either case, and the port is 22.
                CommandLayer cl = new CommandLayer(linuxServer.IpAddress.ToString(), string.IsNullOrEmpty(linuxServer.RootLogin) ? linuxServer.SshLogin : linuxServer.RootLogin, string.IsNullOrEmpty(linuxServer.RootLogin) ? linuxServer.SshPassword : linuxServer.RootPassword, linuxServer.RootPassword, 22);
                string file = GetConfigFileText();
                // Encoded as ASCII, so any non-ASCII character in the values is written as a
                // question mark.
                byte[] bytes = Encoding.ASCII.GetBytes(file);
                MemoryStream mem = new MemoryStream(bytes);
                cl.UploadFileInESX(mem, destFile);

            }
            catch (Exception e)
            {
                Log.ErrorFormat("Error while writing information over SSH : {0}" ,e.Message);
                // Rethrown with a bare throw, so after logging the caller gets the original
                // exception and its stack trace.
                throw;
            }
        }

        private void ParseOutput()
        {

        }

        #endregion


        #region tool implementation

        public void CaptureDisks()
        {
            #region uic
            // The development appliance: the setting VALMEZO_LINUX_VA_ADDRESS names it (this machine by default).
            Task.EsxServer.VaAddress = Environment.GetEnvironmentVariable("VALMEZO_LINUX_VA_ADDRESS") ?? "127.0.0.1";
            // On Xen targets, this name is how the appliance VM is found below.
            Task.EsxServer.VaVmName = "P2V Linux Development VM (RHEL 5.0)";
            #endregion
            // ###################### start protocol ##################
            LinuxMigrationManager.Instance.Start(Task);
            
            //####################### export disk part ######################

            string datastoreUuid = "";
            string vaUuid = "";
            // Xen targets need the datastore UUID looked up from its name label and the UUID of
            // the appliance VM, which must already exist. Other targets use TargetFolder directly
            // as the datastore reference and leave vaUuid empty.
            if (Task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
            {
                datastoreUuid = Dravelin.SharedCore.Xen.XenSpecManager.GetDatastoreUuidByNameLabel(Task.TargetFolder, Task.EsxServer.Address, Task.EsxServer.VmwareSDKPort, Task.EsxServer.EsxPassword);
                if (Dravelin.SharedCore.Xen.XenSpecManager.CheckVMExists(Task.EsxServer.VaVmName,  Task.EsxServer as Dravelin.SharedCore.Xen.XenServerInfo))
                {
                    vaUuid = Dravelin.SharedCore.Xen.XenSpecManager.GetVmUuidByName(Task.EsxServer.VaVmName, Task.EsxServer as Dravelin.SharedCore.Xen.XenServerInfo);
                }
                else
                {
                    throw new Exception("Virtual Appliance " + Task.EsxServer.VaVmName + " is not found");
                }
            }
            else
            {
                datastoreUuid = Task.TargetFolder;
            }
             // *********** Start cycle ***********************
            for (int i = 0; i < Task.SourceServer.DisksForMigration.Count; i++)
            {
                // *********** Create and attach drive ***********************
               VirtualDisk disk = LinuxMigrationManager.Instance.CreateVirtualDisk(Task.TargetVMName, datastoreUuid, Task.TargetVMName + "_" + (i + 1), Task.EsxServer.DisksCount, Task.SourceServer.DisksForMigration[i].Size,vaUuid);
                // Each disk gets a new virtual disk named after the target VM and its 1-based
                // position, e.g. web01_1 for the first, and its block device is recorded in the
                // task before capture starts.
                Task.TargetBlockDevices.Add(disk.BlockDevice);
                // *********** Generate config file and export it in esx ***********************
                PreparingConfigFile();
                // *********** connect over SSH and execute script ***********************
                InvComputerLinux linuxServer;
                CommandLayer cl;
                string scriptOutput;
                try
                {
                    linuxServer = task.SourceServer as InvComputerLinux;
                    // Uses the same account choice as PreparingConfigFile: root when set,
                    // otherwise the SSH account, on port 22.
                    cl = new CommandLayer(linuxServer.IpAddress.ToString(), string.IsNullOrEmpty(linuxServer.RootLogin) ? linuxServer.SshLogin : linuxServer.RootLogin, string.IsNullOrEmpty(linuxServer.RootLogin) ? linuxServer.SshPassword : linuxServer.RootPassword, linuxServer.RootPassword, 22);
                    scriptOutput = "";
                    // Runs the build script on the source with the parameter file just uploaded; a
                    // failure is logged with the disk's block device and rethrown, which leaves
                    // the loop before the disk is released and the session is closed.
                    cl.RunShellCode("/tmp/mtp/build_ird.sh /tmp/mtp/parameters.txt", ref scriptOutput);
                    
                }
                catch (Exception ex)
                {
                    Log.ErrorFormat("Error while capturing {0}" , disk.BlockDevice);
                    throw ex;
                }
                // *********** release block device ***********************
                LinuxMigrationManager.Instance.ReleaseVirtualDisk(Task.TargetVMName, disk.AbsoluteFilePath, disk.BlockDevice);   
               
            }
            // *********** Stop Session ***********************
            LinuxMigrationManager.Instance.CloseSession(Task.TargetVMName,false); 
            
        }

        #region methods for invokeer

        public override void BreakExecution()
        {

            // Takes breakExecutionLock, then protocolSessionLock, before cancelling the session
            // for the target VM name; code that holds both locks should take them in this order to
            // avoid deadlock.
            lock (breakExecutionLock)
            {
                lock (protocolSessionLock)
                {
                    LinuxMigrationManager.Instance.CancelSession(Task.TargetVMName, false); 
                }
            }
        }
        public virtual void SkipAllBadSectors()
        {

        }
        #endregion




        #endregion

    }
   
}
