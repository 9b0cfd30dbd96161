/*
 * Drives disk and device management on a Xen host for a helper VM (the VA) that the virtual-disk
 * work is attached to, through the XenAPI and, for VBD creation, the xe command line run over SSH
 * on the VA. Instance methods share one lazily opened root session and the list of the VA's
 * original VBD UUIDs. The capture path is PrepareDiskForCapture, which records those UUIDs,
 * followed by DoDiskWorkAfterCapture, which finds the single added VBD, detaches and destroys it,
 * and returns its VDI. The mount path is PrepareDiskForMount, which creates and plugs a VBD,
 * followed by DoDiskWorkAfterMount or DoDiskWorkAfterMigrate to remove it. The static methods each
 * open their own session from a XenServerInfo.
 */
using System;
using System.Collections.Generic;

using System.IO;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.VirtualMachineConfiguration;
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;
using Zalvitec.Commands;
using System.Text.RegularExpressions;
using System.Threading;
using XenAPI;


namespace Dravelin.SharedCore.Xen
{
    public class XenVirtualAppliance
    {
        /// <summary>
        /// UUIDs of the VBDs the VA had when PrepareDiskForCapture ran; DoDiskWorkAfterCapture
        /// reads it, so it is null until that earlier call has been made.
        /// </summary>
        private List<string> nativeVbds;
        private string currentVbdUuid = "";

        /// <summary>
        /// A null argument leaves xServerInfo unset; nothing connects until the session property is
        /// first read.
        /// </summary>
        public XenVirtualAppliance(XenServerInfo xsi)
        {
            if (xsi == null) return;
            xServerInfo = xsi;
        }

        /// <summary>
        /// Opens and logs into the session on first use, then returns the same cached instance on
        /// later reads. The 500 ms pauses come after creating the session and after logging in. A
        /// connection or login failure is logged and rethrown as ApplicationException, leaving
        /// connection set to the unauthenticated session, which later reads then return.
        /// </summary>
        private Session session
        {
            get
            {
                if (connection == null)
                {
                    try
                    {
                        connection = new Session(xServerInfo.Address, xServerInfo.VmwareSDKPort);
                        System.Threading.Thread.Sleep(500);
                        connection.login_with_password("root", xServerInfo.EsxRootPassword);
                        System.Threading.Thread.Sleep(500);
                    }
                    catch (Exception ex)
                    {
                        Log.ErrorFormat("Error while establishing connection to {0} with error {1} ", xServerInfo.Address, ex.Message);
                        throw new ApplicationException(ex.Message, ex);
                    }
                }
                return connection;
            }
        }


        public string CurrentVbd
        {
            get { return currentVbdUuid; }
            set { currentVbdUuid = value; }
        }

        private Session connection;
        private XenServerInfo xServerInfo;

