/*
 * Builds the VirtualMachineConfigSpec used to create a target VM for a migration task: memory, CPU
 * count, name, notes, the VMX path on the datastore, the guest OS id and a list of device
 * additions. Devices are staged in a fixed-size array, with the SCSI controller, NICs, CD-ROM and
 * floppy filled from the front and the disks placed from a computed slot onward, and null slots
 * dropped at the end. The guest OS mapping decides whether NICs use the E1000 or PCNet32 model.
 * Host network names come from the ESXRemoteController, which is only read for its config target.
 */
using System;
using System.Collections.Generic;
using VimApi;
using RemoteControllUtils;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;

namespace Dravelin.SharedCore.Esx
{
    public class VMConfigSpecManager
    {
        /// <summary>
        /// makeDisks controls both the SCSI controller and the disk devices, and both also need
        /// task.EsxServer to be set; without them the spec holds only NICs, CD and floppy.
        /// </summary>
        public static VirtualMachineConfigSpec createVmConfigSpec(MigrationTask task, ESXRemoteController esx, bool makeDisks)
        {
            VirtualMachineConfigSpec vmConfig = new VirtualMachineConfigSpec();
            // Unit 7 on the SCSI bus is kept free for the controller, so disk index 7 becomes unit
            // 8 while index 6 stays 6.
            int SCSICtrlUnitNumber = 7;
            bool useESXi64 = false;

            // Rounds RAM to the nearest multiple of 4 MB, with halves rounding up: 1021 gives
            // 1020, while 1022 and 1023 both give 1024.
            vmConfig.memoryMB = (((task.VmOptions.RamCount + 2) >> 2) << 2);
            vmConfig.memoryMBSpecified = true;
            if (string.IsNullOrEmpty(task.VmOptions.Notes))
            {
                vmConfig.annotation = "";
            }
            else
            {
                vmConfig.annotation = task.VmOptions.Notes;
            }
            vmConfig.name = task.TargetVMName;
            vmConfig.numCPUs = task.VmOptions.CpuCount;
            vmConfig.numCPUsSpecified = true;


            // TargetFolder must hold a '/' after the prefix: /vmfs/volumes/ds1/vm1 gives vmFolder
            // vm1 and dataStore [ds1], so the path becomes [ds1] vm1. With no '/', the Remove
            // below throws ArgumentOutOfRangeException.
            string dataStore = task.TargetFolder.Replace("/vmfs/volumes/", "");
            string vmFolder = dataStore.Remove(0, dataStore.IndexOf('/') + 1);
            dataStore = dataStore.Remove(dataStore.IndexOf('/'));
            dataStore = "[" + dataStore + "]";

            VirtualMachineFileInfo vmfi = new VirtualMachineFileInfo();
            vmfi.vmPathName = dataStore + " " + vmFolder;
            vmConfig.files = vmfi;
            // Default guest id, kept when the task has no OS disks or when ConvertOsInfo meets a
            // version it does not map.
            vmConfig.guestId = "winXPProGuest";

            if (task.HasDisksForOsMigration)
            {
                bool is64 = ConvertOsInfo(vmConfig, task);
                if (is64)
                {
                    useESXi64 = true;
                }
            }

            int deviceCount = 0;
            // Every disk refers to the controller through this key, which is also set as the
            // controller's own device key.
            int scsiCtrlKey = 1;

            VirtualDeviceConfigSpec ctlr = null;

            if (task.EsxServer != null)
            {
                if (makeDisks)
                {
                    scsiCtrlKey = 1;

                    ctlr = new VirtualDeviceConfigSpec();
                    ctlr.operation = VirtualDeviceConfigSpecOperation.add;
                    ctlr.operationSpecified = true;

                    VirtualSCSIController scsiCtrl;
                    // BusLogic is used only when AdapterType is Bus, LSI Logic otherwise; either
                    // way the controller is on bus 0 with no sharing.
                    if (task.X2VMigrationOptions.AdapterType == AdapterType.Bus)
                    {
                        scsiCtrl = new VirtualBusLogicController();
                    }
                    else
                    {
                        scsiCtrl = new VirtualLsiLogicController();
                    }
                    scsiCtrl.busNumber = 0;
                    ctlr.device = scsiCtrl;
                    ctlr.device.key = scsiCtrlKey;
                    scsiCtrl.sharedBus = VirtualSCSISharing.noSharing;
                    // Starts the count with one slot per disk; the remaining slots are added
                    // below.
                    deviceCount = task.DisksForMigration.Count;
                }
            }
            /* VirtualDisk */

            if (task.VmOptions.Nics != null)
            {
                deviceCount += task.VmOptions.Nics.Count;
            }

            if (task.EsxServer != null && makeDisks != false)
            {
                // Three extra slots for the controller, CD and floppy. Example: 2 disks and 1 NIC
                // give 2 + 1 + 3 = 6 slots.
                deviceCount += 3;
            }
            else
            {
                deviceCount += 2;     // floppy + cd
            }


            // Disks take the last slots: in the example above firstDiskSlot is 6 - 2 = 4, leaving
            // slots 0 to 3 for the controller, NIC, CD and floppy, and the front devices never
            // need more than that.
            int firstDiskSlot = deviceCount - task.DisksForMigration.Count;
            VirtualDeviceConfigSpec[] deviceCPointers = new VirtualDeviceConfigSpec[deviceCount];
            if (task.EsxServer != null)
            {
                if (makeDisks && task.DisksForMigration.Count > 0)
                {
                    if (task.SeparateImageFiles)
                    {
                        // Counts placed disks so each lands in the next free disk slot, ordered by
                        // ascending physical drive index rather than list order; a disk whose
                        // index is outside 0 to Count-1 is never linked.
                        int linkedDisks = 0;
                        for (int i = 0; i < task.DisksForMigration.Count; i++)
                        {
                            for (int j = 0; j < task.DisksForMigration.Count; j++)
                            {
                                //Does j correspond to the Physical Drive Index?
                                if (task.DisksForMigration[j].VirtualPhysicalDriveIndex == i)
                                {
                                    // Each image path carries its own datastore, so each disk can
                                    // sit on a different one: ds2/vm1/d.vmdk becomes [ds2]
                                    // vm1/d.vmdk.
                                    string diskFileName = task.GetTargetImageFileName(j, false).Replace("/vmfs/volumes/", "");

                                    string diskDataStore = diskFileName;
                                    diskDataStore = "[" + diskDataStore.Remove(diskDataStore.IndexOf('/')) + "]";
                                    diskFileName = diskFileName.Remove(0, diskFileName.IndexOf('/') + 1);


                                    VirtualDeviceConfigSpec vmDev;
                                    // RDM is chosen per disk here, but by task.UseRdm in the
                                    // single-image branch.
                                    if (!task.DisksForMigration[j].UseRdm)
                                    {
                                        vmDev = LinkVirtualDisk(diskDataStore + " " + diskFileName, scsiCtrlKey,
                                            i >= SCSICtrlUnitNumber ? i + 1 : i);
                                    }
                                    else
                                    {
                                        vmDev = LinkVirtualDiskRDM(diskDataStore + " " + diskFileName, scsiCtrlKey,
                                            i >= SCSICtrlUnitNumber ? i + 1 : i);

                                    }
                                    deviceCPointers[linkedDisks + firstDiskSlot] = vmDev;
                                    linkedDisks++;
                                }
                            }
                        }
                    }
                    else
                    {
                        // One image holds all disks: only the part after the first '/' is kept,
                        // the VM's own datastore from TargetFolder is put in front, and the disk
                        // goes on unit 0.
                        string diskFileName = task.GetTargetImageFileName(0, false).Replace("/vmfs/volumes/", "");
                        diskFileName = diskFileName.Remove(0, diskFileName.IndexOf('/') + 1);
                        VirtualDeviceConfigSpec vmDev;
                        if (!task.UseRdm)
                        {
                            vmDev = LinkVirtualDisk(dataStore + " " + diskFileName,
                                scsiCtrlKey, 0);
                        }
                        else
                        {
                            vmDev = LinkVirtualDiskRDM(dataStore + " " + diskFileName,
                                scsiCtrlKey, 0);

                        }
                        deviceCPointers[firstDiskSlot] = vmDev;
                    }
                }
            }
            // Built even when no NIC is requested; its entries line up by index with
            // task.VmOptions.Nics.
            List <VirtualDeviceConfigSpec> networkList = GetNics(task, esx, useESXi64);
            VirtualDeviceConfigSpec cdSpecs = GetCd();
            VirtualDeviceConfigSpec floppySpecs = GetFloppy();




            int resPointer = 0;

            if (task.EsxServer != null)
            {
                if (makeDisks)
                {
                    // The front slots fill in the order controller, NICs, CD, floppy, each only if
                    // wanted, so resPointer never reaches firstDiskSlot.
                    deviceCPointers[resPointer++] = ctlr;
                }
            }

            if (task.VmOptions.Nics != null && task.VmOptions.Nics.Count > 0)
            {
                for (int k = 0; k < networkList.Count; k++)
                {
                    // Only NICs flagged CreateNet are added; networkList[k] matches Nics[k]
                    // because GetNics adds one entry per NIC.
                    if (task.VmOptions.Nics[k].CreateNet)
                    {
                        deviceCPointers[resPointer++] = networkList[k];
                    }
                }
            }

            if (task.VmOptions.CreateCD)
            {
                deviceCPointers[resPointer++] = cdSpecs;
            }

            if (task.VmOptions.CreateFloppy)
            {
                deviceCPointers[resPointer++] = floppySpecs;
            }


            // Drops unfilled slots, such as those of NICs not created or a CD or floppy not
            // requested, keeping order: front devices first, then disks.
            List<VirtualDeviceConfigSpec> usedPointers = new List<VirtualDeviceConfigSpec>();
            foreach (VirtualDeviceConfigSpec spec in deviceCPointers)
            {
                if (spec != null)
                {
                    usedPointers.Add(spec);
                }
            }
            vmConfig.deviceChange = usedPointers.ToArray();

            return vmConfig;
        }




