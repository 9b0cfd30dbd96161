/*
 * Drives disk and VM work on an ESX host and on a Linux virtual appliance VM running there, by
 * mixing ESXController calls against the host's /sdk endpoint with shell commands sent to the
 * appliance through CommandLayer. Instance methods wrap each controller call in Connect and
 * Disconnect on the shared esxController field, while static methods build a temporary controller
 * from the ServerInfo they are given. Removing a disk first writes to the appliance's /sys SCSI
 * delete entry, then asks ESX to unplug the virtual disk. Attaching plugs the disk through ESX,
 * then makes the appliance rescan its SCSI host, with fixed sleeps between steps. Datastore names
 * come from stripping "/vmfs/volumes/" from a path and keeping the text before the next slash.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.ESX;
using Zalvitec.Commands;
namespace Dravelin.SharedCore.Esx
{
    public class EsxVirtualAppliance
   {
        /// <summary>
        /// Supplies the host address, ESX root password, appliance address and password, SSH port
        /// and disk count that the instance methods use.
        /// </summary>
        private ServerInfo serverInfo;
        /// <summary>
        /// Shared by every instance method, and each one connects it, calls it and disconnects it,
        /// so two calls on one instance must not run at the same time.
        /// </summary>
        private ESXController esxController = new ESXController();
       
        public EsxVirtualAppliance(ServerInfo si)
        {
            // A null argument makes the constructor return early and leaves serverInfo null, so
            // any instance method that reads it would then throw.
            if (si == null)
            {
                return;
            }
            serverInfo = si;
        }
        void Connect()
        {
                esxController.connect("Esx VA", "https://" + serverInfo.Address + "/sdk", "root", serverInfo.EsxRootPassword);
        }
        void Disconnect()
        {
            esxController.disconect();
        }
        /// <summary>
        /// Checks if the vm name is correct according to licensing restrictions.
        /// </summary>
        /// <param name="vmName"></param>
        /// <returns>true when target name is valid, false when not.</returns>
        public static bool CheckVMName(string vmName, ServerInfo si)
        {
            // A throwaway controller lets this static check run without an instance; any exception
            // from connecting or checking is logged and turned into false.
            ESXController tmpController = new ESXController();
            try
            {
                tmpController.connect("Esx VA", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword);
                bool result= tmpController.CheckVMName(vmName);
                tmpController.disconect();
                return result;
            }
            catch (Exception ex)
            {
            Common.Log.Error("Error in Check Name of VM:" + ex.Message);
            tmpController.disconect();
            return false;
            }
       
        }
       
       /// <summary>
       /// Connects, resolves the VM name for the given UUID, and disconnects before returning the
       /// controller's answer.
       /// </summary>
       public string FindVmNameByUuid(string uuid)
       {
           this.Connect();
           string result = this.esxController.FindVmNameByUuid(uuid);
           this.Disconnect();
           return result;
       }
        public KeyValuePair<string, string> CreateEmptyVMfromFolder(string vmName,string TargetImageFile,string adaptType)
        { 
               // Example: "/vmfs/volumes/ds1/vm/disk.vmdk" becomes "ds1/vm/disk.vmdk", and Remove
               // then keeps "ds1". If no slash is left, IndexOf returns -1 and Remove throws. This
               // method does not connect itself, and PrepareDiskForCapture wraps it in Connect and
               // Disconnect.
               string dataStore = TargetImageFile.Replace("/vmfs/volumes/", "");
                   dataStore = dataStore.Remove(dataStore.IndexOf('/'));
                   return  esxController.CreateVMfromFolder(vmName, dataStore,adaptType);
        }
        public bool CheckFileExists(string dataStore, string fileName)
        {
            this.Connect();

            //replacing root folder of ESX
            string ds = dataStore.Replace("/vmfs/volumes/", "");

            //replacing root folder of ESX
            string tFile = fileName.Replace("/vmfs/volumes/", "");

            // removing datastore name
            tFile = tFile.Replace(ds,"");

            //cheacking for first '/'
            ds = ds.Remove(ds.IndexOf('/'));

            //getting the new file name
            string tfileName = fileName.Substring(fileName.LastIndexOf('/') + 1);

            // Trace: with dataStore "/vmfs/volumes/ds1/" and fileName
            // "/vmfs/volumes/ds1/vm/disk.vmdk", ds is "ds1/", tFile is "vm/disk.vmdk", ds becomes
            // "ds1", tfileName is "disk.vmdk", folder is "vm/", and the trimmed tFile is "vm".
            string folder = tFile.Replace(tfileName, "");
            //cheacking for last '/'
            tFile = folder.Trim('/');
            // The datastore name, the folder relative to the datastore, and the bare file name go
            // to the controller as separate arguments.
            bool result =  esxController.CheckFileExists(ds, tFile, tfileName);

            this.Disconnect();
            return result;
        }
        public KeyValuePair<string, string> CreateEmptyVM(string vmName, string TargetImageFile)
        {
            // Builds a minimal VM spec with 1 CPU, 128 MB of memory, guest id win2000ServGuest, no
            // devices, and only the bracketed datastore name such as "[ds1]" as its path.
            VimApi.VirtualMachineConfigSpec machineCfg = new VimApi.VirtualMachineConfigSpec();
            try
            {
                string dataStore = TargetImageFile.Replace("/vmfs/volumes/", "");
                dataStore = dataStore.Remove(dataStore.IndexOf('/'));
                dataStore = "[" + dataStore + "]";
           VimApi.VirtualMachineFileInfo fileInfo = new VimApi.VirtualMachineFileInfo() { vmPathName = dataStore};
            machineCfg.files =  fileInfo;
            machineCfg.name = vmName;
            machineCfg.numCPUs = 1;
            // In the VimApi types, value-type fields are only serialized when their matching
            // ...Specified flag is true, so numCPUs and memoryMB would not be sent without these
            // flags.
            machineCfg.numCPUsSpecified = true;
            machineCfg.guestId = "win2000ServGuest";
            machineCfg.memoryMB = 128;
            machineCfg.memoryMBSpecified = true;
            VimApi.VirtualDeviceConfigSpec[] deviceCfg = new VimApi.VirtualDeviceConfigSpec[0];
            machineCfg.deviceChange = deviceCfg;
            this.Connect();
            KeyValuePair<string, string> result = esxController.createVM(machineCfg, true);
            this.Disconnect();
            return result;
            }
            catch (Exception ex)
            {
                Common.Log.Error(ex.Message);
                // A bare throw keeps the original stack trace after the error is logged.
                throw;
            }
        }
        /// <summary>
        /// Prepares thr Esx Virtual Appliance disk for capture.
        /// If needed, creates an empty VM to which will be attached the disks on.
        /// </summary>
        public KeyValuePair<string, string> PrepareDiskForCapture(string vmName,string targetImageFile, int currentVolume,string adaptType)
        { 
            KeyValuePair<string, string> kvp = new KeyValuePair<string, string>();
            // Only the first volume (0) creates the VM. Every later volume gets a default pair
            // whose key and value are null.
            if (currentVolume == 0)
            {
               this.Connect();
               kvp = this.CreateEmptyVMfromFolder(vmName, targetImageFile, adaptType);
               this.Disconnect();
            }
            return kvp;
        }
        /// <summary>
        /// Removes all un attached disk so virtual applience VM could be converted to a VMware template
        /// </summary>
        /// <param name="esxServer"></param>
        /// <returns></returns>
        public static bool RemoveUneccesaryDisksFromVA(ServerInfo esxServer)
        { 
            ESXController tmpESXController = new ESXController();
            tmpESXController.connect(esxServer.VaVmName, "https://" + esxServer.Address + "/sdk", "root", esxServer.EsxRootPassword);
           // The appliance's disk count comes from ESX. Anything beyond esxServer.DisksCount
           // counts as extra: with 5 disks and DisksCount 2, vaExtraDisks is 3.
           int vaDisks = tmpESXController.GetVmDisksCount(esxServer.VaVmName);
            int vaExtraDisks = vaDisks - esxServer.DisksCount;
            
            // A zero configured count or a zero appliance count raises ApplicationException. Both
            // checks run after the connection is opened.
            if (esxServer.DisksCount == 0)
            { 
            
            throw new ApplicationException("Error in ESX Settings: no disks found");
            }
            if (vaDisks == 0)
            {
            throw new ApplicationException("Error: Esx VA doesn't contain any disks - conversion terminated.");
            }
            
            string[] laucherArg = new string[1];
            bool restart = false;        
            // Extra disks are handled from the highest first. With 3 extra the loop runs i = 2, 1,
            // 0 and targets SCSI ids 3, 2, 1, then unplugs disk numbers DisksCount+3 down to
            // DisksCount+1.
            for (int i = vaExtraDisks - 1; i >= 0; i--)
            {                                        
                CommandLayer raucherVMware = new CommandLayer(esxServer.VaAddress, "root", esxServer.VaRootPassword, esxServer.VaRootPassword, esxServer.SSHPort);
                string remoteOutput = "";
                try
                {
                    // This overload has no adapter type, so it writes the delete entry on both
                    // host 0 and host 1 for the same target id.
                    laucherArg[0] = "echo 1 > /sys/bus/scsi/drivers/sd/0:0:" + (i + 1) + ":0/delete";
                    Regex rgx = new Regex("ERROR");
                    remoteOutput = raucherVMware.RunCommandRunerScript(laucherArg);
                    Log.InfoFormat("Install log:{0}", remoteOutput);
                    // The flag becomes true when the command output contains the text ERROR.
                    if (rgx.Match(remoteOutput).Success)
                    {
                        restart = true;
                    }
                    laucherArg[0] = "echo 1 > /sys/bus/scsi/drivers/sd/1:0:" + (i + 1) + ":0/delete";
                    rgx = new Regex("ERROR");
                    remoteOutput = raucherVMware.RunCommandRunerScript(laucherArg);
                    Log.InfoFormat("Install log:{0}", remoteOutput);
                    if (rgx.Match(remoteOutput).Success)
                    {
                        restart = true;
                    }
                }
                catch (Exception ex)
                {
                    // A failed command stops the whole loop, disconnects, and returns false,
                    // leaving any remaining disks untouched.
                    remoteOutput = ex.Message;
                    Log.ErrorFormat("Error while unplugging a scsi device on a Virtual Appliance {0}", remoteOutput);
                    restart = false;
                    tmpESXController.disconect();
                    return restart;
                }

                // This result replaces the flag set by the SSH output, so the return value is the
                // last unplug's result. The method waits four seconds after each unplug.
                restart = tmpESXController.UnplugVirtualDisk(esxServer.VaVmName, esxServer.DisksCount + i + 1);
                System.Threading.Thread.Sleep(4000);
            }
            tmpESXController.disconect();
            return restart;
        }
       /// <summary>
        /// Removes all un attached disk so virtual applience VM could be converted to a VMware template
       /// </summary>
        /// <param name="esxServer"></param>
        /// <returns></returns>
        public static bool RemoveUneccesaryDisksFromVA(ServerInfo esxServer,int nativeDisks, Computer.AdapterType scsiLogic)
        {
             //when sending params from image manger - server info doesn't have native disks - it's 0
       int vaExtraDisks = esxServer.DisksCount - nativeDisks;
            // Extra disks are DisksCount minus nativeDisks. With DisksCount 4 and nativeDisks 1
            // there are 3, and the loop deletes targets 3, 2, 1 and unplugs disk numbers 4, 3, 2.
            string[] laucherArg = new string[1];

            bool restart = false;
            ESXController tmpESXController = new ESXController();
            tmpESXController.connect("Esx VA", "https://" + esxServer.Address + "/sdk", "root", esxServer.EsxRootPassword);


            for (int i = vaExtraDisks - 1; i >= 0; i--)
            {
                // An Lsi adapter uses SCSI host 0; every other adapter type uses host 1.
                if (scsiLogic == Computer.AdapterType.Lsi)
                {
                    laucherArg[0] = "echo 1 > /sys/bus/scsi/drivers/sd/0:0:" + (i + 1) + ":0/delete";
                }
                else
                {
                    laucherArg[0] = "echo 1 > /sys/bus/scsi/drivers/sd/1:0:" + (i + 1) + ":0/delete";
                }

                CommandLayer raucherVMware = new CommandLayer(esxServer.VaAddress, "root", esxServer.VaRootPassword, esxServer.VaRootPassword, esxServer.SSHPort);
                string remoteOutput = "";
                try
                {
                    Regex rgx = new Regex("ERROR");
                    remoteOutput = raucherVMware.RunCommandRunerScript(laucherArg);
                    Log.InfoFormat("Install log:{0}", remoteOutput);
                    if (rgx.Match(remoteOutput).Success)
                    {
                        restart = true;
                    }
                }
                catch (Exception ex)
                {
                    remoteOutput = ex.Message;
                    Log.ErrorFormat("Error while unplugging a scsi device on a Virtual Appliance {0}", remoteOutput);
                    restart = false;
                    tmpESXController.disconect();
                    return restart;
                }

                // As in the other overload, the unplug result overwrites the SSH-derived flag, and
                // the method waits four seconds between disks.
                restart = tmpESXController.UnplugVirtualDisk(esxServer.VaVmName, nativeDisks + i + 1);
                System.Threading.Thread.Sleep(4000);
            }
            tmpESXController.disconect();
            return restart;
        }

        /// <summary>
        /// Deletes SCSI target 1 on host 0 or 1 in the appliance, then unplugs disk number
        /// serverInfo.DisksCount + 1 through ESX. The SSH step runs before any ESX connection is
        /// opened.
        /// </summary>
        public bool DoDiskWorkAfterCapture(string vaName, Computer.AdapterType scsiLogic)
        {
            string[] laucherArg = new string[1];
            if (scsiLogic == Computer.AdapterType.Lsi)
            {
                laucherArg[0] = "echo 1 > /sys/bus/scsi/drivers/sd/0:0:1:0/delete";
            }
            else
            {
                laucherArg[0] = "echo 1 > /sys/bus/scsi/drivers/sd/1:0:1:0/delete";
            }

            bool result = false;
            CommandLayer raucherVMware = new CommandLayer(serverInfo.VaAddress, "root", serverInfo.VaRootPassword, serverInfo.VaRootPassword, serverInfo.SSHPort);
            string remoteOutput = "";
            try
            {
                Regex rgx = new Regex("ERROR");
                remoteOutput = raucherVMware.RunCommandRunerScript(laucherArg);
                Log.InfoFormat("Install log:\n{0}", remoteOutput);
                if (rgx.Match(remoteOutput).Success)
                {
                    result = true;
                }

            }
            catch (Exception ex)
            {
                remoteOutput = ex.Message;
                Log.ErrorFormat("Error while unplugging a scsi device on a Virtual Appliance {0}", remoteOutput);
                result = false;
            }

            this.Connect();
            // This overwrites the SSH result, so the method returns only what UnplugVirtualDisk
            // reports, even when the shell command threw.
            result = this.esxController.UnplugVirtualDisk(vaName, serverInfo.DisksCount + 1);
            this.Disconnect();
            System.Threading.Thread.Sleep(4000);
            return result;
        }
        /// <summary>
        /// Forgets a VM - used when converting a VMware image - the VMX should be forgoten from ESX server
        /// </summary>
        public void ForgetVm(string vmName, string fileName,bool useUuid)
        {
            // Uses the same datastore extraction as CreateEmptyVMfromFolder: the text between
            // "/vmfs/volumes/" and the next slash.
            string dataStore = fileName.Replace("/vmfs/volumes/", "");

            dataStore = dataStore.Remove(dataStore.IndexOf('/'));
            this.Connect();
            esxController.ForgetVm(vmName, dataStore, useUuid);
            this.Disconnect();
        }
        /// <summary>
        /// Sends a signal to proc thet scsi deletes was done
        /// </summary>
        public static bool SendProcDeleteSignal(ServerInfo si, Computer.AdapterType scsiLogic)
        {
            // Writing "- - -" to a Linux scsi_host scan file asks the kernel to rescan every
            // channel, target and LUN on that host: host0 for Lsi, host1 otherwise.
            string[] laucherArg = new string[1];
            if (scsiLogic == Computer.AdapterType.Lsi)
            {
                laucherArg[0] = "echo \"- - -\" > /sys/class/scsi_host/host0/scan";
            }
            else
            {
                laucherArg[0] = "echo \"- - -\" > /sys/class/scsi_host/host1/scan";
            }

            bool result = false;
            CommandLayer raucherVMware = new CommandLayer(si.VaAddress, "root", si.VaRootPassword, si.VaRootPassword, si.SSHPort);
            string remoteOutput = "";
            try
            {
                Regex rgx = new Regex("ERROR");
                remoteOutput = raucherVMware.RunCommandRunerScript(laucherArg);
                Log.InfoFormat("Install log:\n{0}", remoteOutput);
                if (rgx.Match(remoteOutput).Success)
                {
                    // Returns true only when the output contains ERROR, and false otherwise or
                    // when the command throws. It opens no ESX connection.
                    result = true;
                }

            }
            catch (Exception ex)
            {
                remoteOutput = ex.Message;
                Log.ErrorFormat("Error while unplugging a scsi device on a Virtual Appliance {0}", remoteOutput);
                result = false;
            }
            return result;
        }

        public bool UnplugDiskByName(string vaVmName, Computer.AdapterType scsiLogic,string diskName, int disksNumber)
        { 
        string vaDetail="";
            this.Connect();
        // Looks the disk up by name on the appliance VM. The disk is only detached when the lookup
        // returns a non-empty value.
        vaDetail = esxController.GetDiskNumFromName(vaVmName, diskName);
        this.Disconnect();
            if (!string.IsNullOrEmpty(vaDetail))
            {
                // Calls the five-argument overload with an empty vmName. That overload's result is
                // not used, and this method returns true in every case.
                this.DoDiskWorkAfterCapture(vaVmName, diskName, scsiLogic, disksNumber, "");
            }
        return true;
        }
        /// <summary>
        /// unplugging one specific disk 
        /// </summary>
        /// <param name="vaName"></param>
        /// <returns></returns>
        public bool DoDiskWorkAfterCapture(string vaName,string diskName, Computer.AdapterType scsiLogic,int disksCount,string vmName)
        {
            string[] laucherArg = new string[1];
            this.Connect();
            // Does nothing and returns false when the appliance has no more disks than disksCount,
            // so its base disks are never removed here.
            if (esxController.GetVmDisksCount(vaName) <= disksCount)
            {
                this.Disconnect();
                return false;
            }
            bool result = false;
            
            // Returns the disk's SCSI position. The pair (-1, -1) means the disk was not found,
            // and the method then disconnects and returns false.
            KeyValuePair<int, int> scsiBusHost = esxController.GetDiskScsiBusNumFromName(vaName, diskName);
            if (scsiBusHost.Key == -1 && scsiBusHost.Value == -1)
            {
                this.Disconnect() ;
                return false;
            }
            if (!scsiBusHost.Equals("0"))
            {
                CommandLayer raucherVMware = new CommandLayer(serverInfo.VaAddress, "root", serverInfo.VaRootPassword, serverInfo.VaRootPassword, serverInfo.SSHPort);

                // Key is used as the SCSI target and Value as the host. Key 2 with Value 0 lists
                // /sys/bus/scsi/drivers/sd/0:0:2:0.
                laucherArg[0] = "ls  /sys/bus/scsi/drivers/sd/" + scsiBusHost.Value + ":0:" + scsiBusHost.Key + ":0";
                string remoteOutput;
                try
                {
                    // The listing names the block device in an entry such as "block:sdb", and the
                    // capture group takes "sdb".
                    Regex rgx = new Regex("block:([^\\s]+)");
                    remoteOutput = raucherVMware.RunCommandRunerScript(laucherArg);
                    Log.InfoFormat("log:\n{0}", remoteOutput);
                    if (rgx.Match(remoteOutput).Success)
                    {
                        string fileSystem = rgx.Match(remoteOutput).Groups[1].Value;
                        // The device name must be only word characters or hyphens before it goes
                        // into a shell command. fuser -k then kills the processes holding
                        // /dev/<name>.
                        if (Regex.IsMatch(fileSystem, "^[\\w\\-]+$"))
                        {
                          laucherArg[0] = "fuser -k /dev/" + fileSystem;
                         remoteOutput = raucherVMware.RunCommandRunerScript(laucherArg);
                        Log.Info("fuser: "+remoteOutput);
                        }



                    }
                }
       catch (Exception ex)
                {
                    remoteOutput = ex.Message;
                    Log.ErrorFormat("Error while unplugging a scsi device on a Virtual Appliance {0}", remoteOutput);
                    result = false;
                }

                if (scsiLogic == Computer.AdapterType.Lsi)
                {
                    // Both branches write the same host:0:target:0 delete path, which is built
                    // from the disk's own bus and target.
                    laucherArg[0] = "echo 1 > /sys/bus/scsi/drivers/sd/" + scsiBusHost.Value + ":0:" + scsiBusHost.Key + ":0/delete";
                }
                else
                {
                    laucherArg[0] = "echo 1 > /sys/bus/scsi/drivers/sd/" + scsiBusHost.Value + ":0:" + scsiBusHost.Key + ":0/delete";
                }
                result = false;

                try
                {
                    Regex rgx = new Regex("ERROR");
                    remoteOutput = raucherVMware.RunCommandRunerScript(laucherArg);

                    Log.InfoFormat("Install log:\n{0}", remoteOutput);
                    if (rgx.Match(remoteOutput).Success)
                    {
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    remoteOutput = ex.Message;
                    Log.ErrorFormat("Error while unplugging a scsi device on a Virtual Appliance {0}", remoteOutput);
                    result = false;
                }
            }

            // The returned value comes from this ESX unplug call alone, and the outcomes of the
            // shell steps do not affect it.
            result = this.esxController.UnplugDiskByName(vaName, diskName, true);
            this.Disconnect();
            System.Threading.Thread.Sleep(4000);
            return result;
        }


        public bool PrepareDiskForMount(string vaName, string dataStoreName, string diskPath, Computer.AdapterType scsiLogic)
        {
            //prepare data
            string dataStore = diskPath.Replace("/vmfs/volumes/", "");
            // Example: "/vmfs/volumes/ds1/vm/disk.vmdk" gives vmdkName "/vm/disk.vmdk", with its
            // leading slash kept, and dataStore "ds1".
            string vmdkName = dataStore.Substring(dataStore.IndexOf('/'));
            dataStore = dataStore.Remove(dataStore.IndexOf('/'));
            string scsiLogicAdapter = "";
            // The controller gets "lsi" for an Lsi adapter and "bus" for any other type.
            if (scsiLogic == Computer.AdapterType.Lsi) scsiLogicAdapter = "lsi"; else scsiLogicAdapter = "bus";

            //attach vmdk to VA
            bool result = false;
            this.Connect();
            Log.InfoFormat("plugging a disk {0} on datastore {1} into VA {2} using logic {3} ", vmdkName, dataStore, vaName, scsiLogicAdapter);
            // The disk is plugged through ESX first, and after four seconds the appliance rescans
            // the matching SCSI host so the new disk shows up there.
            result = esxController.PlugVirtualDisk(vaName, dataStore, vmdkName, scsiLogicAdapter);
            this.Disconnect();
            System.Threading.Thread.Sleep(4000);
            string[] laucherArg = new string[1];
            if (scsiLogic == Computer.AdapterType.Lsi)
            {
                laucherArg[0] = "echo \"- - -\" > /sys/class/scsi_host/host0/scan";
            }
            else
            {
                laucherArg[0] = "echo \"- - -\" > /sys/class/scsi_host/host1/scan";
            }
            //reset
            result = false;
            CommandLayer raucherVMware = new CommandLayer(serverInfo.VaAddress, "root", serverInfo.VaRootPassword, serverInfo.VaRootPassword, serverInfo.SSHPort);
            string remoteOutput = "";
            try
            {
                Regex rgx = new Regex("ERROR");
                remoteOutput = raucherVMware.RunCommandRunerScript(laucherArg);
                Log.InfoFormat("Plugging log:{0}", remoteOutput);
                if (rgx.Match(remoteOutput).Success)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                remoteOutput = ex.Message;
                Log.ErrorFormat("Error while plugging a scsi device on a Virtual Appliance {0}", remoteOutput);
                result = false;
            }
            // Waits two more seconds after the rescan before returning.
            System.Threading.Thread.Sleep(2000);
            return result;
        }

        public bool DoDiskWorkAfterMigrate(string vaName, Computer.AdapterType scsiLogic)
        {
            // Migration uses the same cleanup as capture: deleting target 1 and unplugging disk
            // DisksCount + 1.
            return DoDiskWorkAfterCapture(vaName, scsiLogic);
        }

        public bool AttachVBD(string vaName, string dataStoreName, string diskPath)
        {
            return true; 
        }
        public void AttachVBDbyUuid(string vmUuid, string vbdUuid)
        { }
        /// <summary>
        /// Detaches a disk according to its' disk number.
        /// </summary>
        public bool DetachVBD(string vaName, int diskNumber)
        {
            // Detaches by the disk number as given, with no SCSI delete on the appliance first,
            // and returns the controller's result.
            this.Connect();
      bool result =     esxController.UnplugVirtualDisk(vaName, diskNumber);
            this.Disconnect();
      return result;
        }
   }
}
