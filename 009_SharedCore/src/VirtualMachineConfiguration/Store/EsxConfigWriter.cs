/*
 * Turns a VirtualMachineConfiguration into a VimApi VirtualMachineConfigSpec and passes it to
 * ESXRemoteController.createVM, returning that call's result. Store fills the VM-level settings,
 * WriteGuestOs and WriteMemory set fields on the shared configSpec, and the two WriteAdapter
 * overloads append device-add specs to the shared deviceConfigSpec list, SCSI adapters first, then
 * Ethernet. The list then becomes configSpec.deviceChange. The fields are never cleared, so a
 * second Store on one instance carries earlier devices and controller numbers along.
 */
using System.Reflection;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.VirtualMachineConfiguration.Adapters;
using Dravelin.SharedCore.VirtualMachineConfiguration.Devices;
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;
using RemoteControllUtils;
using System.Collections.Generic;
using System;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Store
{
    /// <summary>
    /// Store VM in *.vmdk. VM is stored datastore, as normal vm incuded snapshots
    /// In version 2.5 config will be flushed on esx server
    /// </summary>
    public class EsxConfigWriter : VirtualStoreWriter
    {
        VimApi.VirtualMachineConfigSpec configSpec = new VimApi.VirtualMachineConfigSpec();
        /// <summary>
        /// Device-add specs in write order: for each SCSI adapter its disks then its controller,
        /// then the NICs.
        /// </summary>
        List<VimApi.VirtualDeviceConfigSpec> deviceConfigSpec = new List<VimApi.VirtualDeviceConfigSpec>();
        /// <summary>
        /// SCSI controllers written so far; gives each new controller its bus number and, plus one,
        /// its device key.
        /// </summary>
        int scsiAdapterCount = 0;

        public EsxConfigWriter(string configPath)
            : base(configPath, VmKind.Esx)
        { }

        public override KeyValuePair<string, string> Store(VirtualMachineConfiguration config, bool overwrite, ESXRemoteController esx)
        {
            try
            {
                // The datastore name is the path segment after /vmfs/volumes/:
                // /vmfs/volumes/ds1/vm/vm.vmdk gives ds1/vm/vm.vmdk, then ds1, then [ds1]. At
                // least one virtual disk must exist, and the path needs a slash after the
                // datastore name, or Remove gets -1 and throws.
                string vmDataStore = config.VirtualDisks[0].AbsoluteFilePath.Replace("/vmfs/volumes/", "");
                vmDataStore = vmDataStore.Remove(vmDataStore.IndexOf('/'));
                vmDataStore = "[" + vmDataStore + "]";

                VimApi.VirtualMachineFileInfo files = new VimApi.VirtualMachineFileInfo();
                files.vmPathName = vmDataStore + " " + config.DisplayName + "/";
                configSpec.files = files;


                configSpec.annotation = String.Format(Translator.GetString(GetType(), "VmAnnotation"), Assembly.GetExecutingAssembly().GetName().Name, Assembly.GetExecutingAssembly().GetName().Version.ToString());
                configSpec.name = config.DisplayName;
                configSpec.numCPUs = config.CpuCount;
                // The VimApi proxy sends numCPUs only when its Specified flag is true; WriteMemory
                // follows the same rule.
                configSpec.numCPUsSpecified = true;

                WriteGuestOs(config.GuestOsType);
                WriteMemory(config.MemorySize);

                List<VirtualAdapter> adapters = config.GetAdapters(AdapterType.Scsi);
                foreach (VirtualAdapter adapter in adapters)
                {
                    // The as cast picks the ScsiAdapter overload at compile time; an adapter of
                    // another class would arrive there as null.
                    WriteAdapter(adapter as Dravelin.SharedCore.VirtualMachineConfiguration.Adapters.ScsiAdapter);
                }

                adapters = config.GetAdapters(AdapterType.Ethernet);
                foreach (VirtualAdapter adapter in adapters)
                {
                    WriteAdapter(adapter as Dravelin.SharedCore.VirtualMachineConfiguration.Adapters.EthernetAdapter);
                }


                //added device to configSpec
                VimApi.VirtualDeviceConfigSpec[] deviceConfigSpecList = new VimApi.VirtualDeviceConfigSpec[deviceConfigSpec.Count];
                for (int i = 0; i < deviceConfigSpec.Count; i++)
                {
                    deviceConfigSpecList[i] = deviceConfigSpec[i];
                }
                configSpec.deviceChange = deviceConfigSpecList;

                //call rc with configspec
                return esx.createVM(configSpec, true);
            }
            catch (Exception ex)
            {

                Log.Error(ex.Message);
                throw ex;
            }
        }

        public override void WriteMemory(int size)
        {
            configSpec.memoryMB = size;
            configSpec.memoryMBSpecified = true;
        }

        public override void WriteGuestOs(string osname)
        {
            configSpec.guestId = osname;
        }

        /// <summary>
        /// Adds one LSI Logic controller and a disk spec for each of its virtual disks. The first
        /// adapter gets key 1 on bus 0, the second key 2 on bus 1.
        /// </summary>
        public override void WriteAdapter(ScsiAdapter adapter)
        {
            //One key and bus number per adapter
            int diskCtlrKey = 1 + scsiAdapterCount;

            //Add controller
            VimApi.VirtualDeviceConfigSpec scsiCntrl = new VimApi.VirtualDeviceConfigSpec();
            scsiCntrl.operation = VimApi.VirtualDeviceConfigSpecOperation.add;
            scsiCntrl.operationSpecified = true;
            VimApi.VirtualSCSIController scsiController = new VimApi.VirtualLsiLogicController();
            // Post-increment: the bus takes the count already used for diskCtlrKey, and the
            // counter moves on for the next adapter.
            scsiController.busNumber = scsiAdapterCount++;
            scsiCntrl.device = scsiController;
            scsiController.key = diskCtlrKey;
            scsiController.sharedBus = VimApi.VirtualSCSISharing.noSharing;

            List<VirtualDevice> devs = adapter.GetDevices(Dravelin.SharedCore.VirtualMachineConfiguration.Enums.DeviceType.VirtualDisk);
            Dravelin.SharedCore.VirtualMachineConfiguration.Devices.VirtualDisk disk;
            string vmDataStore;
            string relativePath;
            VimApi.VirtualDeviceConfigSpec vDiskSpec;

            foreach (VirtualDevice dev in devs)
            {
                disk = dev as Dravelin.SharedCore.VirtualMachineConfiguration.Devices.VirtualDisk;
                vmDataStore = disk.AbsoluteFilePath.Replace("/vmfs/volumes/", "");
                vmDataStore = vmDataStore.Substring(0, vmDataStore.IndexOf('/'));
                vmDataStore = "[" + vmDataStore + "]";
                relativePath = disk.AbsoluteFilePath.Replace("/vmfs/volumes/", "");
                // Dropping everything up to the first slash leaves the path inside the datastore,
                // so /vmfs/volumes/ds1/vm/d.vmdk becomes "[ds1] vm/d.vmdk".
                relativePath = relativePath.Remove(0, relativePath.IndexOf('/') + 1);

                // The disk's LinkedKey becomes its unit number, and the disk refers to its
                // controller by diskCtlrKey, which is why the controller spec can follow the disks
                // in the list.
                vDiskSpec = LinkVirtualDisk(vmDataStore + " " + relativePath, diskCtlrKey, disk.LinkedKey);
                deviceConfigSpec.Add(vDiskSpec);
            }

            //add adapter when add disk
            deviceConfigSpec.Add(scsiCntrl);

        }

        public override void WriteAdapter(EthernetAdapter adapter)
        {
            // Each Ethernet adapter becomes a PCNet32 card on the network named by NetworkName,
            // with a generated MAC address and connection state from the adapter that the guest
            // cannot change.
            VimApi.VirtualDeviceConfigSpec nicSpec = new VimApi.VirtualDeviceConfigSpec();
            nicSpec.operation = VimApi.VirtualDeviceConfigSpecOperation.add;
            nicSpec.operationSpecified = true;
            VimApi.VirtualEthernetCardNetworkBackingInfo nicBacking = new VimApi.VirtualEthernetCardNetworkBackingInfo();
            nicBacking.deviceName = adapter.NetworkName;

            VimApi.VirtualDeviceConnectInfo connectInfo = new VimApi.VirtualDeviceConnectInfo();
            connectInfo.allowGuestControl = false;
            connectInfo.connected = adapter.Connected;
            connectInfo.startConnected = adapter.StartConnected;

            VimApi.VirtualEthernetCard nic = new VimApi.VirtualPCNet32();
            nic.addressType = "generated";
            nic.backing = nicBacking;
            nic.connectable = connectInfo;

            nicSpec.device = nic;

            deviceConfigSpec.Add(nicSpec);
        }

        private static VimApi.VirtualDeviceConfigSpec LinkVirtualDisk(string filaPath, int diskCtlrKey, int unitNumber)
        {
            VimApi.VirtualDeviceConfigSpec diskSpec = new VimApi.VirtualDeviceConfigSpec();
            diskSpec.operation = VimApi.VirtualDeviceConfigSpecOperation.add;
            diskSpec.operationSpecified = true;

            // The disk is described only by its file path, persistent mode, controller key and
            // unit number; no capacity is set here.
            VimApi.VirtualDiskFlatVer2BackingInfo diskBacking = new VimApi.VirtualDiskFlatVer2BackingInfo();
            diskBacking.fileName = filaPath;
            diskBacking.diskMode = "persistent";

            VimApi.VirtualDisk disk = new VimApi.VirtualDisk();
            disk.controllerKey = diskCtlrKey;
            disk.controllerKeySpecified = true;
            disk.unitNumber = unitNumber;
            disk.unitNumberSpecified = true;
            disk.backing = diskBacking;

            diskSpec.device = disk;
            return diskSpec;
        }
    }
}