        /// <summary>
        /// Reads only the first OS disk. Returns true for any x64 system and for Vista and 2008
        /// even when 32-bit: Windows XP x86 keeps winXPProGuest and returns false, while 2008 x86
        /// sets win2K8Guest and returns true. Versions not listed leave the guest id unchanged.
        /// </summary>
        private static bool ConvertOsInfo(VirtualMachineConfigSpec vm, MigrationTask task)
        {
            bool is64 = false;
            OsVersion osVersion = task.DisksForOsMigration[0].OsInfo.Version;
            switch (osVersion)
            {
                case (OsVersion.Win2K):
                    vm.guestId = "win2000ServGuest";
                    break;
                case (OsVersion.WinXP):
                    vm.guestId = task.DisksForOsMigration[0].OsInfo.OsArchitecture == OsArchitecture.x64 ? "winXPPro64Guest" : "winXPProGuest";
                    break;
                case (OsVersion.WinVista):
                    vm.guestId = task.DisksForOsMigration[0].OsInfo.OsArchitecture == OsArchitecture.x64 ? "winVista64Guest" : "winVistaGuest";
                    is64 = true;
                    break;
                case (OsVersion.Win2K3):
                    vm.guestId = task.DisksForOsMigration[0].OsInfo.OsArchitecture == OsArchitecture.x64 ? "winNetEnterprise64Guest" : "winNetEnterpriseGuest";
                    break;
                case (OsVersion.Win2K8):
                    vm.guestId = task.DisksForOsMigration[0].OsInfo.OsArchitecture == OsArchitecture.x64 ? "win2K864Guest" : "win2K8Guest";
                    is64 = true;
                    break;

            }

            if (task.DisksForOsMigration[0].OsInfo.OsArchitecture == OsArchitecture.x64)
            {
                is64 = true; //Better safe than sorry.
            }

            return is64;
        }
        /// <summary>
        /// Floppy backed by the device name Floppy, disconnected both at power-on and now, with the
        /// guest allowed to connect it.
        /// </summary>
        private static VirtualDeviceConfigSpec GetFloppy()
        {
            VirtualDeviceConfigSpec floppySpecs = new VirtualDeviceConfigSpec();
            floppySpecs.operation = VirtualDeviceConfigSpecOperation.add;
            floppySpecs.operationSpecified = true;

            VirtualFloppy floppy = new VirtualFloppy();
            VirtualFloppyDeviceBackingInfo backFloppy = new VirtualFloppyDeviceBackingInfo();
            backFloppy.deviceName = "Floppy";
            floppy.backing = backFloppy;

            VirtualDeviceConnectInfo floppyConnect = new VirtualDeviceConnectInfo();
            floppyConnect.startConnected = false;
            floppyConnect.allowGuestControl = true;
            floppyConnect.connected = false;

            floppy.connectable = floppyConnect;

            floppySpecs.device = floppy;
            return floppySpecs;
        }
        /// <summary>
        /// The CD-ROM goes on controller key 200 at unit 0, not on the SCSI controller built in
        /// createVmConfigSpec, and uses a remote passthrough backing that starts disconnected.
        /// </summary>
        private static VirtualDeviceConfigSpec GetCd()
        {
            VirtualDeviceConfigSpec cdSpecs = new VirtualDeviceConfigSpec();
            cdSpecs.operation = VirtualDeviceConfigSpecOperation.add;
            cdSpecs.operationSpecified = true;

            VirtualCdrom cd = new VirtualCdrom();
            cd.controllerKey = 200;
            cd.controllerKeySpecified = true;
            cd.unitNumber = 0;
            cd.unitNumberSpecified = true;

            VirtualCdromRemotePassthroughBackingInfo backCd = new VirtualCdromRemotePassthroughBackingInfo();
            backCd.deviceName = "";
            backCd.exclusive = false;
            cd.backing = backCd;

            VirtualDeviceConnectInfo cdConnect = new VirtualDeviceConnectInfo();
            cdConnect.startConnected = false;
            cdConnect.allowGuestControl = true;
            cdConnect.connected = false;

            cd.connectable = cdConnect;

            cdSpecs.device = cd;

            return cdSpecs;
        }
        private static List<VirtualDeviceConfigSpec> GetNics(MigrationTask task, ESXRemoteController esx, bool vistaOr64bit)
        {
            string physDevName = null;
            // Only the first accessible host network is kept, as a fallback name for NICs that
            // give none; it stays null when the host lists no networks or none is accessible.
            ConfigTarget cfgTgt = esx.getConfigTargetForHost();

            if (cfgTgt.network != null)
            {

                for (int k = 0; k < cfgTgt.network.GetLength(0); k++)
                {
                    VirtualMachineNetworkInfo mnInfo = cfgTgt.network[k];
                    NetworkSummary aNet = mnInfo.network;
                    if (aNet.accessible)
                    {
                        physDevName = aNet.name;
                        break;

                    }
                }
            }
            #region SetupNicSpec
            List<VirtualDeviceConfigSpec> networkList = new List<VirtualDeviceConfigSpec>();
            if (task.VmOptions.Nics != null)
            {
                for (int i = 0; i < task.VmOptions.Nics.Count; i++)
                {

                    VirtualDeviceConfigSpec nicSpec = new VirtualDeviceConfigSpec();

                    // A NIC gets an add operation and a device when it asks for creation and names
                    // a network, or whenever a host fallback network exists; otherwise an empty
                    // spec is still added to keep the index alignment.
                    if ((task.VmOptions.Nics[i].CreateNet && task.VmOptions.Nics[i].NetworkName != null) ||
                        (physDevName != null))
                    {
                        nicSpec.operation = VirtualDeviceConfigSpecOperation.add;
                        nicSpec.operationSpecified = true;

                        VirtualEthernetCardNetworkBackingInfo networkBackingInfo = new VirtualEthernetCardNetworkBackingInfo();
                        Common.Log.InfoFormat("Nic {0} NicNetworkName {1} NetworkName {2}", i, task.VmOptions.Nics[i].NetworkName, physDevName);
                        // The NIC's own network name wins; a null or empty name falls back to the
                        // host network.
                        networkBackingInfo.deviceName = string.IsNullOrEmpty(task.VmOptions.Nics[i].NetworkName) ? physDevName : task.VmOptions.Nics[i].NetworkName;

                        VirtualDeviceConnectInfo connectInfo = new VirtualDeviceConnectInfo();
                        // The guest cannot toggle the link; both the current state and the state
                        // at power-on follow ConnectNet.
                        connectInfo.allowGuestControl = false;
                        connectInfo.connected = task.VmOptions.Nics[i].ConnectNet;
                        connectInfo.startConnected = task.VmOptions.Nics[i].ConnectNet;

                        VirtualEthernetCard nic;
                        if (vistaOr64bit)
                        {
                            nic=new VirtualE1000();
                        }
                        else
                        {
                            nic= new VirtualPCNet32();
                        }
                        // generated lets the host assign the MAC address.
                        nic.addressType = "generated";
                        nic.backing = networkBackingInfo;
                        nic.connectable = connectInfo;

                        nicSpec.device = nic;
                    }
                    networkList.Add(nicSpec);
                }
            }
            #endregion

            return networkList;
        }