        /// <summary>
        /// Wraps a value in single quotes for a POSIX shell, closing the quote, adding an escaped
        /// quote and reopening it for each embedded one: a'b becomes 'a'\''b'. Null becomes ''.
        /// </summary>
        private static string QuoteArg(string value)
        {
            return "'" + (value ?? "").Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// Builds the xe arguments for server, user and password. When Address is empty the result
        /// is empty and xe runs without them.
        /// </summary>
        private string AuthString()
        {
            string strResult = "";
            if (xServerInfo.Address.Length > 0)
                strResult = "-s " + QuoteArg(xServerInfo.Address) + " -u root -pw " + QuoteArg(xServerInfo.EsxRootPassword);
            return strResult;
        }

        // Gets VM refrence by its name
        public XenRef<VM> GetVMRefbyName(string vaName)
        {
            // Name labels need not be unique; the first VM returned for the name is used.
            List<XenRef<VM>> vms = VM.get_by_name_label(session, vaName);
            if (vms.Count == 0)
            {
                throw new ApplicationException("XenVA: Cannot find VA. Check the name in settings: " + vaName);
            }

            return vms[0];
        }


        /// <summary>
        /// Walks every VBD of the named VM. VBDs without a VDI, such as empty CD drives, are
        /// unplugged if attached and destroyed whatever diskName is. A VBD whose VDI label equals
        /// diskName without its extension (disk1.vhd matches disk1) is unplugged and destroyed, and
        /// its VDI is destroyed too when freeVdi is set. The first error ends the loop and is only
        /// logged, and the method returns true in every case that reaches the end.
        /// </summary>
        public bool UnplugDiskByName(string vmName, string diskName, bool freeVdi)
        {
            List<XenRef<VM>> vms = VM.get_by_name_label(session, vmName);
            XenRef<VM> vm = null;
            if (vms.Count > 0)
            {
                vm = vms[0];
            }
            List<XenRef<VBD>> vbds = VM.get_VBDs(session, vm.ServerOpaqueRef);

            try
            {
                foreach (XenRef<VBD> vbdRef in vbds)
                {
                    string  vbdUuid = VBD.get_uuid(session, vbdRef.ServerOpaqueRef);
                    XenRef<VDI> vdiRef = VBD.get_VDI(session, vbdRef.ServerOpaqueRef);
                    // The API gives this reference string when a VBD has no VDI behind it.
                    if (vdiRef.ServerOpaqueRef.Equals("OpaqueRef:NULL", StringComparison.OrdinalIgnoreCase))
                    {
                        if(VBD.get_currently_attached(session, vbdRef.ServerOpaqueRef))
                        VBD.unplug(session, vbdRef.ServerOpaqueRef);
                        VBD.destroy(session, vbdRef.ServerOpaqueRef);

                    }
                    else
                    {

                        string vdiName = VDI.get_name_label(session, vdiRef.ServerOpaqueRef);

                        if (Path.GetFileNameWithoutExtension(diskName).Equals(vdiName, StringComparison.OrdinalIgnoreCase))
                        {
                            VBD.unplug(session, vbdRef.ServerOpaqueRef);
                            VBD.destroy(session, vbdRef.ServerOpaqueRef);
                            if (freeVdi)
                                VDI.destroy(session, vdiRef.ServerOpaqueRef);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error while destroying VBDs " + diskName + " on VM " + vmName, ex);
            }


            return true;
        }


        /// <summary>
        /// Destroys every VDI attached to the named VM whose label equals diskName in full,
        /// extension included, ignoring case. VBDs without a VDI are skipped, and the VBDs
        /// themselves are left in place. Errors propagate to the caller.
        /// </summary>
        public bool DeleteDisk(string vmName, string datastoreName, string diskName)
        {

            List<XenRef<VM>> vms = VM.get_by_name_label(session, vmName);
            XenRef<VM> vm = null;
            if (vms.Count > 0)
            {
                vm = vms[0];
            }



            List<XenRef<VBD>> vbds = VM.get_VBDs(session, vm.ServerOpaqueRef);


            foreach (XenRef<VBD> vbdRef in vbds)
            {
                string vbdUuid = VBD.get_uuid(session, vbdRef.ServerOpaqueRef);
                XenRef<VDI> vdiRef = VBD.get_VDI(session, vbdRef.ServerOpaqueRef);
                if (vdiRef.ServerOpaqueRef.Equals("OpaqueRef:NULL", StringComparison.OrdinalIgnoreCase))
                    continue;

                string vdiName = VDI.get_name_label(session, vdiRef.ServerOpaqueRef);

                if (diskName.Equals(vdiName, StringComparison.OrdinalIgnoreCase))
                {

                    VDI.destroy(session, vdiRef.ServerOpaqueRef);
                }
            }
            return true;
        }

        // Gets VM UUID by its Name
        public string GetVMbyName(string vaName)
        {
            List<XenRef<VM>> vms = VM.get_by_name_label(session, vaName);
            if (vms.Count == 0)
            {
                throw new ApplicationException("XenVA: Cannot find VA. Check the name in settings: " + vaName);
            }
            else
            {
                return VM.get_uuid(session, vms[0].ServerOpaqueRef);
            }
        }

        // Gets SR UUID by its Name
        public string GetSRbyName(string srName)
        {
            // When several SRs share the label, the UUID of the first one is returned.
            List<XenRef<SR>> srs = SR.get_by_name_label(session, srName);
            if (srs.Count == 0)
            {
                throw new ApplicationException("XenVA: Cannot find SR. Check its name please: " + srName);
            }
            return SR.get_uuid(session, srs[0].ServerOpaqueRef);
        }


        /// <summary>
        /// Opens its own session rather than the cached one, returns the SR's type string and logs
        /// out. The logout is skipped when the SR is missing, because the exception is thrown
        /// before it.
        /// </summary>
        public static string GetSRTypebyName(string srName, XenServerInfo xsi)
        {
            Session connection=null;
            try
            {
                connection = new Session(xsi.Address, xsi.VmwareSDKPort);
                System.Threading.Thread.Sleep(500);

                connection.login_with_password("root", xsi.EsxRootPassword);
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error while establishing connection to {0} with error {1} ", xsi.Address, ex.Message);
                throw new ApplicationException(ex.Message, ex);
            }

            List<XenRef<SR>> srs = SR.get_by_name_label(connection, srName);


            if (srs.Count == 0)
            {

                throw new ApplicationException("XenVA: Cannot find SR. Check its name please: " + srName);
            }



            string srtype = SR.get_type(connection, srs[0].ServerOpaqueRef);


            connection.logout();
            return srtype;
        }
        // Gets list of VBD UUIDs installed to VA
        public void PrepareDiskForCapture(string vaName)
        {

            // Throws when no VM has this name, before nativeVbds is touched.
            XenRef<VM> vmRef = GetVMRefbyName(vaName);

            List<XenRef<VBD>> vbdRefs = VM.get_VBDs(  session, vmRef.ServerOpaqueRef);
            // Replaces any earlier snapshot, so only the most recent call counts for
            // DoDiskWorkAfterCapture.
            nativeVbds = new List<string>();
            for (int i = 0; i < vbdRefs.Count; i++)
            {

                this.nativeVbds.Add(VBD.get_uuid(session, vbdRefs[i].ServerOpaqueRef));
            }

        }


        public void HookEvents()
        {

        }

        /// <summary>
        /// Same snapshot as PrepareDiskForCapture, taken on a fresh session for the VM named by
        /// VaVmName. Any failure after login, including no matching VM, is swallowed, so the caller
        /// receives an empty or partial list with no error.
        /// </summary>
        public static List<string> GetNativeDisksFromVA(XenServerInfo sInfo)
        {

            Session connection = null;
            try
            {
                connection = new Session(sInfo.Address, sInfo.VmwareSDKPort);
                System.Threading.Thread.Sleep(500);

                connection.login_with_password("root", sInfo.EsxRootPassword);
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error while establishing connection to {0} with error {1} ", sInfo.Address, ex.Message);
                throw new ApplicationException(ex.Message, ex);
            }

            List<string> result = new List<string>();
            try
            {
                List<XenRef<VBD>> vbdRefs = VM.get_VBDs(connection, VM.get_by_name_label(connection, sInfo.VaVmName)[0].ServerOpaqueRef);

                for (int i = 0; i < vbdRefs.Count; i++)
                {

                    result.Add(VBD.get_uuid(connection, vbdRefs[i].ServerOpaqueRef));
                }

            }
            catch (Exception e) { }
            return result;
        }
        public string DoDiskWorkAfterCapture(string vaName)
        {


            string vdiUuid = "";
            string vbdUuid = "";

            XenRef<VBD> vbdRef = null;
            List<XenRef<VBD>> resultVbdRefs = VM.get_VBDs(session, GetVMRefbyName(vaName));
            // The capture is expected to have added exactly one VBD: with 2 native VBDs there must
            // be 3 now. Any other count is reported as a failed capture.
            if (resultVbdRefs.Count != (nativeVbds.Count + 1) || resultVbdRefs.Count == 0)
            {
                throw new ApplicationException("XenVA: Capturing procedure was failed or VBD was missed. Check XenCenter console to find VBD.");
            }
            // Picks the VBD whose UUID was not in the snapshot; if several qualified, the last one
            // seen would win.
            foreach (XenRef<VBD> vBDItem in resultVbdRefs)
            {
                if (nativeVbds.IndexOf(VBD.get_uuid(session, vBDItem)) < 0)
                {
                    vbdRef = vBDItem;
                }
            }

            vbdUuid = VBD.get_uuid(session, vbdRef);
            XenRef<VDI> refVDI = VBD.get_VDI(session, vbdRef);
            vdiUuid = VDI.get_uuid(session, refVDI);
            // Unplug comes before destroy, as in the other removal paths, and the VDI UUID is read
            // beforehand so the disk data can still be found after the VBD is gone.
            DetachVBD(vbdUuid);
            DestroyVBD(vbdUuid);
            return vdiUuid;
        }
        
        public void PrepareDiskForMount(string vaName, string vdiUuid, string bdevName)
        {
            
            // The text returned by the xe call is passed on as the UUID of the new VBD, which is
            // then plugged into the same VM.
            string vbdUuid=CreateVBD(vaName, vdiUuid,bdevName);
            AttachVBD(vaName, vbdUuid);


        }
        /// <summary>
        /// Takes the first VBD of the VDI, unplugs it through DetachVBD and destroys it. Other VBDs
        /// of the same VDI are left untouched.
        /// </summary>
        public void DoDiskWorkAfterMigrate(string vdiUuid)
        {
            XenRef<VDI> xenVdi = VDI.get_by_uuid(session, vdiUuid);


            List<XenRef<VBD>> vbds = VDI.get_VBDs(session, xenVdi);
            if (vbds.Count == 0)
                throw new ApplicationException("Error while getting VBD for a VDI uuid=" + vdiUuid);

            DetachVBD(VBD.get_uuid(session, vbds[0].ServerOpaqueRef));
            VBD.destroy(session, vbds[0].ServerOpaqueRef);


        }
        public string CreateVDI(string nameLabel, string storageRepository, long size)
        {
            try
            {
                 
                List<XenRef<SR>> xenSr = SR.get_by_name_label(session, storageRepository);


                VDI Vdi = new VDI();
                Vdi.name_label = nameLabel;
                Vdi.name_description = "Created by vConverter";

                // A size of 0 becomes 1024 * 1024 * 4, a 4 MiB placeholder; any other value is
                // used as given.
                if (size == 0) Vdi.virtual_size = (1024 * 1024 * 4);
                else Vdi.virtual_size = size;


                if (xenSr.Count > 0)
                    Vdi.SR = xenSr[0];
                else
                    throw new ApplicationException("Error while getting " + storageRepository + " repository"); ;

                // The new VDI is created sharable and writable in the first SR carrying the given
                // label.
                Vdi.sharable = true;
                Vdi.read_only = false;
            

                XenRef<VDI> newXenVdi = VDI.create(session, Vdi);

                if (newXenVdi == null)
                    throw new ApplicationException("Error while creating VDI : " + Vdi.ToString());



                return VDI.get_uuid(session, newXenVdi); ;
            }
            catch (Exception err)
            {
                Log.ErrorFormat("Error while creating VDI {0}", err.Message);
                // Every failure, including the missing-SR case above, reaches the caller as an
                // ApplicationException wrapping the original error.
                throw new ApplicationException(err.Message,err);
            }

        }

        /// <summary>
        /// Shortcut for CreateVDI with size 0, giving the 4 MiB default.
        /// </summary>
        public string PreCreateVDI(string nameLabel, string storageRepository)
        {
            return CreateVDI(nameLabel, storageRepository, 0);
        }

        //Creates VBD in VM
        public string CreateVBD(string vmName, string vdiUuid, string friendlyName)
        {
            List<XenRef<VM>> xenVa = VM.get_by_name_label(session, vmName);

            if (xenVa.Count == 0)
            {
                Log.ErrorFormat("Error while getting a VM uuid by its name {0}", vmName);
                throw new ApplicationException("Error in CreateVBD ");
            }


            // Resolves the VM name to its UUID and delegates to the xe-based creation.
            return CreateVBDbyUuids(VM.get_uuid(session, xenVa[0].ServerOpaqueRef), vdiUuid, friendlyName);

        }
        public string CreateVBDbyUuids(string vmUuid, string vdiUuid, string friendlyName)
        {



            // One xe command line with every user value passed through QuoteArg, creating a
            // bootable, sharable VBD whose device is friendlyName.
            string[] buf = { "xe " + AuthString() + " vbd-create vm-uuid=" + QuoteArg(vmUuid) + " vdi-uuid=" + QuoteArg(vdiUuid) +
                                                           " device=" + QuoteArg(friendlyName) +
                                                           " bootable=1 sharable=1" }; 
            string strResult = "";
            try
            {
                // The command runs over SSH on the VA's own address, as root with the VA root
                // password and the configured SSH port, not on the Xen host the API session uses.
                CommandLayer cLayer = new CommandLayer(xServerInfo.VaAddress, "root", xServerInfo.VaRootPassword,
                    xServerInfo.VaRootPassword, xServerInfo.SSHPort);
                Regex regex = new Regex("ERROR");


                strResult = cLayer.RunCommandRunerScript(buf);

                Log.InfoFormat("Install log:\n{0}", strResult);
                // Any occurrence of "ERROR" in the output counts as failure, even when the command
                // itself returned normally.
                if (regex.Match(strResult).Success)
                {
                    throw new ApplicationException("Error while creating VBD " + strResult);
                }
                System.Threading.Thread.Sleep(500);
                return strResult;
            }
            catch (Exception ex)
            {
                strResult = ex.Message;
                Log.ErrorFormat("Error while connecting VBD using xe {0}", strResult);
                // The output-based error thrown above is caught here too and rewrapped, so callers
                // always see ApplicationException.
                throw new ApplicationException(strResult, ex);
            }
        }

        //Destroys VBD in VM

        public void DestroyVBD(string vbdUuid)
        {
            try
            {
                XenRef<VBD> vbd = VBD.get_by_uuid(session, vbdUuid);
                // Destroys without unplugging first, so callers unplug an attached VBD beforehand,
                // as DoDiskWorkAfterCapture does through DetachVBD.
                if (vbd != null)
                    VBD.destroy(session, vbd.ServerOpaqueRef);
            }
            catch (Exception err)
            {
                Log.ErrorFormat("Error while deleting VBD {0}", err.Message);
                throw new ApplicationException(err.Message,err);
            }
        }


        /// <summary>
        /// Returns early when the VA already has DisksCount VBDs. Otherwise it removes each VBD
        /// whose device name sorts at or after AttachedDiskName (ordinal, case-insensitive) or has
        /// no device name. With AttachedDiskName xvdb, xvda is kept while xvdb and xvdc are
        /// removed. A VBD is unplugged only when it has a device name and is not empty, then
        /// destroyed, and the first failure is rethrown.
        /// </summary>
        public static void RemoveUnnecessaryDisksFromVA(XenServerInfo xenServer)
        {
            Session connection = null;
            try
            {
                connection = new Session(xenServer.Address, xenServer.VmwareSDKPort);
                System.Threading.Thread.Sleep(500);

                connection.login_with_password("root", xenServer.EsxRootPassword);
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error while establishing connection to {0} with error {1} ", xenServer.Address, ex.Message);
                throw new ApplicationException(ex.Message, ex);
            }

            List<XenRef<VBD>> resultVbdRefs = null;
            // A missing VA is reported with its configured name in the exception message.
            if (VM.get_by_name_label(connection, xenServer.VaVmName).Count > 0)
            {
                resultVbdRefs = VM.get_VBDs(connection, VM.get_by_name_label(connection, xenServer.VaVmName)[0].ServerOpaqueRef);
                if (resultVbdRefs == null)
                    throw new ApplicationException("Xen VA doesn't contain any disks! Conversion impossible!");



                if (resultVbdRefs.Count == xenServer.DisksCount)
                    return;
            }
            else
            {
                throw new ApplicationException("Cannot find VirtualAppliance: " + xenServer.VaVmName + " VM! Check its name, please.");
            }


            foreach (XenRef<VBD> vBDItem in resultVbdRefs)
            {

                string device = VBD.get_device(connection, vBDItem.ServerOpaqueRef);

                if (string.Compare(device, xenServer.AttachedDiskName, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    string.IsNullOrEmpty(device))
                {

                    string vbdUuid = VBD.get_uuid(connection, vBDItem.ServerOpaqueRef); 
                    
                    
                    try 
                    {
                        if (!string.IsNullOrEmpty(device) && ! VBD.get_empty(connection, vBDItem.ServerOpaqueRef))
                        {
                            VBD.unplug(connection, vBDItem.ServerOpaqueRef);

                        }
                    }
                    catch (Exception err)
                    {
                        Log.ErrorFormat("Error while detach VBD {0}", err.Message);
                        throw new ApplicationException(err.Message,err);
                    }

                    try
                    {
                        VBD.destroy(connection, vBDItem.ServerOpaqueRef);

                    }
                    catch (Exception err)
                    {
                        Log.ErrorFormat("Error while deleting VBD {0}", err.Message);
                        throw new ApplicationException(err.Message,err);
                    }
 
                }
            }

        }





        /// <summary>
        /// Like RemoveUnnecessaryDisksFromVA, but the VBDs to keep are the ones whose UUIDs are
        /// listed in nVbds. If the count still equals the list's count, or the VA has no VBDs, it
        /// throws instead of removing anything. Each unlisted VBD is unplugged and then destroyed,
        /// and the first failure is rethrown.
        /// </summary>
        public static void RemoveUneccesaryDisksFromVA(XenServerInfo xenServer, List<string> nVbds)
        {
            Session connection = null;
            try
            {
                connection = new Session(xenServer.Address, xenServer.VmwareSDKPort);
                System.Threading.Thread.Sleep(500);

                connection.login_with_password("root", xenServer.EsxRootPassword);
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error while establishing connection to {0} with error {1} ", xenServer.Address, ex.Message);
                throw new ApplicationException(ex.Message, ex);
            }
            // Indexing the first match throws directly when no VM has the VA name.
            List<XenRef<VBD>> resultVbdRefs = VM.get_VBDs(connection, VM.get_by_name_label(connection, xenServer.VaVmName)[0].ServerOpaqueRef);
            if (resultVbdRefs.Count == nVbds.Count || resultVbdRefs.Count == 0)
            {
                throw new ApplicationException("XenVA: Capturing procedure was failed or VBD was missed. Check XenCenter console to find VBD.");
            }
            // This block is for rejection new disks, not for destroying all paired disks. So, we find the difference and  kill the source disks
            foreach (XenRef<VBD> vBDItem in resultVbdRefs)
            {
                if (nVbds.IndexOf(VBD.get_uuid(connection, vBDItem)) < 0)
                {
                    //This disk is current VBD on VM. We should destroy it.
                    // To do this we should detach it first.

                    try
                    {
                        VBD.unplug(connection, vBDItem.ServerOpaqueRef);
                    }
                    catch (Exception err)
                    {
                        Log.ErrorFormat("Error while detach VBD {0}", err.Message);
                        throw new ApplicationException(err.Message,err);
                    }

                    try
                    {
                        VBD.destroy(connection, vBDItem.ServerOpaqueRef);

                    }
                    catch (Exception err)
                    {
                        Log.ErrorFormat("Error while deleting VBD {0}", err.Message);
                        throw new ApplicationException(err.Message,err);
                    }
                }
            }
        }


        public void AttachVBD(string vmName, string vbdUuid)
        {
            try
            {
                List<XenRef<VM>> xenVa = VM.get_by_name_label(session, vmName);


                if (xenVa.Count == 0)
                {
                    Log.ErrorFormat("Error while getting a VM uuid by its name {0}", vmName);
                    throw new ApplicationException("Error in CreateVBD ");
                }


                // A missing VM is turned into an ApplicationException above, which the catch below
                // rewraps with the same message.
                AttachVBDbyUuid(VM.get_uuid(session, xenVa[0].ServerOpaqueRef), vbdUuid);
            }
            catch (Exception err)
            {
                Log.ErrorFormat("Error while plugging VBD {0}", err.Message);
                throw new ApplicationException(err.Message, err);
            }
        }

        public void AttachVBDbyUuid(string vmUuid, string vbdUuid)
        {

            try
            {
                XenRef<VBD> vbd = VBD.get_by_uuid(session, vbdUuid);
                // Plugs the VBD, which attaches it to its VM live; the vmUuid argument is not used
                // to select it. The 500 ms pause follows the plug.
                if (vbd != null)
                    VBD.plug(session, vbd.ServerOpaqueRef);
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception err)
            {
                Log.ErrorFormat("Error while plugging VBD {0}", err.Message);
                throw new ApplicationException(err.Message,err);
            }
        }


        /// <summary>
        /// Unplugs and destroys every VBD of the VDI whose VM label matches vaVmName, ignoring
        /// case, and leaves VBDs of other VMs alone. Errors are logged at info level and swallowed,
        /// so callers are never told whether the disk was removed.
        /// </summary>
        public void DoDiskWorkAfterMount(string vaVmName, string vdiUuid)
        {
             try
            {
               
                XenRef<VDI> vdi = VDI.get_by_uuid(session, vdiUuid);
                List<XenRef<VBD>> vbds = VDI.get_VBDs(session, vdi.ServerOpaqueRef);
                
                Log.Info("Getting info of VBDs of VDI=" + vdiUuid+" count="+vbds.Count);
                for (int i = 0; i < vbds.Count; i++)
                {
                    XenRef<VM> vm =VBD.get_VM(session, vbds[i].ServerOpaqueRef);

                    string vmName = VM.get_name_label(session, vm.ServerOpaqueRef);

                    if (vmName.Equals(vaVmName, StringComparison.OrdinalIgnoreCase))
                    {

                        VBD.unplug(session, vbds[i].ServerOpaqueRef);
                        Log.Info("VBD N=" + i + " (" + vbds[i].ServerOpaqueRef + ") unplugged");
                        VBD.destroy(session, vbds[i].ServerOpaqueRef);
                        Log.Info("VBD N=" + i + " (" + vbds[i].ServerOpaqueRef + ") destroyed");
                    }


                }
            }
            catch (Exception err)
            {
                Log.Info("There was an error while unpluggind a disk with vdi=" + vdiUuid + " from VM=" + vaVmName + " :" + err.Message);
            }

        }


        /// <summary>
        /// Unplugs only, leaving the VBD record in place; DestroyVBD or VBD.destroy removes it
        /// afterwards.
        /// </summary>
        public void DetachVBD(string vbdUuid)
        {
            try
            {
                XenRef<VBD> vbd = VBD.get_by_uuid(session, vbdUuid);
                if (vbd != null)
                    VBD.unplug(session, vbd.ServerOpaqueRef);
            }
            catch (Exception err)
            {
                Log.ErrorFormat("Error while detach VBD {0}", err.Message);
                throw new ApplicationException(err.Message,err);
            }
        }
    }
}
