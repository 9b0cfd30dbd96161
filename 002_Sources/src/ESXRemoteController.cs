/*
 * Drives a VMware vSphere host or datacenter through the VimApi SOAP bindings. It connects, finds
 * virtual machines by name or UUID, powers them, attaches, detaches and creates disks, registers
 * and unregisters machines, and reads datastore, network and host facts. connect must run first,
 * because it caches the datacenter, host folder, datastore list, compute resource, resource pool
 * and VM folder references that most later calls rely on. Most operations look a machine up by
 * name with getRefByName, read its "config" property, build a config or device spec, start a
 * server task and block in WaitForTask until the task leaves the queued and running states.
 * Failures are mostly caught and passed to the WriteLog hooks, and they surface as false, null,
 * empty values or rethrown exceptions depending on the method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ClientUtils;
using VimApi;
namespace RemoteControllUtils {
    /// <summary>
    /// Implements RemoteController's operations against a vSphere server; the members marked
    /// override replace base members, and the rest are extra operations callable only through this
    /// type.
    /// </summary>
    public class ESXRemoteController : RemoteController 
    {
        /// <summary>
        /// Pause in milliseconds between attempts to mount the tools installer in InstallVTools;
        /// with TimeToTryMountCD at 30000 this allows at most 30000 / 5000 = 6 attempts.
        /// </summary>
        private static int RefreshMountCDTimeout = 5000;
        /// <summary>
        /// Total budget in milliseconds that InstallVTools spends retrying the tools mount; each
        /// failed attempt subtracts RefreshMountCDTimeout from it.
        /// </summary>
        private static int TimeToTryMountCD = 30000;
        /// <summary>
        /// Budget in milliseconds passed to every WaitForTask call here; WaitForTask polls once a
        /// second and throws once the remaining budget drops below zero, which with 30000 happens
        /// on the 32nd poll, about 31 seconds after the task started.
        /// </summary>
        private static int WaitForTaskTimeOut = 30000;
        /// <summary>
        /// Message of the last exception caught by connect, returned by GetLastError; other methods
        /// log their failures instead of storing them here, so it can still hold an earlier connect
        /// error.
        /// </summary>
        private string lastError = "";
        /// <summary>
        /// Holds the connection, the service proxy and the SvcUtil helpers that every server call
        /// goes through. Static field initializers run before any instance is built, so the static
        /// log field declared below is already assigned when this instance initializer passes it
        /// in.
        /// </summary>
        public readonly ClientInfo clientInfo = new ClientInfo(log);
        /// <summary>
        /// Shared by all instances; in this class it is only handed to the ClientInfo constructor.
        /// </summary>
        private static Log log = new Log();

        /// <summary>
        /// Does no setup; the object has no usable server references until connect succeeds.
        /// </summary>
        public ESXRemoteController()
        {
        }
        /// <summary>
        /// Logging hook with an empty body; every progress and failure message in this class goes
        /// through it, so nothing is recorded unless a subclass overrides it.
        /// </summary>
        public virtual void WriteLog(string msg)
        {          
        }
        /// <summary>
        /// Exception overload of the logging hook, also empty here; used where the whole exception
        /// rather than its message is reported.
        /// </summary>
        public virtual void WriteLog(Exception e)
        {           
        }

        /// <summary>
        /// Datastore references of the cached datacenter, read once by connect; stays null when the
        /// datacenter reports no datastore property. AddDiskDeviceConfigSpec, DeleteVirtualDisk,
        /// getFreeSpace, getDatastoreRef and getDatastoreList all index or iterate it.
        /// </summary>
        private  ManagedObjectReference[] dsmor = null;
        /// <summary>
        /// First Datacenter found below the service root; scopes the UUID searches, datastore
        /// lookups and network listing.
        /// </summary>
        private ManagedObjectReference dcmor = null;
        /// <summary>
        /// hostFolder of the cached datacenter; the search root for the first ComputeResource.
        /// </summary>
        private ManagedObjectReference hostfoldermor = null;
        /// <summary>
        /// First ComputeResource under the host folder; source of the resource pool and of the
        /// environment browser used by getConfigTargetForHost and getRDMDatastoreList.
        /// </summary>
        private ManagedObjectReference compresmor = null;
        /// <summary>
        /// Root resource pool of the cached compute resource; every VM created or registered
        /// through this class is placed in it.
        /// </summary>
        private ManagedObjectReference poolmor = null;
        /// <summary>
        /// vmFolder of the cached datacenter; the parent folder passed to CreateVM_Task and
        /// RegisterVM_Task.
        /// </summary>
        private ManagedObjectReference vmfoldermmor = null;
        /// <summary>
        /// Property paths requested for each VirtualMachine by the two VM property filters;
        /// CheckIsVMOn reads only "name" and "runtime.powerState" from the returned set.
        /// </summary>
        private static readonly string[] requestedMachineProperties = new string[] {
       "config.uuid",
       "name",
       "summary.config.vmPathName",
       "guest.hostName",
       "guest.ipAddress",
       "runtime.host",
       "runtime.powerState",
       "layout.disk",
       "snapshot.rootSnapshotList",
        "guest"
   };
        /// <summary>
        /// Empty; it ends nothing, and disconect is the call that closes the server session.
        /// </summary>
        public void stop()
        {
            
        }

        public string GetLastError()
        {
            return lastError;
        }
        /// <summary>
        /// Connects, then fills the cached references in a fixed order because each lookup needs
        /// the one before: the datacenter from the root, its hostFolder, its datastore list, the
        /// first ComputeResource under the host folder, that resource's pool, and the datacenter's
        /// vmFolder. Returns false with lastError set if any step throws; references assigned
        /// before the failing step keep their new values. base.connect sits outside the try, so its
        /// exceptions reach the caller.
        /// </summary>
        public override bool connect(string name, string url, string login, string password)
        {
            base.connect(name, url, login, password);
            WriteLog("Base RemoteController connected");
            try
            {             
                 // The port argument is 0, and the url, login and password are handed over as the
                 // argument array that ClientInfo reads.
                 clientInfo.Init(name, 0, "", new string[] {url, login, password});
                WriteLog("ClientInfo initialization completed");
                // The connection must exist before SvcUtil can log in, so these three calls depend
                // on this order.
                clientInfo.InitConnection();
                WriteLog("ClientInfo InitConnection completed");
                this.clientInfo.SvcUtil.ClientConnect();
                WriteLog("ClientInfo SvcUtil ClientConnect completed");
                // Passing null starts the search at the service root, so with several datacenters
                // only the first one returned is used for the rest of the session.
                dcmor = clientInfo.SvcUtil.GetFirstDecendentMoRef(null, "Datacenter");
                WriteLog("ClientInfo Get Datacenter MOB completed");
                hostfoldermor = clientInfo.SvcUtil.GetMoRefProp(dcmor, "hostFolder");
                WriteLog("ClientInfo get hostFolder completed");
                // The datacenter's "datastore" property holds an array of datastore references,
                // cast below.
                ObjectContent[] results = clientInfo.SvcUtil.GetObjectProperties(null, dcmor, new string[] { "datastore" });
                WriteLog("ClientInfo Get Datastore Object Properties completed");
                // Guards an empty result so dsmor stays null instead of indexing a property that
                // is not there.
                if (results.Length > 0 && results[0].propSet.Length > 0)
                {
                    dsmor = (ManagedObjectReference[])results[0].propSet[0].val;
                    WriteLog("Get DataStore ManagerObject Reference completed");
                }
                // Only the first ComputeResource is kept, so with several resources the pool and
                // environment browser come from that single one.
                compresmor = clientInfo.SvcUtil.GetFirstDecendentMoRef(hostfoldermor, "ComputeResource");
                WriteLog("ClientInfo GetComputerResourse completed");
                // Every VM created or registered later lands in this pool.
                poolmor = clientInfo.SvcUtil.GetMoRefProp(compresmor, "resourcePool");
                WriteLog("ClientInfo GetResourcePool completed");
                vmfoldermmor= clientInfo.SvcUtil.GetMoRefProp(dcmor, "vmFolder");
                WriteLog("ClientInfo GetVMFolder completed");
            }
            catch (System.Exception e)
            {
                // Only this method records lastError; the message stays until a later connect
                // fails again.
                lastError = e.Message;
                WriteLog("EsxRemoteController connection procedure failed. Reason: " + lastError);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Returns the product version from the summary of the first HostSystem the host filter
        /// reaches, or an empty string when no host is found or the query throws. Starting at the
        /// root folder with skip set means the root itself is not reported, only the hosts met
        /// while walking the traversal specs.
        /// </summary>
        public string GetEsxApiVersion()
        {
            try
            {
                PropertyFilterSpec spec = CreateHostFilter();
                // objectSet[0] is the single ObjectSpec that CreateHostFilter built; setting obj
                // here gives the traversal its starting point.
                spec.objectSet[0].obj = clientInfo.Connection.Root;
                spec.objectSet[0].skip = true;
                ObjectContent[] results = clientInfo.Connection.Service.RetrieveProperties(clientInfo.Connection.PropCol, new PropertyFilterSpec[] { spec });
               
                // Results arrive in server order, so with several hosts the first one carrying a
                // summary decides the answer.
                foreach (ObjectContent machine in results)
                {
                    foreach (DynamicProperty dynamicProperty in machine.propSet)
                    {
                        if (dynamicProperty.name.Equals("summary"))
                        {
                            // The as cast yields null for any other value type, and the is test
                            // then skips it rather than throwing.
                            Object summary = dynamicProperty.val as HostListSummary;
                            if (summary is HostListSummary)
                            {
                                return (summary as HostListSummary).config.product.version;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                WriteLog(e);
            }
            return String.Empty;
        }

        /// <summary>
        /// Attaches an existing disk file to the named VM on the controller chosen by logic ("lsi"
        /// or "bus", see AddDiskDeviceConfigSpec), then waits for the reconfigure task. Returns
        /// false after logging when the lookup, the config read, the server call or WaitForTask
        /// throws, and true otherwise.
        /// </summary>
        public bool PlugVirtualDisk(string vmName, string dataStore, string diskPath, string logic)
        {
            try
            {
                WriteLog("Plugging Virtual disk " + dataStore + "/" + diskPath + " into VM " + vmName);
                //find the VM
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                WriteLog("Getting reference of VM " + vmName);
                // Exact, case-sensitive name match; a name matching no VM yields null, which is
                // passed on to the config read and the server call.
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();
                
                

                VirtualDeviceConfigSpec device;
               
                // The spec carries a single add operation with no file operation, so the server
                // attaches the file that already exists rather than creating one.
                device = AddDiskDeviceConfigSpec(vmRef,dataStore, diskPath, logic);
                VirtualDeviceConfigSpec[] devices = new VirtualDeviceConfigSpec[] { device };
                spec.deviceChange = devices;
                        

                //Call the ESX Server and ask it to plug in the existing disk into the VM (SCSI 0, 1)
                ManagedObjectReference taskmor = null;
                WriteLog("Start reconfiguring VM " + vmName + " with a new Disk " + dataStore + "/" + diskPath);
                taskmor = clientInfo.Connection.Service.ReconfigVM_Task(vmRef, spec);
                // WaitForTask throws on a failed or overlong task, which the catch below turns
                // into false; its bool result is not read.
                WaitForTask(taskmor, WaitForTaskTimeOut);
            }
            catch (System.Exception e)
            {
                WriteLog("Plugging virtual disk failed. Reason: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Detaches every virtual disk from the named VM, one reconfigure task per disk, in
        /// device-array order. The device list is read once before the loop, so disks added
        /// meanwhile are not seen. The remove specs set no file operation, so the disk files stay
        /// on the datastore. The first failing task stops the loop and returns false, leaving the
        /// disks removed before it already detached.
        /// </summary>
        public bool ClearVirtualDisks(string vmName)
        {
        
            try
            {
                WriteLog("Deleting Virtual disks from VM " + vmName + "...");
                //get reference of the VM
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                WriteLog("Getting reference of VM " + vmName);
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();

                //need to get config, because it has info
                //about the controllers and disks connected
                //to them
                ObjectContent[] cont = clientInfo.SvcUtil.GetObjectProperties(null, vmRef, new string[] { "config" });
                // Only "config" was requested, so the first property of the first result is taken
                // as the configuration without checking its name.
                DynamicProperty[] dynaProperty = cont[0].propSet;
                VirtualMachineConfigInfo ccontinfo = (VirtualMachineConfigInfo)(dynaProperty[0].val);

                VirtualDisk disk = null;
                VirtualDiskFlatVer2BackingInfo device21Backing = new VirtualDiskFlatVer2BackingInfo();

                VirtualDevice[] devices = ccontinfo.hardware.device;
                WriteLog("Begin of disks deletion...");
                for (int i = 0; i < devices.Length; i++)
                {
                    // Only VirtualDisk devices are removed; controllers, network cards and other
                    // devices stay.
                    if (devices[i] is VirtualDisk)
                    {
                        VirtualDeviceConfigSpec specItem = new VirtualDeviceConfigSpec();
                        disk = (VirtualDisk)devices[i];
                        specItem.operation = VirtualDeviceConfigSpecOperation.remove;
                        specItem.operationSpecified = true;
                        specItem.device = disk;

                        VirtualDeviceConfigSpec[] spec1 = new VirtualDeviceConfigSpec[] { specItem };
                        // The same VirtualMachineConfigSpec is reused; overwriting deviceChange on
                        // each pass means each task carries only the current disk.
                        spec.deviceChange = spec1;

                        ManagedObjectReference taskmor = null;
                        WriteLog("Start reconfiguring VM " + vmName + " without disk");
                        taskmor = clientInfo.Connection.Service.ReconfigVM_Task(vmRef, spec);
                        // Waiting before the next removal keeps the reconfigure tasks from
                        // overlapping on the same VM.
                        WaitForTask(taskmor, WaitForTaskTimeOut);
                    }
                }
                WriteLog("End of disks deletion...");
            }
            catch (System.Exception e)
            {
                WriteLog("Deletion of virtual disks failed. Reason: " + e.Message);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Detaches the disk whose file name, without folder or datastore prefix, matches fileName
        /// ignoring case, then reconfigures the VM. Returns false when no disk matches or any step
        /// throws. The device key found here goes to RemoveDiskDeviceConfigSpec, which reads the
        /// configuration again and builds the remove spec.
        /// </summary>
        public bool UnplugDiskByName(string vmName, string fileName, bool sendProcSignal)
        {
            try
            {
                WriteLog("UnPlugging Virtual disk " + fileName + " from VM " + vmName);
                //find the VM
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                WriteLog("Getting reference of VM " + vmName);
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();
               
                ObjectContent[] cont = clientInfo.SvcUtil.GetObjectProperties(null, vmRef, new string[] { "config" });
                DynamicProperty[] dynaProperty = cont[0].propSet;
                VirtualMachineConfigInfo ccontinfo = (VirtualMachineConfigInfo)(dynaProperty[0].val);
                VirtualDiskFlatVer2BackingInfo device21Backing = new VirtualDiskFlatVer2BackingInfo();

                VirtualDevice[] devices = ccontinfo.hardware.device;
                // -1 marks "not found"; the loop overwrites it with the matched device's key.
                int key = -1;
                for (int i = 0; i < devices.Length; i++)
                {
                    if (devices[i] is VirtualDisk)
                    {
                        // Only the first matching disk is used, because the loop breaks on a
                        // match.
                        device21Backing = devices[i].backing as VirtualDiskFlatVer2BackingInfo;
                        // Path.GetFileName cuts at the last directory separator, so a backing name
                        // such as "[ds1] vm1/data.vmdk" yields "data.vmdk".
                        string deviceFileName = Path.GetFileName(device21Backing.fileName);
                        if (fileName.Equals(deviceFileName, StringComparison.OrdinalIgnoreCase))
                        {
                            key = devices[i].key;
                            break;
                        }
                    }
                }

                if (key == -1)
                {
                    WriteLog("Disk " + fileName + " not found in VM " + vmName);
                    return false;
                }
           

                // If the disk is gone by the time the configuration is read again, the helper
                // returns null and the reconfigure below runs with no device change.
                VirtualDeviceConfigSpec device = RemoveDiskDeviceConfigSpec(vmRef, key);
                if (device != null)
                {
                    VirtualDeviceConfigSpec[] devices1 = new VirtualDeviceConfigSpec[] { device };
                    spec.deviceChange = devices1;
                }
                ManagedObjectReference taskmor = null;
                WriteLog("Start reconfiguring VM " + vmName + " without disk");
                taskmor = clientInfo.Connection.Service.ReconfigVM_Task(vmRef, spec);
                WaitForTask(taskmor, WaitForTaskTimeOut);
            }
            catch (System.Exception e)
            {
                WriteLog("Unplugging virtual disk failed. Reason: " + e.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Detaches the disk whose device key equals diskNumber; diskNumber is a device key, as
        /// returned by GetDiskNumFromName, not a position or unit number. No file operation is set,
        /// so the file stays on the datastore. Returns false only when an exception is caught; a
        /// key matching no disk still sends a reconfigure with no device change and returns true.
        /// </summary>
        public bool UnplugVirtualDisk(string vmName, int diskNumber)
        {
            try
            {
                WriteLog("UnPlugging Virtual disk number" + diskNumber + " from VM " + vmName);
                //find the VM
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                WriteLog("Getting reference of VM " + vmName);
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();

                // REMOVE DISK
           
                VirtualDeviceConfigSpec device = RemoveDiskDeviceConfigSpec(vmRef, diskNumber);
                if (device != null)
                {
                    VirtualDeviceConfigSpec[] devices = new VirtualDeviceConfigSpec[] { device };
                    spec.deviceChange = devices;
                }
                ManagedObjectReference taskmor = null;
                WriteLog("Start reconfiguring VM " + vmName + " without disk");
                taskmor = clientInfo.Connection.Service.ReconfigVM_Task(vmRef, spec);
                WaitForTask(taskmor, WaitForTaskTimeOut);
            }
            catch (System.Exception e)
            {
                WriteLog("Unplugging virtual disk failed. Reason: " + e.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds an add spec for an existing disk file on one of the VM's SCSI controllers. logic
        /// "lsi" selects the controller labelled "SCSI Controller 1" and "bus" the one labelled
        /// "SCSI Controller 0", labels compared ignoring case. The unit number is the count of
        /// devices already on that controller, so a controller holding units 0 and 1 gives the new
        /// disk unit 2. With no matching controller, the controller key and unit number stay 0.
        /// </summary>
        private VirtualDeviceConfigSpec AddDiskDeviceConfigSpec(ManagedObjectReference vmRef, string dataStoreName, string diskPath, string logic)
        {
            VirtualDeviceConfigSpec spec = new VirtualDeviceConfigSpec();
             ObjectContent[] cont = clientInfo.SvcUtil.GetObjectProperties(null, vmRef, new string[] { "config" });
             DynamicProperty[] dynaProperty = cont[0].propSet;
             VirtualMachineConfigInfo ccontinfo = (VirtualMachineConfigInfo)(dynaProperty[0].val);
            VirtualDisk disk1 = new VirtualDisk();
            VirtualDiskFlatVer2BackingInfo device21Backing = new VirtualDiskFlatVer2BackingInfo();
            int crtlKey = 0;
            int unitNumber = 0;

     
            //Retrieve Virtual device 
            {
                VirtualDevice[] devices = ccontinfo.hardware.device;
                for (int i = 0; i < devices.Length; i++)
                {
                    // If several devices carry the matching label, the last one in the array wins
                    // because the loop never breaks.
                    if (devices[i].deviceInfo.label.Equals("SCSI Controller 1", StringComparison.OrdinalIgnoreCase) && logic == "lsi")
                    {
                        crtlKey = devices[i].key;
                        unitNumber = ((VirtualController)devices[i]).device.Length;
                    }
                    if (devices[i].deviceInfo.label.Equals("SCSI Controller 0", StringComparison.OrdinalIgnoreCase) && logic == "bus")
                    {
                        crtlKey = devices[i].key;
                        unitNumber = ((VirtualController)devices[i]).device.Length;                        
                    }


                }
            }


            // Adds a leading slash when missing, so "vm1/d.vmdk" and "/vm1/d.vmdk" both become
            // "[ds1]/vm1/d.vmdk" for datastore ds1; an empty diskPath leaves just "[ds1]".
            if (diskPath.Length > 0)
            {
                diskPath = (diskPath[0] != '/' ? "/" : "") + diskPath;
            }

            string path = "[" + dataStoreName + "]" + diskPath;
            device21Backing.fileName = path;             
            device21Backing.diskMode = "persistent";
            // The backing's datastore reference is dsmor[0], the first datastore of the cached
            // datacenter; dataStoreName enters only the path string.
            device21Backing.datastore = dsmor[0];
            disk1.controllerKey = crtlKey;
            disk1.controllerKeySpecified = true;
            disk1.unitNumber = unitNumber;
            disk1.unitNumberSpecified = true;
            disk1.backing = device21Backing;
            spec.operation = VirtualDeviceConfigSpecOperation.add;
            // The generated SOAP classes send an optional value-type field only when its Specified
            // flag is true, so without this the add operation would be left out of the request.
            spec.operationSpecified = true;
            spec.device = disk1;
            return spec;

        }
        /// <summary>
        /// Returns a remove spec for the VirtualDisk whose device key equals diskNumber, or null
        /// when no disk has that key. It reads the VM configuration itself, so callers pass only
        /// the reference. No file operation is set, so applying the spec detaches the disk and
        /// leaves its file.
        /// </summary>
        private VirtualDeviceConfigSpec RemoveDiskDeviceConfigSpec(ManagedObjectReference vmRef, int diskNumber)
        {
            VirtualDeviceConfigSpec spec = new VirtualDeviceConfigSpec();
            ObjectContent[] cont = clientInfo.SvcUtil.GetObjectProperties(null, vmRef, new string[] { "config" });
            DynamicProperty[] dynaProperty = cont[0].propSet;
            VirtualMachineConfigInfo ccontinfo = (VirtualMachineConfigInfo)(dynaProperty[0].val);
            VirtualDisk disk = null;
            VirtualDiskFlatVer2BackingInfo diskBacking = new VirtualDiskFlatVer2BackingInfo();
            //Get device list
            VirtualDevice[] devices = ccontinfo.hardware.device;
            for (int i = 0; i < devices.Length; i++)
            {
                // Non-disk devices are ignored even if their key matches; device keys are unique
                // within one VM, so at most one disk matches.
                if (devices[i] is VirtualDisk && devices[i].key == diskNumber)
                {
                    disk = (VirtualDisk)(devices[i]);
                }
            }
            if (disk != null)
            {
                spec.operation = VirtualDeviceConfigSpecOperation.remove;
                spec.operationSpecified = true;
                spec.device = disk;
            }
            else
            {
                return null;
            }
            return spec;
        }
        /// <summary>
        /// Ends the SvcUtil session and returns false with a logged message if that throws; the
        /// cached references are left in place.
        /// </summary>
        public override bool disconect()
        {
            try
            {
                WriteLog("Disconnecting...");
                clientInfo.SvcUtil.ClientDisconnect();
            }
            catch (System.Exception e)
            {
                WriteLog("Disconnect failed. Reason: " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds a reference by exact, case-sensitive name in the list GetDecendentMoRefs returns,
        /// where each entry is an object array holding the reference at index 0 and the name at
        /// index 1. Returns the first match, or null when none matches; an empty list returns null
        /// at once.
        /// </summary>
        protected ManagedObjectReference getRefByName(string name, ArrayList list)
        {
            // Converting to an array only to read its length gives the same number as list.Count.
            int size = list.ToArray().GetLength(0);
            for (int i = 0; i < size; i++)
            {
                Object[] items = (Object[])list[i];
                if (items[1].ToString().Equals(name))
                {
                    return (ManagedObjectReference)items[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every VirtualMachine entry below the service root in the GetDecendentMoRefs
        /// format, or null when the lookup throws, so callers must handle null as well as an empty
        /// list.
        /// </summary>
        public override ArrayList getVMList()
        {
            ArrayList vmList=null;
            try
            {
                WriteLog("Getting list of VM...");
                vmList = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
            }
            catch (System.Exception e)
            {
                WriteLog("...failed. Reason: " + e.Message);
            }
            return vmList;
        }

        /// <summary>
        /// Powers on the named VM and waits for the task; errors, including an unknown name, are
        /// only logged, so the caller cannot tell success from failure here.
        /// </summary>
        public override void PowerOnVM(string vmName)
        {
            try
            {
                WriteLog("Power On " + vmName);
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                WriteLog("Get MOB by name " + vmName);
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                ManagedObjectReference taskmor = null;

                WriteLog("Executing powerOnVm task");
                // A null host lets the server choose where to start the VM.
                taskmor = clientInfo.Connection.Service.PowerOnVM_Task(vmRef, null);
                WaitForTask(taskmor, WaitForTaskTimeOut);
            }
            catch (System.Exception e)
            {
                WriteLog("PowerOn failed. Reason: " + e.Message);
            }
        }
        /// <summary>
        /// Same flow as PowerOnVM with the power-off task; failures are only logged.
        /// </summary>
        public override void PowerOffVM(string vmName)
        {
            try
            {
                WriteLog("Power Off " + vmName);
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                WriteLog("Get MOB by name " + vmName);
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                ManagedObjectReference taskmor = null;

                WriteLog("Executing powerOffVm task");
                taskmor = clientInfo.Connection.Service.PowerOffVM_Task(vmRef);
                WaitForTask(taskmor, WaitForTaskTimeOut);
            }
            catch (System.Exception e)
            {
                WriteLog("PowerOff failed. Reason: " + e.Message);
            }
        }


        /// <summary>
        /// Builds a filter that walks from a starting folder through every nested Folder's
        /// childEntity, and from each Datacenter into its vmFolder, returning
        /// requestedMachineProperties for each VirtualMachine met. The recursion works by name: a
        /// SelectionSpec named "traverseChild" points back at traverseEntities. The caller must set
        /// objectSet[0].obj, as CheckIsVMOn does with the root folder.
        /// </summary>
        private static PropertyFilterSpec CreateVirtualMachineFilter()
        {
            PropertySpec propSpec = new PropertySpec();
            propSpec.type = "VirtualMachine";
            propSpec.all = false;
            propSpec.pathSet = requestedMachineProperties;

            TraversalSpec vmFolderToSubfolders = new TraversalSpec();
            vmFolderToSubfolders.type = "Datacenter";
            vmFolderToSubfolders.path = "vmFolder";
            vmFolderToSubfolders.skip = true;
            // This selection names "traverseChild", so after entering a vmFolder the folder walk
            // starts over inside it.
            vmFolderToSubfolders.selectSet = new SelectionSpec[] { new SelectionSpec() };
            vmFolderToSubfolders.selectSet[0].name = "traverseChild";

            TraversalSpec traverseEntities = new TraversalSpec();
            traverseEntities.type = "Folder";
            traverseEntities.name = "traverseChild";
            traverseEntities.path = "childEntity";
            // skip=true keeps the folders and datacenters passed through out of the result; only
            // VirtualMachine objects match the property spec.
            traverseEntities.skip = true;
            traverseEntities.selectSet = new SelectionSpec[] { new SelectionSpec(), vmFolderToSubfolders };
            traverseEntities.selectSet[0].name = traverseEntities.name;

            ObjectSpec objSpec = new ObjectSpec();
            objSpec.selectSet = new SelectionSpec[] { traverseEntities };

            PropertyFilterSpec propFilterSpec = new PropertyFilterSpec();
            propFilterSpec.propSet = new PropertySpec[] { propSpec };
            propFilterSpec.objectSet = new ObjectSpec[] { objSpec };

            return propFilterSpec;
        }

        /// <summary>
        /// Filter for one VirtualMachine with no traversal: the ObjectSpec has no selectSet, so
        /// only the object the caller places in objectSet[0].obj is read.
        /// </summary>
        private static PropertyFilterSpec CreateVirtualMachinePropertyFilter()
        {
            PropertySpec propSpec = new PropertySpec();
            propSpec.type = "VirtualMachine";
            propSpec.all = false;
            propSpec.pathSet = requestedMachineProperties;

            ObjectSpec objSpec = new ObjectSpec();

            PropertyFilterSpec propFilterSpec = new PropertyFilterSpec();
            propFilterSpec.propSet = new PropertySpec[] { propSpec };
            propFilterSpec.objectSet = new ObjectSpec[] { objSpec };

            return propFilterSpec;
        }

        /// <summary>
        /// Returns the string form of the first property whose name matches ignoring case, or ""
        /// when none does. Enum values such as the power state become their member names, which is
        /// why CheckIsVMOn can compare against VirtualMachinePowerState.poweredOn.ToString().
        /// </summary>
        private string GetDynamicPropertyValue(DynamicProperty[] properties, string propertyName)
        {
            foreach (DynamicProperty property in properties)
            {
                if (property.name.ToString().Equals(propertyName, StringComparison.OrdinalIgnoreCase))
                    return property.val.ToString();
            }

            return "";
        }
        /// <summary>
        /// Returns true only if some VM with exactly this name, compared case-sensitively, reports
        /// the powered-on state; an unknown name, any other state and any exception all give false.
        /// All VMs below the root are read in one round trip instead of looking the name up first.
        /// </summary>
        public bool CheckIsVMOn(string vmName)
        {
            try
            {
                WriteLog("Checking if VM " + vmName + " exists AND powered on.");

                PropertyFilterSpec spec = CreateVirtualMachineFilter();
                spec.objectSet[0].obj = clientInfo.Connection.Root;
                spec.objectSet[0].skip = true;
                ObjectContent[] results = clientInfo.Connection.Service.RetrieveProperties(clientInfo.Connection.PropCol, new PropertyFilterSpec[] { spec });
                // No objects from the server falls through to false.
                if (results != null)
                {
                    foreach (ObjectContent machine in results)
                    {
                        if (GetDynamicPropertyValue(machine.propSet, "runtime.powerState") == VirtualMachinePowerState.poweredOn.ToString()
                            && GetDynamicPropertyValue(machine.propSet, "name").Equals(vmName))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// True when a VM with this exact name exists below the root; any exception while listing
        /// also gives false.
        /// </summary>
        public bool CheckVMName(string vmName)
        {
            try
            {
                WriteLog("Checking if VM " + vmName + " exists");
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                ManagedObjectReference vm_ref = this.getRefByName(vmName, vm_list);
                if (vm_ref == null)
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
            
        }

        /// <summary>
        /// Suspends the named VM and waits for the task; failures are only logged.
        /// </summary>
        public override void SuspendVM(string vmName)
        {
            try
            {
                WriteLog("Suspending " + vmName);
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                WriteLog("Get MOB by name " + vmName);
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                ManagedObjectReference taskmor = null;

                WriteLog("Executing SuspendVm task");
                taskmor = clientInfo.Connection.Service.SuspendVM_Task(vmRef);
                WaitForTask(taskmor, WaitForTaskTimeOut);
            }
            catch (System.Exception e)
            {
                WriteLog("SuspendVM failed. Reason: " + e.Message);
            }
        }

        /// <summary>
        /// Override with an empty body; the two-argument overload below does the work.
        /// </summary>
        public override void createVM(VirtualMachineConfigSpec vm)
        {
            
        }

        /// <summary>
        /// Creates a VM from the given spec in the cached VM folder and resource pool, waits for
        /// the task, then reads the new VM's configuration. Returns its UUID paired with the folder
        /// part of its suspend directory: "[ds1] vm1" gives "vm1". On any exception, or when the
        /// task result is not a VirtualMachine reference, the default pair with both strings null
        /// comes back, so callers should test Key for null.
        /// </summary>
        public KeyValuePair<string, string> createVM(VirtualMachineConfigSpec vm, bool getUuid)
        {
            KeyValuePair<string, string> returnResult = new KeyValuePair<string, string>();
            try
            {
                ManagedObjectReference taskmor = null;
                WriteLog("Creating VM");
                // A null host lets the server place the VM within the pool.
                taskmor = clientInfo.Connection.Service.CreateVM_Task(vmfoldermmor, vm, poolmor, null);
                WaitForTask(taskmor, WaitForTaskTimeOut);
                // The finished task's "info" property carries its result, here the new VM's
                // reference.
                ObjectContent[] results = clientInfo.SvcUtil.GetObjectProperties(null, taskmor, new string[] { "info" });

                foreach (ObjectContent machine in results)
                {
                    foreach (DynamicProperty dynamicProperty in machine.propSet)
                    {
                        if (dynamicProperty.name.Equals("info", StringComparison.OrdinalIgnoreCase))
                        {
                            TaskInfo taskInfoProp = (TaskInfo)dynamicProperty.val;
                            

                            // Any other result type, or no result, leaves returnResult at its
                            // default.
                            if (taskInfoProp.result is ManagedObjectReference && string.Equals(((ManagedObjectReference)taskInfoProp.result).type, "VirtualMachine"))
                            {
                                ObjectContent[] results1 = clientInfo.SvcUtil.GetObjectProperties(null, (ManagedObjectReference)taskInfoProp.result, new string[] { "config" });
                                foreach (ObjectContent machine1 in results1)
                                {
                                    foreach (DynamicProperty dynamicProperty1 in machine1.propSet)
                                    {
                                        if (string.Equals(dynamicProperty1.name, "config"))
                                        {
                                            VirtualMachineConfigInfo configInfo = dynamicProperty1.val as VirtualMachineConfigInfo;
                                            if (configInfo != null)
                                            {
                                                string folder = configInfo.files.suspendDirectory;
                                                // Keeps the text after the last "]" and trims it;
                                                // with no "]" LastIndexOf gives -1, the start
                                                // becomes 0 and the whole string is kept.
                                                folder = folder.Substring(folder.LastIndexOf("]") + 1).Trim();
                                                returnResult = new KeyValuePair<string, string>(configInfo.uuid, folder);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return returnResult;
            }
            catch (System.Exception e)
            {
                WriteLog("Creating VM failed. Reason: " + e.Message);
                WriteLog(e);
                return returnResult;
            }
        }

        /// <summary>
        /// Applies the given spec to the named VM and waits; failures are only logged.
        /// </summary>
        public void reconfigureVM(VirtualMachineConfigSpec vm, string vmName)
        {
            try
            {
                WriteLog("Reconfigure VM");
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                ManagedObjectReference taskmor = null;
                  taskmor = clientInfo.Connection.Service.ReconfigVM_Task(vmRef, vm);
                  WaitForTask(taskmor, WaitForTaskTimeOut);
            }
            catch (System.Exception e)
            {
                WriteLog("Reconfiguring VM " + vmName + "failed. Reason: " + e.Message);
                WriteLog(e);
            }
      
            

        }

        /// <summary>
        /// Takes a snapshot of the named VM with the given memory and quiesce flags and waits for
        /// the task. The result is 0 whether or not the snapshot succeeded; failures show up only
        /// in the log.
        /// </summary>
        public override int createShapshot(string vmName, string snName, string snDesc, bool memory, bool quiesce)
        {
            try
            {
                WriteLog("Create snapshot " + vmName);
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                WriteLog("Get MOB by name " + vmName);
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                ManagedObjectReference taskmor = null;

                WriteLog("Create snapshot task ");
                taskmor = clientInfo.Connection.Service.CreateSnapshot_Task(vmRef, snName, snDesc, memory, quiesce);
                WaitForTask(taskmor, WaitForTaskTimeOut);
            }
            catch (System.Exception e)
            {
                WriteLog("Create snapshot " + snName + " of VM " + vmName + "failed. Reason: " + e.Message);
            }
            return 0;
        }


        /// <summary>
        /// Creates a local POSIX account on the host through the account manager named in the
        /// service content; failures are only logged.
        /// </summary>
        public override void createUser(string login, string password, string description, bool EnableShellAccess)
        {

            HostPosixAccountSpec spec = new HostPosixAccountSpec();
            spec.id = login;
            spec.password = password;
            spec.shellAccess = EnableShellAccess;
            // Without this flag the serializer omits shellAccess from the request, so the
            // EnableShellAccess value would not be sent.
            spec.shellAccessSpecified = true;
            spec.description = description;
            try
            {
                clientInfo.Connection.Service.CreateUser(clientInfo.Connection.ServiceContent.accountManager, spec);
            }
            catch (System.Exception e)
            {
                WriteLog("Create user failed. Reason: " + e.Message);
            }
        }

        /// <summary>
        /// Reads the default virtual devices that the given compute resource's environment browser
        /// reports for the given host, and throws when the config option or its device list is
        /// absent. There is no try, so query errors also reach the caller.
        /// </summary>
        public VirtualDevice[] getDefaultDevices(ManagedObjectReference computeResMor, ManagedObjectReference hostMor)
        {
            WriteLog("Get DefaultDevices ");
            ManagedObjectReference envBrowser = clientInfo.SvcUtil.GetMoRefProp(computeResMor, "environmentBrowser");
            // A null key asks the environment browser for its default configuration option.
            VirtualMachineConfigOption cfgOpt = clientInfo.Connection.Service.QueryConfigOption(envBrowser, null, hostMor);
            VirtualDevice[] devices = null;
    

            if (cfgOpt == null)
            {
                throw new Exception("No VirtualHardwareInfo found in ComputeResource");
            }

            devices = cfgOpt.defaultDevice;
            if (devices == null)
            {
                throw new Exception("No Datastore found in ComputeResource");
            }

            return devices;
        }

        /// <summary>
        /// Same environment-browser route as getDefaultDevices but on the cached compute resource,
        /// returning its ConfigTarget, the object whose scsiDisk list getRDMDatastoreList reads;
        /// throws when the server returns none.
        /// </summary>
        public ConfigTarget getConfigTargetForHost()
        {
            WriteLog("GetConfigTargetForHost");
            ManagedObjectReference envBrowser = clientInfo.SvcUtil.GetMoRefProp(compresmor, "environmentBrowser");
            ConfigTarget configTarget = clientInfo.Connection.Service.QueryConfigTarget(envBrowser, null);

            if (configTarget == null)
            {
                throw new Exception("No ConfigTarget found in ComputeResource");
            }

            return configTarget;
        }

        /// <summary>
        /// Counts the VirtualDisk devices in the named VM's configuration; nothing is caught, so
        /// lookup and query errors reach the caller.
        /// </summary>
        public int GetVmDisksCount(string vmName)
        {
            ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
            ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
            VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();
            ObjectContent[] cont = clientInfo.SvcUtil.GetObjectProperties(null, vmRef, new string[] { "config" });
            DynamicProperty[] dynaProperty = cont[0].propSet;
            VirtualMachineConfigInfo ccontinfo = (VirtualMachineConfigInfo)(dynaProperty[0].val);

            int disksleft = 0;
            //Retrieve Virtual device 
            {
                VirtualDevice[] devices = ccontinfo.hardware.device;
                foreach (VirtualDevice device in ccontinfo.hardware.device)
                {
                    if (device is VirtualDisk)
                    {
                        disksleft += 1;
                    }
                }
            }
            return disksleft;

        }


        /// <summary>
        /// Creates a new disk file of diskSizeMB on the named VM's "SCSI Controller 0" and attaches
        /// it, waiting for the reconfigure task. Returns the spec that was sent, or null after
        /// logging if any step throws. The unit number comes from how many devices the controller
        /// already holds, treated as the next free unit, which holds when units are filled without
        /// gaps.
        /// </summary>
        public VirtualDeviceConfigSpec AddNewVirtualDisk(string vmName, string volName, int diskCtlrKey, ManagedObjectReference datastoreRef, int diskSizeMB)
        {
            try
            {
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();
                ObjectContent[] cont = clientInfo.SvcUtil.GetObjectProperties(null, vmRef, new string[] { "config" });
                DynamicProperty[] dynaProperty = cont[0].propSet;
                VirtualMachineConfigInfo ccontinfo = (VirtualMachineConfigInfo)(dynaProperty[0].val);
                
                VirtualDisk disk1 = new VirtualDisk();
                VirtualDiskFlatVer2BackingInfo device21Backing = new VirtualDiskFlatVer2BackingInfo();
                int crtlKey = 0;
                int unitNumber = 0;

                //Retrieve Virtual device 
                {
                    VirtualDevice[] devices = ccontinfo.hardware.device;
                    for (int i = 0; i < devices.Length; i++)
                    {
                        if (devices[i].deviceInfo.label.Equals("SCSI Controller 0", StringComparison.OrdinalIgnoreCase))
                        {
                            crtlKey = devices[i].key;
                            int[] attached = ((VirtualController)devices[i]).device;
                            unitNumber = (attached == null) ? 0 : attached.Length;
                            // Unit 7 on a SCSI bus belongs to the controller itself, so a count of
                            // 7 or more is shifted up by one: seven attached disks give unit 8. A
                            // controller with no device array counts as empty.
                            if (unitNumber >= 7) unitNumber++;
                        }


                    }
                }
                // A label that matches nothing leaves crtlKey and unitNumber at 0.
                VirtualDeviceConfigSpec device1 = createVirtualDisk(volName, crtlKey, datastoreRef, diskSizeMB, unitNumber);

                VirtualDeviceConfigSpec[] devices1 = new VirtualDeviceConfigSpec[] { device1 };
                spec.deviceChange = devices1;
               
               ManagedObjectReference taskmor = null;
               taskmor = clientInfo.Connection.Service.ReconfigVM_Task(vmRef, spec);
                WaitForTask(taskmor, WaitForTaskTimeOut);
                return device1;
            }

            catch (System.Exception e)
            {
                WriteLog("Add new Virtual Disk " + volName + " to VM " + vmName + " failed. Reason: " + e.Message);
                return null;
            }
          
        }

        /// <summary>
        /// Called by ForgetVm after unregistering: searches "[datastore]/vmName" and its subfolders
        /// and deletes every file whose name does not end in "vmdk", "hmb" or "vmx", so disk files
        /// and the VM configuration are kept. Exceptions from the search and deletes are logged
        /// rather than thrown, so the caller cannot tell a partial clean from a full one.
        /// </summary>
        private void CleanVmxVmFolder(string datastore, string vmName)
        {
            // These lookups sit outside the try, so their failures do reach the caller.
            ManagedObjectReference dsMor = GetDatastoreMor(datastore);
            List<string> filenames = new List<string>();
            ManagedObjectReference hostDsBrowser = GetHostDatastoreBrowser(dsMor);
            // An empty search spec sets no name pattern or file-type query, so every file in the
            // searched folders is returned.
            HostDatastoreBrowserSearchSpec bSpec = new HostDatastoreBrowserSearchSpec();

            try
            {
                // The search covers the folder and its subfolders; the task result is an array
                // with one entry per folder searched.
                ManagedObjectReference taskmor = clientInfo.Connection.Service.SearchDatastoreSubFolders_Task(hostDsBrowser, "[" + datastore + "]/" + vmName, bSpec);
                WaitForTask(taskmor, WaitForTaskTimeOut);
                ObjectContent[] objConts = clientInfo.SvcUtil.GetObjectProperties(null, taskmor, new string[] { "info" });

                foreach (ObjectContent de in objConts)
                {
                    foreach (DynamicProperty oneValue in de.propSet)
                    {
                        if (oneValue.name.Equals("info", StringComparison.OrdinalIgnoreCase))
                        {
                            TaskInfo taskInfoProp = (TaskInfo)oneValue.val;

                            if (taskInfoProp.result is HostDatastoreBrowserSearchResults[])
                            {
                                foreach (HostDatastoreBrowserSearchResults res in (HostDatastoreBrowserSearchResults[])taskInfoProp.result)
                                {
                                    foreach (VimApi.FileInfo fi in res.file)
                                    {
                                        // Compares the tail of each name: "vm1.nvram" and
                                        // "vm1.vmxf" are deleted, since "vmxf" does not end in
                                        // "vmx", while "vm1.vmx" and "vm1-flat.vmdk" stay.
                                        if ((!fi.path.Substring(fi.path.Length - 4).Equals("vmdk", StringComparison.OrdinalIgnoreCase))
                                            && (!fi.path.Substring(fi.path.Length - 3).Equals("hmb", StringComparison.OrdinalIgnoreCase))
                                                && (!fi.path.Substring(fi.path.Length - 3).Equals("vmx", StringComparison.OrdinalIgnoreCase))
                                                )
                                        {
                                            WriteLog("DeleteFile: " + res.folderPath + "/" + fi.path);
                                            // Each path is the folder path from the search result
                                            // joined to the file name with "/".
                                            clientInfo.Connection.Service.DeleteFile(hostDsBrowser, res.folderPath + "/" + fi.path);
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                WriteLog(e);
            }
        }

        /// <summary>
        /// Same search as CleanVmxVmFolder but deletes every file found, with no extension filter.
        /// Errors after the datastore and browser lookups are logged, not thrown.
        /// </summary>
        public void CleanFolder(string datastore, string vmName)
        {
            ManagedObjectReference dsMor = GetDatastoreMor(datastore);
            List<string> filenames = new List<string>();
            ManagedObjectReference hostDsBrowser = GetHostDatastoreBrowser(dsMor);
            HostDatastoreBrowserSearchSpec bSpec = new HostDatastoreBrowserSearchSpec();

            try
            {
                ManagedObjectReference taskmor = clientInfo.Connection.Service.SearchDatastoreSubFolders_Task(hostDsBrowser, "[" + datastore + "]/" + vmName, bSpec);
                WaitForTask(taskmor, WaitForTaskTimeOut);
                ObjectContent[] objConts = clientInfo.SvcUtil.GetObjectProperties(null, taskmor, new string[] { "info" });

                foreach (ObjectContent de in objConts)
                {
                    foreach (DynamicProperty oneValue in de.propSet)
                    {
                        if (oneValue.name.Equals("info", StringComparison.OrdinalIgnoreCase))
                        {
                            TaskInfo taskInfoProp = (TaskInfo)oneValue.val;

                            if (taskInfoProp.result is HostDatastoreBrowserSearchResults[])
                            {
                                foreach (HostDatastoreBrowserSearchResults res in (HostDatastoreBrowserSearchResults[])taskInfoProp.result)
                                {
                                    foreach (VimApi.FileInfo fi in res.file)
                                    {
                                        WriteLog("DeleteFile: " + res.folderPath + "/" + fi.path);
                                        clientInfo.Connection.Service.DeleteFile(hostDsBrowser, res.folderPath + "/" + fi.path);
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                WriteLog(e);
            }
        }


        /// <summary>
        /// Builds a filter that reaches every HostSystem from a starting folder: folders recurse
        /// through childEntity, datacenters lead into hostFolder, and compute resources lead to
        /// their hosts, each host returning "name" and "summary". The traversals refer back to the
        /// folder walk through the selection name "traverseChild", which is how it repeats inside
        /// nested folders. The caller must set objectSet[0].obj.
        /// </summary>
        private static PropertyFilterSpec CreateHostFilter()
        {
            PropertySpec propSpec = new PropertySpec();
            propSpec.type = "HostSystem";
            propSpec.all = false;
            propSpec.pathSet = new string[] {
       "name","summary"
    };

            TraversalSpec hostFolderToSubfolders = new TraversalSpec();
            hostFolderToSubfolders.type = "Datacenter";
            hostFolderToSubfolders.path = "hostFolder";
            hostFolderToSubfolders.skip = true;
            hostFolderToSubfolders.selectSet = new SelectionSpec[] { new SelectionSpec() };
            hostFolderToSubfolders.selectSet[0].name = "traverseChild";

            TraversalSpec toCompRes = new TraversalSpec();
            toCompRes.type = "ComputeResource";
            // A ComputeResource's "host" property lists its HostSystem objects, whose properties
            // are collected.
            toCompRes.path = "host";
            toCompRes.skip = true;
            toCompRes.selectSet = new SelectionSpec[] { new SelectionSpec() };
            toCompRes.selectSet[0].name = "traverseChild";

            TraversalSpec traverseEntities = new TraversalSpec();
            traverseEntities.type = "Folder";
            traverseEntities.name = "traverseChild";
            traverseEntities.path = "childEntity";
            traverseEntities.skip = true;
            traverseEntities.selectSet = new SelectionSpec[] { new SelectionSpec(), hostFolderToSubfolders, toCompRes };
            traverseEntities.selectSet[0].name = traverseEntities.name;

            ObjectSpec objSpec = new ObjectSpec();
            objSpec.selectSet = new SelectionSpec[] { traverseEntities };

            PropertyFilterSpec propFilterSpec = new PropertyFilterSpec();
            propFilterSpec.propSet = new PropertySpec[] { propSpec };
            propFilterSpec.objectSet = new ObjectSpec[] { objSpec };

            return propFilterSpec;
        }
        /// <summary>
        /// Returns the hardware UUID from the first host summary found, or "" on failure or when no
        /// host is found.
        /// </summary>
        public string GetEsxId()
        {
            try
            {
                PropertyFilterSpec spec = CreateHostFilter();
                spec.objectSet[0].obj = clientInfo.Connection.Root;
                spec.objectSet[0].skip = true;
                ObjectContent[] results = clientInfo.Connection.Service.RetrieveProperties(clientInfo.Connection.PropCol, new PropertyFilterSpec[] { spec });

                foreach (ObjectContent machine in results)
                {
                    foreach (DynamicProperty dynamicProperty in machine.propSet)
                    {
                        if (dynamicProperty.name.Equals("summary"))
                        {
                            HostListSummary summary = dynamicProperty.val as HostListSummary;
                            // The first summary ends the search, so only one host is ever
                            // reported.
                            return summary.hardware.uuid;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                WriteLog(e);
            }
            return "";
        }
        /// <summary>
        /// Returns the named VM's config UUID, or an empty string when no VM has that name; other
        /// errors are logged and rethrown.
        /// </summary>
        public string GetVmUuid(string vmName)
        {
            try
            {
                string returnResult = string.Empty;
                string tmpvm = vmName;
                WriteLog("Getting VM uuid : " + tmpvm);
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                ManagedObjectReference vmRef = getRefByName(tmpvm, vm_list);
                // An unknown name returns here before any config query is made.
                if (vmRef == null)
                {
                    return string.Empty;
                }

                ObjectContent[] results = clientInfo.SvcUtil.GetObjectProperties(null, vmRef, new string[] { "config" });
                foreach (ObjectContent machine in results)
                {
                    foreach (DynamicProperty dynamicProperty in machine.propSet)
                    {
                        if (string.Equals(dynamicProperty.name, "config"))
                        {
                            VirtualMachineConfigInfo configInfo = dynamicProperty.val as VirtualMachineConfigInfo;
                            if (configInfo != null)
                            {
                                returnResult = configInfo.uuid;
                            }
                        }
                    }
                }
                WriteLog("...Uuid = " + returnResult);
                return returnResult;

            }
            catch (System.Exception e)
            {
                WriteLog(e);
                throw;
            }
            
        }

        /// <summary>
        /// Returns the physical CPU package count from the first host summary; 0 when no host is
        /// found or the query throws.
        /// </summary>
        public short GetEsxCpuCount()
        {
            try
            {
                PropertyFilterSpec spec = CreateHostFilter();
                spec.objectSet[0].obj = clientInfo.Connection.Root;
                spec.objectSet[0].skip = true;
                ObjectContent[] results = clientInfo.Connection.Service.RetrieveProperties(clientInfo.Connection.PropCol, new PropertyFilterSpec[] { spec });

                foreach (ObjectContent machine in results)
                {
                    foreach (DynamicProperty dynamicProperty in machine.propSet)
                    {
                        if (dynamicProperty.name.Equals("summary"))
                        {
                            HostListSummary summary = dynamicProperty.val as HostListSummary;
                            return summary.hardware.numCpuPkgs;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                WriteLog(e);
            }
            return 0;
        }


        /// <summary>
        /// Returns numCpuCores from the first host summary, with the same 0 fallback as
        /// GetEsxCpuCount.
        /// </summary>
        public short GetEsxLogicalCpuCount()
        {
            try
            {
                PropertyFilterSpec spec = CreateHostFilter();
                spec.objectSet[0].obj = clientInfo.Connection.Root;
                spec.objectSet[0].skip = true;
                ObjectContent[] results = clientInfo.Connection.Service.RetrieveProperties(clientInfo.Connection.PropCol, new PropertyFilterSpec[] { spec });

                foreach (ObjectContent machine in results)
                {
                    foreach (DynamicProperty dynamicProperty in machine.propSet)
                    {
                        if (dynamicProperty.name.Equals("summary"))
                        {
                            HostListSummary summary = dynamicProperty.val as HostListSummary;
                            return summary.hardware.numCpuCores;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                WriteLog(e);
            }
            return 0;

        }

        /// <summary>
        /// True when the search index finds a machine with this UUID inside the cached datacenter;
        /// the final true limits the search to virtual machines. Exceptions propagate to the
        /// caller.
        /// </summary>
        public bool CheckVMbyUuid(string uuid)
        {
            ManagedObjectReference mor = clientInfo.Connection.Service.FindByUuid(clientInfo.Connection.ServiceContent.searchIndex, dcmor, uuid, true);
            if (mor == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Registers an existing .vmx file as a VM in the cached folder and pool and returns its
        /// UUID and folder the same way createVM does. For dStore "/vmfs/volumes/ds1/x", folder "f"
        /// and name "vm1", the registered path is "[ds1] f/vm1.vmx". Nothing is caught here, so
        /// lookup, task and parsing errors reach the caller.
        /// </summary>
        public KeyValuePair<string, string> RegisterVM(string uuid, string folder, string vmName, string dStore)
        {
            string datastore = dStore.Replace("/vmfs/volumes/", "");
            // Cuts at the first "/" left after removing the prefix; dStore therefore needs a "/"
            // after the datastore name, since with none IndexOf returns -1 and Remove throws
            // ArgumentOutOfRangeException.
            datastore = datastore.Remove(datastore.IndexOf('/'));
            string dsUrl = string.Format("[{0}] {1}/{2}.vmx", datastore, folder, vmName);
            KeyValuePair<string, string> returnResult = new KeyValuePair<string, string>();
            // false registers a VM rather than a template; a null host lets the server choose one
            // in the pool.
            ManagedObjectReference taskmor = clientInfo.Connection.Service.RegisterVM_Task(vmfoldermmor, dsUrl, vmName, false, poolmor, null);
            WaitForTask(taskmor, WaitForTaskTimeOut);
            ObjectContent[] results = clientInfo.SvcUtil.GetObjectProperties(null, taskmor, new string[] { "info" });
            foreach (ObjectContent machine in results)
            {
                foreach (DynamicProperty dynamicProperty in machine.propSet)
                {
                    if (dynamicProperty.name.Equals("info", StringComparison.OrdinalIgnoreCase))
                    {
                        TaskInfo taskInfoProp = (TaskInfo)dynamicProperty.val;


                        if (taskInfoProp.result is ManagedObjectReference && string.Equals(((ManagedObjectReference)taskInfoProp.result).type, "VirtualMachine"))
                        {
                            ObjectContent[] results1 = clientInfo.SvcUtil.GetObjectProperties(null, (ManagedObjectReference)taskInfoProp.result, new string[] { "config" });
                            foreach (ObjectContent machine1 in results1)
                            {
                                foreach (DynamicProperty dynamicProperty1 in machine1.propSet)
                                {
                                    if (string.Equals(dynamicProperty1.name, "config"))
                                    {
                                        VirtualMachineConfigInfo configInfo = dynamicProperty1.val as VirtualMachineConfigInfo;
                                        if (configInfo != null)
                                        {
                                            string folderPath = configInfo.files.suspendDirectory;
                                            folderPath = folderPath.Substring(folderPath.LastIndexOf("]") + 1).Trim();
                                            returnResult = new KeyValuePair<string, string>(configInfo.uuid, folderPath);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return returnResult;
        }

        /// <summary>
        /// Returns the config name of the VM with this UUID in the cached datacenter, or an empty
        /// string when no VM matches.
        /// </summary>
        public string FindVmNameByUuid(string uuid)
        {
            string vmName = string.Empty;
            ManagedObjectReference mor = clientInfo.Connection.Service.FindByUuid(clientInfo.Connection.ServiceContent.searchIndex, dcmor, uuid, true);
            if (mor == null)
            {
                return string.Empty;
            }
            

            ObjectContent[] results1 = clientInfo.SvcUtil.GetObjectProperties(null, mor, new string[] { "config" });
            foreach (ObjectContent machine1 in results1)
            {
                foreach (DynamicProperty dynamicProperty1 in machine1.propSet)
                {
                    if (string.Equals(dynamicProperty1.name, "config"))
                    {
                        VirtualMachineConfigInfo configInfo = dynamicProperty1.val as VirtualMachineConfigInfo;
                        if (configInfo != null)
                        {
                            vmName = configInfo.name;
                        }
                    }
                }
            }
            return vmName;
        }

        /// <summary>
        /// Removes a VM from the inventory, then deletes its non-disk, non-vmx files from
        /// "[datastore]/name" through CleanVmxVmFolder, so the cleanup expects the folder to carry
        /// the VM's name. Any exception is logged and rethrown.
        /// </summary>
        public void ForgetVm(string vmName, string datastore, bool useUuid)
        {
            try
            {
                string tmpvm = vmName;
                // With useUuid true, vmName carries a UUID and the display name is resolved from
                // it first; an unmatched UUID gives an empty name.
                if (useUuid == true)
                {
                    WriteLog("Restore VM name from uuid " + vmName);
                    tmpvm = this.FindVmNameByUuid(vmName);
                    this.WriteLog("VM name " + tmpvm + " uuid " + vmName);
                }

                WriteLog("Forgetting VM: " + tmpvm + " on DS: " + datastore + "...");
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                ManagedObjectReference vmRef = getRefByName(tmpvm, vm_list);             
                // UnregisterVM drops the VM from the inventory without deleting its files, which
                // is why the explicit cleanup follows.
                clientInfo.Connection.Service.UnregisterVM(vmRef);
                WriteLog("...Forgetting complete");
                CleanVmxVmFolder(datastore, tmpvm);
                WriteLog("Cleaning folder complete.");
            }
            catch (System.Exception e)
            {
                
                WriteLog(e);
                throw;
            }
        }

        /// <summary>
        /// Finds the datastore of the cached datacenter whose info name matches ignoring case,
        /// reading each datastore's info with its own server call until one matches. Returns null
        /// when none matches.
        /// </summary>
        private ManagedObjectReference GetDatastoreMor(string datastore)
        {
            ObjectContent[] cont = clientInfo.SvcUtil.GetObjectProperties(null, dcmor, new string[] { "datastore" });
            foreach (ObjectContent oc in cont)
            {
                foreach (DynamicProperty oneValue in oc.propSet)
                {
                    foreach (ManagedObjectReference aref in (ManagedObjectReference[])oneValue.val)
                    {
                        ObjectContent[] dscont = clientInfo.SvcUtil.GetObjectProperties(null, aref, new string[] { "info" });
                        foreach (ObjectContent dsoc in dscont)
                        {
                            foreach (DynamicProperty info in dsoc.propSet)
                            {
                                if (info.name.Equals("info", StringComparison.OrdinalIgnoreCase) && ((DatastoreInfo)info.val).name.Equals(datastore, StringComparison.OrdinalIgnoreCase))
                                {
                                    return aref;                           
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the datastore's "browser" reference, which the search and delete calls in this
        /// class run against, or null when the property is absent.
        /// </summary>
        private ManagedObjectReference GetHostDatastoreBrowser(ManagedObjectReference dsMor)
        {
            ObjectContent[] cont = clientInfo.SvcUtil.GetObjectProperties(null, dsMor, new string[] { "browser" });
            foreach (ObjectContent oc in cont)
            {
                foreach (DynamicProperty oneValue in oc.propSet)
                {
                    if (oneValue.name.Equals("browser", StringComparison.OrdinalIgnoreCase))
                    {
                        return (ManagedObjectReference)oneValue.val;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True when a file named exactly fileName, compared case-sensitively, exists in
        /// "[datastore]/folder" or any of its subfolders. Failures inside the try are logged and
        /// give false.
        /// </summary>
        public bool CheckFileExists(string datastore, string folder, string fileName)
        {
            ManagedObjectReference dsMor = GetDatastoreMor(datastore);
            List<string> filenames = new List<string>();
            ManagedObjectReference hostDsBrowser = GetHostDatastoreBrowser(dsMor);
            HostDatastoreBrowserSearchSpec bSpec = new HostDatastoreBrowserSearchSpec();
            try
            {
                ManagedObjectReference taskmor = clientInfo.Connection.Service.SearchDatastoreSubFolders_Task(hostDsBrowser, "[" + datastore + "]/" + folder, bSpec);
                WaitForTask(taskmor, WaitForTaskTimeOut);
                ObjectContent[] objConts = clientInfo.SvcUtil.GetObjectProperties(null, taskmor, new string[] { "info" });

                foreach (ObjectContent de in objConts)
                {
                    foreach (DynamicProperty oneValue in de.propSet)
                    {
                        if (oneValue.name.Equals("info", StringComparison.OrdinalIgnoreCase))
                        {
                            TaskInfo taskInfoProp = (TaskInfo)oneValue.val;

                            if (taskInfoProp.result is HostDatastoreBrowserSearchResults[])
                            {
                                foreach (HostDatastoreBrowserSearchResults res in (HostDatastoreBrowserSearchResults[])taskInfoProp.result)
                                {
                                    foreach (VimApi.FileInfo fi in res.file)
                                    {
                                        // Only the bare file name is compared; the folder it sits
                                        // in does not matter.
                                        if (fi.path.Equals(fileName, StringComparison.CurrentCulture))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                WriteLog(e);
            }
            return false;
        }

        /// <summary>
        /// Creates a VM named vmName from the disk descriptors found under "[datastore]/vmName":
        /// each ".vmdk" file whose name lacks "flat" is attached, in sorted order, to one new SCSI
        /// controller of type adaptType. The VM gets 1 CPU, 128 MB and a fixed guest ID. Returns
        /// createVM's UUID and folder pair. A search error is logged and the VM is still created
        /// with the disks found so far, possibly none.
        /// </summary>
        public KeyValuePair<string, string> CreateVMfromFolder(string vmName, string datastore, string adaptType)
        {
            ManagedObjectReference dsMor = GetDatastoreMor(datastore);
            List<string> filenames = new List<string>();
            ManagedObjectReference hostDsBrowser = GetHostDatastoreBrowser(dsMor);
            HostDatastoreBrowserSearchSpec bSpec = new HostDatastoreBrowserSearchSpec();
            try
            {
                ManagedObjectReference taskmor = clientInfo.Connection.Service.SearchDatastoreSubFolders_Task(hostDsBrowser, "[" + datastore + "]/" + vmName, bSpec);
                WaitForTask(taskmor, WaitForTaskTimeOut);
                ObjectContent[] objConts = clientInfo.SvcUtil.GetObjectProperties(null, taskmor, new string[] { "info" });

                foreach (ObjectContent de in objConts)
                {
                    foreach (DynamicProperty oneValue in de.propSet)
                    {
                        if (oneValue.name.Equals("info", StringComparison.OrdinalIgnoreCase))
                        {
                            TaskInfo taskInfoProp = (TaskInfo)oneValue.val;

                            if (taskInfoProp.result is HostDatastoreBrowserSearchResults[])
                            {
                                foreach (HostDatastoreBrowserSearchResults res in (HostDatastoreBrowserSearchResults[])taskInfoProp.result)
                                {
                                    foreach (VimApi.FileInfo fi in res.file)
                                    {
                                        // Leaving out the "-flat.vmdk" data extents attaches only
                                        // the descriptor files, which point to them.
                                        if (fi.path.Substring(fi.path.Length - 4).Equals("vmdk", StringComparison.OrdinalIgnoreCase) && !fi.path.Contains("flat"))
                                        {
                                            filenames.Add(res.folderPath + "/" + fi.path);    
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                WriteLog(e);
            }

            VirtualMachineConfigSpec configSpec = new VirtualMachineConfigSpec();
            VirtualMachineFileInfo files = new VirtualMachineFileInfo();
            // Naming only the datastore leaves the choice of folder to the server.
            files.vmPathName = "[" + datastore + "]";
            configSpec.files = files;
            configSpec.name = vmName;
            configSpec.numCPUs = 1;
            configSpec.numCPUsSpecified = true;
            configSpec.guestId = "win2000ServGuest";
            configSpec.memoryMB = 128;
            configSpec.memoryMBSpecified = true;

            // Temporary key shared by the new controller and every new disk in this spec; it ties
            // the disks to the controller being added in the same request.
            int cKey = 1;

            VirtualDeviceConfigSpec[] config = new VirtualDeviceConfigSpec[filenames.Count + 1];
            // Sorting by full path fixes the order: with "vm1/a.vmdk" and "vm1/b.vmdk", a gets
            // unit 1 and b unit 2.
            filenames.Sort();
            int unitNumber;
            for (unitNumber = 0; unitNumber < filenames.Count; unitNumber++)
            {
                // Units start at 1, so unit 0 on the new controller stays free.
                VirtualDeviceConfigSpec diskSpec = CreateNewVirtualDisk(filenames[unitNumber], cKey, unitNumber+1, dsMor);
                config[unitNumber] = diskSpec;
            }
            // The controller fills the last slot of the array sized Count + 1.
            config[filenames.Count] = CreateNewScsiController(adaptType, cKey);
            configSpec.deviceChange = config;
            try
            {
            return createVM(configSpec, true);
            }
            catch (System.Exception e)
            {
                WriteLog(e);
            }

            return new KeyValuePair<string, string>();
        }

        /// <summary>
        /// Returns the device key, as text, of the disk whose backing file name after the last "/"
        /// matches diskName ignoring case, or "" when none matches. The key is the value
        /// UnplugVirtualDisk expects as diskNumber.
        /// </summary>
        public string GetDiskNumFromName(string vaVmName, string diskName)
        {
            ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
            ManagedObjectReference vmRef = getRefByName(vaVmName, vm_list);
            VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();
            ObjectContent[] cont = clientInfo.SvcUtil.GetObjectProperties(null, vmRef, new string[] { "config" });
            DynamicProperty[] dynaProperty = cont[0].propSet;
            VirtualMachineConfigInfo ccontinfo = (VirtualMachineConfigInfo)(dynaProperty[0].val);
            VirtualDisk disk1 = new VirtualDisk();
            VirtualDiskFlatVer2BackingInfo device21Backing = new VirtualDiskFlatVer2BackingInfo();
            

            //Retrieve Virtual device 
            {
                VirtualDevice[] devices = ccontinfo.hardware.device;
                for (int i = 0; i < devices.Length; i++)
                {

                    // Only flat version 2 backings are checked; disks with other backing types are
                    // passed over.
                    if (devices[i] is VirtualDisk && (devices[i] as VirtualDisk).backing is VirtualDiskFlatVer2BackingInfo)
                    {
                        device21Backing = (devices[i] as VirtualDisk).backing as VirtualDiskFlatVer2BackingInfo;
                        // "[ds1] vm1/d2.vmdk" is compared as "d2.vmdk"; a name with no "/" gives
                        // -1 + 1 = 0 and is compared whole.
                        string fileName = device21Backing.fileName.Substring(device21Backing.fileName.LastIndexOf("/")+1);
                        if (fileName.Equals(diskName, StringComparison.OrdinalIgnoreCase))
                        {
                            return devices[i].key.ToString();
                        }
                    }

                }
            }
            return "";
        }

        /// <summary>
        /// Returns (unit number, SCSI bus number) for the disk whose file name after the last "/"
        /// matches diskName ignoring case, or (-1, -1) when none does. Bus numbers come from a map
        /// filled during the same pass, so a disk's controller must appear earlier in the device
        /// array than the disk; otherwise the lookup throws KeyNotFoundException.
        /// </summary>
        public KeyValuePair<int, int> GetDiskScsiBusNumFromName(string vaVmName, string diskName)
        {
            ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
            ManagedObjectReference vmRef = getRefByName(vaVmName, vm_list);
            VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();
            ObjectContent[] cont = clientInfo.SvcUtil.GetObjectProperties(null, vmRef, new string[] { "config" });
            DynamicProperty[] dynaProperty = cont[0].propSet;
            VirtualMachineConfigInfo ccontinfo = (VirtualMachineConfigInfo)(dynaProperty[0].val);
            VirtualDisk disk1 = new VirtualDisk();
            VirtualDiskFlatVer2BackingInfo device21Backing = new VirtualDiskFlatVer2BackingInfo();
            Dictionary<int, int> scsiControllerNumbers = new Dictionary<int, int>();

            //Retrieve Virtual device 
            {
                VirtualDevice[] devices = ccontinfo.hardware.device;
                for (int i = 0; i < devices.Length; i++)
                {
                    if (devices[i] is VirtualSCSIController)
                    {
                        // Maps each controller's device key to its bus number, since disks name
                        // their controller only by key.
                        scsiControllerNumbers.Add(devices[i].key, ((VirtualSCSIController)devices[i]).busNumber);
                    }
                    if (devices[i] is VirtualDisk && devices[i].backing is VirtualDiskFlatVer2BackingInfo)
                    {
                        device21Backing = devices[i].backing as VirtualDiskFlatVer2BackingInfo;
                        if (device21Backing != null)
                        {
                            string fileName = device21Backing.fileName.Substring(device21Backing.fileName.LastIndexOf("/") + 1);
                            if (fileName.Equals(diskName, StringComparison.OrdinalIgnoreCase))
                            {
                                // For a disk at unit 3 on a controller with bus number 1, the pair
                                // is (3, 1).
                                return new KeyValuePair<int, int>(devices[i].unitNumber, scsiControllerNumbers[devices[i].controllerKey]);
                            }
                        }
                    }

                }
            }
            return new KeyValuePair<int, int>(-1,-1);
        }

        /// <summary>
        /// Returns the unit number, as text, of the disk with the given device key, or "0" when no
        /// disk has that key, the same text as a disk at unit 0.
        /// </summary>
        public string GetDiskScsiBusNumFromKey(string vaVmName, int keyNumber)
        {
            ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
            ManagedObjectReference vmRef = getRefByName(vaVmName, vm_list);
            VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();
            ObjectContent[] cont = clientInfo.SvcUtil.GetObjectProperties(null, vmRef, new string[] { "config" });
            DynamicProperty[] dynaProperty = cont[0].propSet;
            VirtualMachineConfigInfo ccontinfo = (VirtualMachineConfigInfo)(dynaProperty[0].val);
            VirtualDisk disk1 = new VirtualDisk();
            VirtualDiskFlatVer2BackingInfo device21Backing = new VirtualDiskFlatVer2BackingInfo();


            //Retrieve Virtual device 
            {
                VirtualDevice[] devices = ccontinfo.hardware.device;
                for (int i = 0; i < devices.Length; i++)
                {

                    if (devices[i] is VirtualDisk && (devices[i] as VirtualDisk).key == keyNumber)
                    {
                        return (devices[i] as VirtualDisk).unitNumber.ToString();

                    }
                }
            }
            return "0";
        }

        /// <summary>
        /// Builds an add spec that attaches an existing disk file at the given controller key and
        /// unit; with no file operation set, the file is used as it is, not created.
        /// </summary>
        private VirtualDeviceConfigSpec CreateNewVirtualDisk(string filePath, int diskCtlrKey, int unitNumber, ManagedObjectReference dsMor)
        {


            VirtualDiskFlatVer2BackingInfo device21Backing = new VirtualDiskFlatVer2BackingInfo();
            device21Backing.fileName = filePath;
            device21Backing.datastore = dsMor;
            device21Backing.diskMode = "persistent";

            VirtualDisk disk1 = new VirtualDisk();
            disk1.controllerKey = diskCtlrKey;
            disk1.controllerKeySpecified = true;
            disk1.unitNumber = unitNumber;
            disk1.unitNumberSpecified = true;
            disk1.backing = device21Backing;


            VirtualDeviceConfigSpec device = new VirtualDeviceConfigSpec();
            device.operation = VirtualDeviceConfigSpecOperation.add;
            device.operationSpecified = true;
            device.device = disk1;
            return device;
        }
    
        /// <summary>
        /// Builds an add spec for a SCSI controller on bus 0 with no bus sharing. Its key must
        /// equal the controllerKey used by the disks added in the same spec.
        /// </summary>
        private VirtualDeviceConfigSpec CreateNewScsiController(string adaptType, int diskCtrlKey)
        {
            

             VirtualDeviceConfigSpec device = null;
            device = new VirtualDeviceConfigSpec();

            device.operation = VirtualDeviceConfigSpecOperation.add;
            device.operationSpecified = true;
            VirtualSCSIController devCntrlr;
            // "bus" in any letter case gives a BusLogic controller; any other value gives LSI
            // Logic.
            if (adaptType.Equals("bus", StringComparison.OrdinalIgnoreCase))
                devCntrlr = new VirtualBusLogicController();
            else
                devCntrlr = new VirtualLsiLogicController();
            devCntrlr.busNumber = 0;
            device.device = devCntrlr;
            devCntrlr.key = diskCtrlKey;
            devCntrlr.sharedBus = VirtualSCSISharing.noSharing;

            
            return device;
        }

        /// <summary>
        /// Deletes a disk file from a datastore without changing the VM's configuration. folderName
        /// is matched against the names of the VMFS datastores in dsmor, ignoring case, and the
        /// file deleted is "[folderName]vmName/fileName". Returns false after logging when any step
        /// throws.
        /// </summary>
        public bool DeleteVirtualDisk(string vmName, string folderName, string fileName)
        {
            try
            {
                WriteLog("Deleting Virtual disk number" + fileName + " from VM " + vmName);
                //find the VM
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                WriteLog("Getting reference of VM " + vmName);
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();

                ObjectContent[] cont;
                ManagedObjectReference hostDsBrowser = null;
                foreach (ManagedObjectReference aref in dsmor)
                {
                    cont = clientInfo.SvcUtil.GetObjectProperties(null, aref, new string[] { "info", "browser" });

                    foreach (DynamicProperty info in cont[0].propSet)
                    {
                        // Only VMFS datastore infos can match; if several match, the browser of
                        // the last one is used.
                        if (info.name.Equals("info", StringComparison.OrdinalIgnoreCase) && info.val is VmfsDatastoreInfo && ((VmfsDatastoreInfo)info.val).name.Equals(folderName, StringComparison.OrdinalIgnoreCase))
                        {
                            foreach (DynamicProperty info1 in cont[0].propSet)
                            {
                                if (info1.name.Equals("browser", StringComparison.OrdinalIgnoreCase))
                                {
                                    hostDsBrowser = info1.val as ManagedObjectReference;
                                }
                            }
                        }
                    }
                }

                // No space follows the bracket in this path, unlike the paths built in RegisterVM.
                clientInfo.Connection.Service.DeleteFile(hostDsBrowser, "[" + folderName + "]" + vmName + "/" + fileName);
               
            }
            catch (System.Exception e)
            {
                WriteLog("Deleting virtual disk failed. Reason: " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds, without sending, an add spec whose fileOperation is create, so applying it makes
        /// a new disk file. Only the datastore is named in the file name, leaving the file name to
        /// the server.
        /// </summary>
        public VirtualDeviceConfigSpec createVirtualDisk(string volName, int diskCtlrKey, ManagedObjectReference datastoreRef, int diskSizeMB, int unitNumber)
        {
            WriteLog("Creating Virtual Disk " + volName);
            //Create disk
            VirtualDeviceConfigSpec deviceSpec = new VirtualDeviceConfigSpec();
            deviceSpec.fileOperation = VirtualDeviceConfigSpecFileOperation.create;
            deviceSpec.fileOperationSpecified = true;

            deviceSpec.operation = VirtualDeviceConfigSpecOperation.add;
            deviceSpec.operationSpecified = true;

            VirtualDisk virtualDisk = new VirtualDisk();
            VirtualDiskFlatVer2BackingInfo diskfileBacking = new VirtualDiskFlatVer2BackingInfo();

            diskfileBacking.datastore = datastoreRef;
            diskfileBacking.fileName = "[" + volName + "]";
            diskfileBacking.diskMode = "persistent";

            // A negative key marks a device that does not yet exist on the VM; the server assigns
            // the real key.
            virtualDisk.key = -1;
            virtualDisk.controllerKey = diskCtlrKey;
            virtualDisk.controllerKeySpecified = true;
            virtualDisk.unitNumber = unitNumber;
            virtualDisk.unitNumberSpecified = true;
            virtualDisk.backing = diskfileBacking;
            // Computed in int: 2048 MB gives 2,097,152 KB, and the product stays in range only up
            // to 2,097,151 MB.
            virtualDisk.capacityInKB = 1024 * diskSizeMB;


            deviceSpec.device = virtualDisk;

            return deviceSpec;
        }

        /// <summary>
        /// Extracts a datastore name from a path. "/vmfs/volumes/ds1/vm1/vm1.vmx" and
        /// "/vmfs/volumes/ds1" both give "ds1"; a relative path such as "ds1/vm1/vm1.vmx" gives its
        /// first segment, and "ds1" alone gives "ds1". Any other path starting with "/" gives null,
        /// and an empty string fails on url[0] with IndexOutOfRangeException.
        /// </summary>
        private string getDatastoreName(string url)
        {
            WriteLog("Getting DatastoreName for " + url);
            string result;
            //case when we get a url of the form "/vmfs/volumes/4963231c-cf8aaa28-5166-000629fbda08/Disk1Approved/W2K3EntR2VAVMFD21/Disk1Approved.vmx"
            if (url.StartsWith("/vmfs/volumes/"))
            {
                int slash_index = ("/vmfs/volumes/").Length;
                int slash_index1 = url.IndexOf('/', slash_index);
                if (slash_index1 == -1)
                {//case when we get a url of the form "/vmfs/volumes/4963231c-cf8aaa28-5166-000629fbda08
                    slash_index1 = url.Length;
                }
                // The length runs from just after the prefix to the next slash, or to the end when
                // there is none.
                result = url.Substring(slash_index, slash_index1 - slash_index);
            }//case when we get asl url of the form "Disk1Approved/W2K3EntR2VAVMFD21/Disk1Approved.vmx"
            else if (url[0] != '/')
            {
                int slash_index = 0;
                int slash_index1 = url.IndexOf('/', slash_index);

                if (slash_index1 == -1)
                {//case when we get a url of the form "Disk1Approved"
                    slash_index1 = url.Length;
                }

                // The start is 0, so the end index slash_index1 also serves as the length.
                result = url.Substring(slash_index, slash_index1);
            }
            else
                return null;
            return result;
        }

        /// <summary>
        /// Resolves the datastore from path, refreshes it and reads its info to report a largest
        /// file size in bytes. For VMFS this is block size times maximum block count: 1 MB blocks
        /// and 262,144 blocks give 1,048,576 × 262,144 = 274,877,906,944 bytes, and true comes back
        /// when the result is non-zero. Type checks are exact, so an info of any other type leaves
        /// 0 and returns false.
        /// </summary>
        public bool getDatastoreMaxFileSize(string path, out long maxFileSize)
        {
            WriteLog("Get MaxFileSize for " + path);
            string dsname = getDatastoreName(path);
            WriteLog("Checking maxfilesize for datastore " + dsname);
            ManagedObjectReference Mor;
            Mor = getDatastoreRef(dsname);
            // The refresh makes the server update the datastore's stored info before it is read.
            clientInfo.Connection.Service.RefreshDatastore(Mor);
            ObjectContent[] results = clientInfo.SvcUtil.GetObjectProperties(null, Mor, new string[] { "info" });
            maxFileSize = 0;
            foreach (ObjectContent machine in results)
            {
                foreach (DynamicProperty dynamicProperty in machine.propSet)
                {
                    if (dynamicProperty.name.Equals("info", StringComparison.OrdinalIgnoreCase))
                    {
                        DatastoreInfo datainfo = dynamicProperty.val as DatastoreInfo;
                        WriteLog("DatastoreInfo is " + (dynamicProperty.val).ToString());
                        if (datainfo.GetType().Equals(typeof(VmfsDatastoreInfo)))
                        {
                            VmfsDatastoreInfo vmfsinfo = datainfo as VmfsDatastoreInfo;
                            // 1024 * 1024 turns megabytes into bytes; the product is stored in the
                            // long maxFileSize before being multiplied by maxBlocks.
                            maxFileSize = vmfsinfo.vmfs.blockSizeMb * 1024 * 1024;
                            maxFileSize = maxFileSize * vmfsinfo.vmfs.maxBlocks;
                        }
                        if (datainfo.GetType().Equals(typeof(LocalDatastoreInfo)))
                        {
                            LocalDatastoreInfo localinfo = datainfo as LocalDatastoreInfo;
                            maxFileSize = localinfo.maxFileSize;
                            // Local and NAS datastores fill maxFileSize from their info but still
                            // return false, so callers must read the out value even when the
                            // result is false.
                            return false;
                        }
                        if (datainfo.GetType().Equals(typeof(NasDatastoreInfo)))
                        {
                            NasDatastoreInfo nasinfo = datainfo as NasDatastoreInfo;
                            if (nasinfo != null)
                            {
                                maxFileSize = nasinfo.maxFileSize;
                            }
                            return false;
                        }
                        WriteLog("maxFileSize = " + maxFileSize);

                        return (maxFileSize == 0) ? false : true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Reports the free bytes of the datastore named by path. Returns false with freeSpace 0
        /// when no name can be derived, connect found no datastores, or no datastore matches. Each
        /// cached datastore is refreshed and read in turn until one matches, by the name derived
        /// from its URL or by its info name, both compared case-sensitively.
        /// </summary>
        public bool getFreeSpace(string path, out long freeSpace)
        {
            WriteLog("Get Free Space for " + path);

            DatastoreInfo info = null;
            string dsName = getDatastoreName(path);

            freeSpace = 0;
            if (dsName == null || dsmor == null) return false;

            string tmp = "-";
            for (int i = 0; i < dsmor.Length; i++)
            {
                clientInfo.Connection.Service.RefreshDatastore(dsmor[i]);
                ObjectContent[] results = clientInfo.SvcUtil.GetObjectProperties(null, dsmor[i], new string[] { "info" });
                info = (DatastoreInfo)(results[0].propSet[0].val);
                tmp = getDatastoreName(info.url);

                if (String.Compare(dsName, tmp, false) == 0 || String.Compare(dsName, info.name, false) == 0)
                    break;

                // Clearing info after a mismatch makes the null test below mean "no datastore
                // matched".
                info = null;
            }

            if (info == null)
            {
                return false;
            }
            freeSpace = info.freeSpace;

            return true;
        }


        /// <summary>
        /// Returns the first cached datastore whose URL-derived name or info name equals dsName
        /// case-sensitively, or null. Each datastore tried is refreshed first, one extra server
        /// call apiece, and dsmor must have been filled by connect.
        /// </summary>
        public ManagedObjectReference getDatastoreRef(string dsName)
        {
            DatastoreInfo info = null;
            string tmp = "-";
            for (int i = 0; i < dsmor.Length; i++)
            {
                clientInfo.Connection.Service.RefreshDatastore(dsmor[i]);
                ObjectContent[] results = clientInfo.SvcUtil.GetObjectProperties(null, dsmor[i], new string[] { "info" });
                info = (DatastoreInfo)(results[0].propSet[0].val);
                tmp = getDatastoreName(info.url);

                if (String.Compare(dsName, tmp, false) == 0)
                    return dsmor[i];
                if (String.Compare(dsName, info.name, false) == 0)
                    return dsmor[i];

            }

            return null;
        }


        /// <summary>
        /// Returns the refreshed DatastoreInfo of every cached datastore, or null when connect
        /// found none. A SoapException on one datastore is logged with that datastore's reference
        /// value and the datastore is left out; other exceptions propagate.
        /// </summary>
        public ArrayList getDatastoreList()
        {
            WriteLog("GetDatastoreList");
            ArrayList result = new ArrayList();

            DatastoreInfo info = null;

            if (dsmor == null) return null;
            for (int i = 0; i < dsmor.Length; i++)
            {
                try
                {
                    clientInfo.Connection.Service.RefreshDatastore(dsmor[i]);
                    ObjectContent[] results = clientInfo.SvcUtil.GetObjectProperties(null, dsmor[i], new string[] { "info" });
                    info = (DatastoreInfo)(results[0].propSet[0].val);
                    result.Add(info);
                    info = null;
                }
                catch (System.Web.Services.Protocols.SoapException e)
                {
                    // The reference value identifies which datastore failed, since its info could
                    // not be read.
                    WriteLog(dsmor[i].Value + ":" + e.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// Lists the disk entries of ConfigTarget.scsiDisk that the cached compute resource's
        /// environment browser reports. Returns an empty list when there is no compute resource or
        /// the target lists no SCSI disks.
        /// </summary>
        public ArrayList getRDMDatastoreList()
        {
            ArrayList result = new ArrayList();
            if (compresmor != null)
            {
                ObjectContent[] results = clientInfo.SvcUtil.GetObjectProperties(null, compresmor, new string[] { "environmentBrowser" });
                ConfigTarget dummy = clientInfo.Connection.Service.QueryConfigTarget((results[0].propSet[0].val as ManagedObjectReference), null);

                if (dummy != null)
                {
                    VirtualMachineScsiDiskDeviceInfo[] rdmlist = dummy.scsiDisk;
                    if (rdmlist != null)
                    {
                        foreach (VirtualMachineScsiDiskDeviceInfo device in rdmlist)
                        {
                            result.Add(device.disk);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Looks up the first ComputeResource again on every read instead of returning the cached
        /// compresmor, so each access costs a server call.
        /// </summary>
        public ManagedObjectReference Compresmor
        {
            get
            {
                return clientInfo.SvcUtil.GetFirstDecendentMoRef(hostfoldermor, "ComputeResource");
            }
        }

        /// <summary>
        /// Returns the managed-object IDs (the Value strings), not display names, of the networks
        /// in the cached datacenter; an empty list on failure or when none is reported.
        /// </summary>
        public ArrayList getNetList()
        {
            ArrayList result = new ArrayList();

            WriteLog("Get Network List");

            try
            {
                WriteLog("Get Object properties of network");
                ObjectContent[] results = clientInfo.SvcUtil.GetObjectProperties(null, dcmor, new string[] { "network" });
                if (results != null && results.Length > 0)
                {
                    WriteLog("Found " + results.Length + " networks");
                    ManagedObjectReference[] dummy = (ManagedObjectReference[])results[0].propSet[0].val;
                    for (int i = 0; i < dummy.Length; i++)
                    {
                        // Value is the server's identifier for the reference, so callers receive
                        // IDs they can match against other references.
                        result.Add(dummy[i].Value);
                    }
                }
            }
            catch (System.Exception e)
            {
                WriteLog("Get network failed. Reason: " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// Destroys the named VM through Destroy_Task, which removes it from the inventory and
        /// deletes its files, then waits. Failures are only logged.
        /// </summary>
        public void removeVM(string vmName)
        {
            try
            {
                WriteLog("Removing VM " + vmName);
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                WriteLog("Get Reference of " + vmName);
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                WriteLog("Destroying task");
                ManagedObjectReference taskmor = clientInfo.Connection.Service.Destroy_Task(vmRef);
                WaitForTask(taskmor, WaitForTaskTimeOut);
            }
            catch (System.Exception e)
            {
                WriteLog("Error while removing VM. Reason : " + e.Message);
                WriteLog(e);
            }
        }

        /// <summary>
        /// Powers the VM on, then tries to mount the tools installer up to TimeToTryMountCD /
        /// RefreshMountCDTimeout times with a pause after each failure: 30000 and 5000 give 6
        /// attempts and up to 30 s of sleep. Returns true on the first successful mount, false when
        /// all attempts fail or the lookup throws. PowerOnVM swallows its own errors, so a VM that
        /// failed to start shows up only as failed mounts.
        /// </summary>
        public bool InstallVTools(string vmName)
        {
            int leftTime = TimeToTryMountCD;
            try
            {
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                PowerOnVM(vmName);
                do
                {
                    try
                    {
                        clientInfo.Connection.Service.MountToolsInstaller(vmRef);
                        return true;
                    }
                    catch
                    {

                        // Mount failures are expected while the guest is still starting, so each
                        // is retried after a pause rather than reported.
                        System.Threading.Thread.Sleep(RefreshMountCDTimeout);
                        leftTime -= RefreshMountCDTimeout;
                    }
                } while (leftTime > 0);

            }
            catch (System.Exception e)
            {
                WriteLog(e);
            }

            return false;
        }

        /// <summary>
        /// Unmounts the tools installer from the named VM; unlike most methods here, a failure is
        /// logged and then rethrown wrapped in a new exception.
        /// </summary>
        public void UnMountVTools(string vmName)
        {
            try
            {
                ArrayList vm_list = clientInfo.SvcUtil.GetDecendentMoRefs(null, "VirtualMachine");
                ManagedObjectReference vmRef = getRefByName(vmName, vm_list);
                clientInfo.Connection.Service.UnmountToolsInstaller(vmRef);
            }
            catch (System.Exception e)
            {
                WriteLog(e);
                throw new Exception("Can't unmount V Tools", e);
            }
        }

  

        /// <summary>
        /// Polls the task's "info" once a second until its state is neither queued nor running.
        /// Returns false for a null task or an empty info result, throws when the task ends in
        /// error or the budget runs out, and returns true on success. The timeout check comes
        /// before each sleep, so the loop always sleeps at least once; with 30000 ms the timeout
        /// exception comes on the 32nd read, after 31 one-second sleeps.
        /// </summary>
        private bool WaitForTask(ManagedObjectReference taskref, int timeOut)
        {
            if (taskref == null)
            {
                return false;
            }

            ObjectContent[] results = null;
            TaskInfo tInfo;
            do
            {
                results = clientInfo.SvcUtil.GetObjectProperties(null, taskref, new string[] { "info" });
                if (results == null || results.Length < 1)
                {
                    return false;
                }
                // Only "info" was requested, so the first property is taken as the TaskInfo
                // without checking its name.
                tInfo = (TaskInfo)results[0].propSet[0].val;
                if (timeOut < 0)
                {
                    throw new Exception("Task " + taskref.Value + " did not complete within the timeout");
                }
                System.Threading.Thread.Sleep(1000);
                timeOut -= 1000;
            } while (tInfo.state == TaskInfoState.running || tInfo.state == TaskInfoState.queued);

            if (tInfo.state == TaskInfoState.error)
            {
                throw new Exception("Task " + taskref.Value + " failed");
            }

            return true;
        }
    }
}