        /// <summary>
        /// Wraps a flat disk file given as "[datastore] path" in persistent mode into an add spec,
        /// attached to the given controller key and unit number.
        /// </summary>
        private static VirtualDeviceConfigSpec LinkVirtualDisk(string filePath, int diskCtlrKey, int unitNumber)
        {
            VirtualDiskFlatVer2BackingInfo vmDiskInfo = new VirtualDiskFlatVer2BackingInfo();
            vmDiskInfo.fileName = filePath;
            vmDiskInfo.diskMode = "persistent";

            VirtualDisk vmDisk = new VirtualDisk();
            vmDisk.controllerKey = diskCtlrKey;
            vmDisk.controllerKeySpecified = true;
            vmDisk.unitNumber = unitNumber;
            vmDisk.unitNumberSpecified = true;
            vmDisk.backing = vmDiskInfo;

            VirtualDeviceConfigSpec vmdkSpec = new VirtualDeviceConfigSpec();
            vmdkSpec.operation = VirtualDeviceConfigSpecOperation.add;
            vmdkSpec.operationSpecified = true;
            vmdkSpec.device = vmDisk;

            return vmdkSpec;
        }

        /// <summary>
        /// Same as LinkVirtualDisk but with a raw disk mapping backing, so the path names a mapping
        /// file.
        /// </summary>
        private static VirtualDeviceConfigSpec LinkVirtualDiskRDM(string filePath, int diskCtlrKey, int unitNumber)
        {
            VirtualDiskRawDiskMappingVer1BackingInfo vmDiskInfo = new VirtualDiskRawDiskMappingVer1BackingInfo();
            vmDiskInfo.diskMode = "persistent";
            vmDiskInfo.fileName = filePath;

            VirtualDisk vmDisk = new VirtualDisk();
            vmDisk.controllerKey = diskCtlrKey;
            vmDisk.controllerKeySpecified = true;
            vmDisk.unitNumber = unitNumber;
            vmDisk.unitNumberSpecified = true;
            vmDisk.backing = vmDiskInfo;

            VirtualDeviceConfigSpec vmdkSpec = new VirtualDeviceConfigSpec();
            vmdkSpec.operation = VirtualDeviceConfigSpecOperation.add;
            vmdkSpec.operationSpecified = true;
            vmdkSpec.device = vmDisk;

            return vmdkSpec;
        }

    }
}
