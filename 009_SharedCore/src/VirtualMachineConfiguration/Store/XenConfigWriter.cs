/*
 * Creates a new hardware-virtualized VM on a Xen host through the XenAPI from a
 * VirtualMachineConfiguration, then wires up its storage and network devices. The server-aware
 * Store overload logs into the host named in a XenServerInfo, builds a VM record (boot policy,
 * platform flags, memory, CPUs, lifecycle actions) and creates it. It then creates one read-write
 * disk VBD per configured virtual disk, one empty read-only CD VBD per CD-ROM device on the IDE
 * adapters, and one VIF per Ethernet adapter, all pointing at the new VM reference. Disk and VIF
 * failures abort the whole call, while CD failures are only logged.
 */
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;
using System.Collections.Generic;
using Dravelin.SharedCore.Common;
using System;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.VirtualMachineConfiguration.Adapters;
using Dravelin.SharedCore.Xen;
using System.Xml.XPath;
using XenAPI;

namespace Dravelin.SharedCore.VirtualMachineConfiguration.Store
{
    /// <summary>
    /// Writer selected for VmKind.Xen; it needs live server details, so only the overload taking a
    /// ServerInfo has any effect.
    /// </summary>
    public class XenConfigWriter : VirtualStoreWriter
    {
        /// <summary>
        /// The base class receives the config path together with the Xen kind tag.
        /// </summary>
        public XenConfigWriter(string configPath) : base(configPath, VmKind.Xen) { }

        /// <summary>
        /// Empty body: calling this overload creates nothing, because without server details there
        /// is no host to talk to.
        /// </summary>
        public override void Store(VirtualMachineConfiguration config, bool overwrite)
        {

        }
        //overrides the store function based on Xen VA
        public override  void Store(VirtualMachineConfiguration config, bool overwrite, Dravelin.SharedCore.Esx.ServerInfo si)
        {
            // Server info of any other type yields null here, and the method then returns without
            // creating anything or raising an error.
            XenServerInfo xenInfo = si as XenServerInfo;
            if (xenInfo == null)
            {

                return;
            }


            try
            {
                // Creating VM            
                Session connection = new Session(xenInfo.Address, xenInfo.VmwareSDKPort);
                // Authentication is always as root, using the password held in EsxRootPassword
                // against the port held in VmwareSDKPort.
                connection.login_with_password("root", xenInfo.EsxRootPassword);


                VM vm = new VM();
                vm.name_label = config.DisplayName;
                vm.user_version = 1L;
                vm.is_a_template = false;

                // HVM 
                vm.HVM_boot_policy = "BIOS order";

                // In the "BIOS order" policy each letter is a boot device, c for the hard disk and
                // d for the CD-ROM, so "cd" tries the first disk before the CD.
                Dictionary<String, String> hvmBootParams = new Dictionary<String, String>();
                hvmBootParams.Add("order", "cd");

                vm.HVM_boot_params = hvmBootParams;


                Dictionary<String, String> platformParams = new Dictionary<String, String>();
                platformParams.Add("nx", "false");
                platformParams.Add("acpi", "true");
                platformParams.Add("apic", "true");
                platformParams.Add("pae", "true");


                vm.platform = platformParams;


                vm.memory_static_min = 0L;
                // MemorySize is scaled by 1024 twice into bytes, for example 2048 becomes
                // 2147483648; the long literals keep the product from overflowing int. Both static
                // and dynamic maximums take this value, with both minimums at 0.
                vm.memory_static_max = config.MemorySize * 1024L * 1024L;

                vm.memory_dynamic_min = 0L;
                vm.memory_dynamic_max = config.MemorySize * 1024L * 1024L;
                // The same CPU count is used as the ceiling and as the number started at boot.
                vm.VCPUs_max = config.CpuCount;
                vm.VCPUs_at_startup = config.CpuCount;


                // VCPUs AUX
                vm.VCPUs_params = new Dictionary<string, string>();

                // Actions when VM starts/stops
                vm.actions_after_shutdown = on_normal_exit.destroy;
                // A reboot or crash restarts the domain, while a normal shutdown destroys the
                // running instance.
                vm.actions_after_reboot = on_normal_exit.restart;
                vm.actions_after_crash = on_crash_behaviour.restart;

                // PV boot params
                vm.PV_bootloader = "";
                vm.PV_bootloader_args = "";

                // HVM boot params
                vm.PV_kernel = "/usr/lib/xen/boot/hvmloader";
                vm.PV_ramdisk = "";
                vm.PV_args = "";

                Log.Info("Xen VM parameters is set");

                // VM Access Policy
                vm.PCI_bus = "";

                // From here the VM exists on the host, so a later exception leaves a partly
                // equipped VM behind; vmRef is what every VBD and VIF below attaches to.
                XenRef<VM> vmRef = VM.create(connection, vm);
                Log.InfoFormat("VM Object {0} created...",vmRef.ServerOpaqueRef);
                string xenVmUuid = VM.get_uuid(connection, vmRef.ServerOpaqueRef);


                //Now we should attach all the disks to the VM.
                string diskLetters = "abcdefghijklmnopqrstuvwxyz";
                Log.Info("Preparing VBDs for attaching to a VM");
                // Disk i gets device name "hd" plus the i-th letter, so disks 0, 1, 2 become hda,
                // hdb, hdc. The letter string caps this scheme at 26 disks.
                for (int diskIndex = 0; diskIndex < config.VirtualDisks.Count; diskIndex++)
                {

                    string device = "hd" + diskLetters[diskIndex];
                    // BlockDevice is passed to VDI.get_by_uuid, so it must hold the UUID of a VDI
                    // that already exists on the host.
                    string diskUuid = config.VirtualDisks[diskIndex].BlockDevice;

                    try
                    {
                        VBD vbd = new VBD();
                        // Every disk is marked bootable and read-write, with device and userdevice
                        // set to the same hd name.
                        vbd.bootable = true;
                        vbd.device = device;
                        vbd.VM = vmRef;
                        vbd.VDI = VDI.get_by_uuid(connection, diskUuid);
                        vbd.type = vbd_type.Disk;
                        vbd.mode = vbd_mode.RW;
                        vbd.userdevice = device;




                        VBD.create(connection, vbd);




                    }
                    catch (Exception err)
                    {
                        Log.ErrorFormat("Error while connecting VBD {0}", err.Message);
                        Log.Error(err);
                        // Rethrowing sends the error to the outer catch, so one failing disk stops
                        // all remaining disk, CD and network setup.
                        throw;
                    }
                }
                Log.InfoFormat("VBD created using API");

                //Process floppy disks
                List<VirtualAdapter> vAdapters = config.GetAdapters(Enums.AdapterType.Floppy);
                if (vAdapters.Count > 0)
                {
                    // Floppy adapters are only reported in the log; no device is created for them.
                    Log.Info("Xen doesn't support floppy.");
                }

                //Process CDROM devices

                int nextIdx = Math.Max(config.VirtualDisks.Count, 3);
                // nextIdx, computed just above, is the first free userdevice slot for CD drives:
                // the disk count, but never below 3. With 2 disks the first CD gets "3"; with 5
                // disks it gets "5".
                vAdapters = config.GetAdapters(Enums.AdapterType.Ide);
                foreach (VirtualAdapter vAdapter in vAdapters)
                {
                    List<VirtualDevice> vDevices = vAdapter.GetDevices(Enums.DeviceType.CdRom);
                    foreach (VirtualDevice vDevice in vDevices)
                    {
                        try
                        {

                            VBD vbd = new VBD();
                            vbd.bootable = false;
                            vbd.VM = vmRef;

                            // An empty CD VBD has no VDI behind it, which is why no VDI is
                            // assigned here.
                            vbd.empty = true;
                            vbd.type = vbd_type.CD;
                            vbd.mode = vbd_mode.RO;


                            vbd.userdevice = nextIdx.ToString();


                            VBD.create(connection, vbd);
                        }
                        catch (Exception err)
                        {
                            // CD failures are logged and swallowed, and nextIdx still advances
                            // below, so the slot of a failed drive stays unused.
                            Log.ErrorFormat("Error while creating CD{1} {0}", err.Message, nextIdx);
                            Log.Error(err);
                        }
                        nextIdx++;
                    }
                }


                //Process Network cards
                vAdapters = config.GetAdapters(Enums.AdapterType.Ethernet);

                if (vAdapters.Count > 0)
                {
                    for (int adapterIndex = 0; adapterIndex < vAdapters.Count; adapterIndex++)
                    {
                        VIF vif = new VIF();
                        List<XenRef<Network>> refNetwork = null;

                        // A named adapter is matched by network name label; an adapter with no
                        // name is offered every network on the host. In both cases the first entry
                        // returned is used.
                        if (((EthernetAdapter)vAdapters[adapterIndex]).NetworkName != null)
                        {
                            refNetwork = Network.get_by_name_label(connection, ((EthernetAdapter)vAdapters[adapterIndex]).NetworkName);
                        }
                        else
                        {
                            refNetwork = Network.get_all(connection);
                        }

                        // When no network matches, vif.network stays unset and VIF.create is still
                        // attempted.
                        if (refNetwork.Count > 0)
                        {
                            vif.network = refNetwork[0];
                        }


                        vif.MAC = "";
                        vif.MTU = 1500;
                        vif.VM = vmRef;
                        // VIF device numbers follow adapter order, starting at "0".
                        vif.device = adapterIndex.ToString();



                        try
                        {
                            VIF.create(connection, vif);
                        }
                        catch (Exception err)
                        {
                            Log.ErrorFormat("Error while creating VIF {0}", err.Message);
                            Log.Error(err);
                            throw;
                        }

                    }
                }

                // Logout is reached only on success; any exception skips it on the way to the
                // outer catch.
                connection.logout();
            }
            catch (Exception err)
            {
                // Logs the full exception at fatal level and rethrows it to the caller unchanged.
                Log.FatalFormat("Error while creating a VM on a XEN server : {0}", err.ToString());
                throw;
            }
        }
    }
}
