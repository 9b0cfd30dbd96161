/*
 * Wraps XenAPI and SSH calls against a XenServer host for host facts, VM lookup and power control,
 * storage lookups and disk creation. Each XenAPI method opens its own Session to the server
 * address and SDK port, logs in as root with the stored root password, makes its queries and logs
 * out through Logout. Methods that act on one object use the first match when a name label matches
 * several. Failure handling differs per method: some return a default value, some log a warning
 * and carry on, and some wrap the error in an InvException or rethrow it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using XenAPI;
using System.Management;
using Zalvitec.Commands;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

namespace Dravelin.SharedCore.Xen
{
    public class XenSpecManager
    {
        /// <summary>
        /// Returns 2040 when xSi is null or no host metrics exist, and 0 when any call fails.
        /// Otherwise it returns the first host's total memory converted from bytes, e.g. 8589934592
        /// / 1024 / 1024 = 8192.
        /// </summary>
        public static int GetXenServerTotalMemory(XenServerInfo xSi)
        {
            int iMem = 2040;
            if (xSi == null)
            {
                return iMem;
            }
            Session xSession = null;
            try
            {
                xSession = new Session(xSi.Address, xSi.XenSDKPort);
                xSession.login_with_password("root", xSi.EsxRootPassword);
                List<XenRef<Host_metrics>> hostMetrics = Host_metrics.get_all(xSession);
                if (hostMetrics.Count == 0)
                {
                    return iMem;
                }
                iMem = (int)(Host_metrics.get_memory_total(xSession, hostMetrics[0].ServerOpaqueRef) / 1024 / 1024);
            }
            catch { return 0; }
            finally { Logout(xSession); }
            return iMem;
        }

        /// <summary>
        /// The result is the number of Host_cpu records on the server, with 0 for a null argument,
        /// no records or any failure.
        /// </summary>
        public static int GetXenSockets(XenServerInfo xSi)
        {
            int iSock = 0;
            if (xSi == null)
            {
                return iSock;
            }
            Session xSession = null;
            try
            {
                xSession = new Session(xSi.Address, xSi.XenSDKPort);
                xSession.login_with_password("root", xSi.EsxRootPassword);
                List<XenRef<Host_cpu>> hostCpus = Host_cpu.get_all(xSession);
                if (hostCpus.Count == 0)
                {
                    return iSock;
                }
                iSock = hostCpus.Count;
            }
            catch { return iSock; }
            finally { Logout(xSession); }
            return iSock;
        }

        /// <summary>
        /// Returns the UUID of the first host listed, or an empty string when xSi is null, no host
        /// exists or a call fails.
        /// </summary>
        public static string GetXenId(XenServerInfo xSi)
        {
            string xenId = string.Empty;
            if (xSi == null)
            {
                return xenId;
            }
            Session xSession = null;
            try
            {
                xSession = new Session(xSi.Address, xSi.XenSDKPort);
                xSession.login_with_password("root", xSi.EsxRootPassword);
                List<XenRef<Host>> hosts = Host.get_all(xSession);
                if (hosts.Count == 0)
                {
                    return xenId;
                }
                xenId = Host.get_uuid(xSession, hosts[0].ServerOpaqueRef);
            }
            catch { return xenId; }
            finally { Logout(xSession); }
            return xenId;
        }

        /// <summary>
        /// Runs cat /etc/redhat-release over SSH and returns true only when the output contains
        /// XenServer in any letter case. It uses the root password, or EsxPassword when the root
        /// password is empty.
        /// </summary>
        public static bool IsXenServerRelease(XenServerInfo xSi)
        {
            CommandLayer commandLayer = new CommandLayer(xSi.Address, "root", string.IsNullOrEmpty(xSi.EsxRootPassword)?xSi.EsxPassword:xSi.EsxRootPassword, xSi.EsxRootPassword, xSi.SSHPort);
            string output = "";
            commandLayer.RunShellCode("cat /etc/redhat-release", ref output);
            Log.InfoFormat("XenServer {0}", output);
            if (output.IndexOf("XenServer", 0, StringComparison.OrdinalIgnoreCase) < 0)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// A VM that is not found raises an exception inside the try, which is caught like any
        /// other failure. So a missing VM, a login error and a stopped VM all return false, and
        /// only the first VM with the name is checked.
        /// </summary>
        public static bool IsVmOn(string vmName, XenServerInfo xSi)
        {
            if (xSi == null)
            {
                return false;
            }
            Session xSession = null;
            try
            {
                xSession = new Session(xSi.Address, xSi.XenSDKPort);
                xSession.login_with_password("root", xSi.EsxRootPassword);
                List<XenRef<VM>> vms = VM.get_by_name_label(xSession, vmName);
                if (vms.Count == 0)
                {
                    throw (new Exception("Unable to find VM: " + vmName));
                }
                vm_power_state vmps = VM.get_power_state(xSession, vms[0].ServerOpaqueRef);
                if (vmps == vm_power_state.Running)
                {
                    return true;
                }
            }
            catch { return false; }
            finally { Logout(xSession); }
            return false;
        }

        /// <summary>
        /// True when at least one VM carries the label; a lookup or login failure also yields
        /// false.
        /// </summary>
        public static bool CheckVMExists(string checkName, XenServerInfo xSi)
        {
            if (xSi == null)
            {
                return false;
            }
            Session xSession = null;
            try
            {
                xSession = new Session(xSi.Address, xSi.XenSDKPort);
                xSession.login_with_password("root", xSi.EsxRootPassword);
                List<XenRef<VM>> vms = VM.get_by_name_label(xSession, checkName);
                if (vms.Count < 1)
                {
                    throw (new Exception("Unable to find VM: " + checkName));
                }
            }
            catch { return false; }
            finally { Logout(xSession); }
            return true;
        }
        
        /// <summary>
        /// Returns how many VMs carry the label; 0 also covers a null argument and any failure.
        /// </summary>
        public static int CheckVMNameCount(string checkName, XenServerInfo xSi)
        {
            if (xSi == null)
            {
                return 0;
            }
            Session xSession = null;
            try
            {
                xSession = new Session(xSi.Address, xSi.XenSDKPort);
                xSession.login_with_password("root", xSi.EsxRootPassword);
                List<XenRef<VM>> vms = VM.get_by_name_label(xSession, checkName);
                return vms.Count;
            }
            catch { return 0; }
            finally { Logout(xSession); }
        }

        /// <summary>
        /// Any failure here, login errors included, is logged as a not-found warning and rethrown
        /// to the caller.
        /// </summary>
        public static string GetVmUuidByName(string checkName, XenServerInfo xSi)
        {
            if (xSi == null)
            {
                return "";
            }
            string vmUuid = "";
            Session xSession = null;
            try
            {
                xSession = new Session(xSi.Address, xSi.XenSDKPort);
                xSession.login_with_password("root", xSi.EsxRootPassword);
                List<XenRef<VM>> vms = VM.get_by_name_label(xSession, checkName);
                if (vms.Count == 0)
                {
                    throw (new Exception("Unable to find VM: " + checkName));
                }
                vmUuid = VM.get_uuid(xSession, vms[0].ServerOpaqueRef);
            }
            catch
            {
                Log.Warn("VM " + checkName + " is not found.");
                throw;
            }
            finally { Logout(xSession); }
            return vmUuid;
        }

        /// <summary>
        /// Same pattern for storage repositories: true only when some SR has the name label.
        /// </summary>
        public static bool CheckDataStoreName(string checkName, XenServerInfo xSi)
        {
            if (xSi == null)
            {
                return false;
            }
            Session xSession = null;
            try
            {
                xSession = new Session(xSi.Address, xSi.XenSDKPort);
                xSession.login_with_password("root", xSi.EsxRootPassword);
                List<XenRef<SR>> sr_list = SR.get_by_name_label(xSession, checkName);
                if (sr_list.Count == 0)
                {
                    throw (new Exception("Unable to find datastore: " + checkName));
                }
            }
            catch { return false; }
            finally { Logout(xSession); }
            return true;
        }
        
        /// <summary>
        /// Builds the volume group path for the first SR with the label, e.g. SR UUID &lt;uuid&gt;
        /// gives /dev/VG_XenStorage-&lt;uuid&gt;. Any failure, including no matching SR, is
        /// rethrown as an InvException with the original as the inner exception.
        /// </summary>
        public static string GetXenSRPathfromSRLabel(string srLabel, string address, int port, string password)
        {
            Session xSession = null;
            try
            {
                xSession = new Session(address, port);
                xSession.login_with_password("root", password);
                List<XenRef<SR>> sr_list = SR.get_by_name_label(xSession, srLabel);
                if (sr_list.Count == 0)
                {
                    throw (new Exception("Datastore " + srLabel + " not found that was selected before V->V started."));
                }
                return GetXenVGPrefix() + SR.get_uuid(xSession, sr_list[0].ServerOpaqueRef);
            }
            catch (Exception e)
            {
                throw new InvException(Translator.GetString("MW_XenStoragePrecreateFailed"), e);
            }
            finally { Logout(xSession); }
        }

        /// <summary>
        /// Same lookup as above, but returns the bare SR UUID without the volume group prefix.
        /// </summary>
        public static string GetDatastoreUuidByNameLabel(string srLabel, string address, int port, string password)
        {
            Session session = null;
            try
            {
                session = new Session(address, port);
                session.login_with_password("root", password);
                List<XenRef<SR>> lSr = SR.get_by_name_label(session, srLabel);

                if (lSr.Count == 0)
                    throw new Exception("Datastore " + srLabel + " not found.");

                return SR.get_uuid(session, lSr[0].ServerOpaqueRef);
            }
            catch (Exception e)
            {
                throw new InvException(Translator.GetString("MW_XenStoragePrecreateFailed"), e);
            }
            finally { Logout(session); }
        }

        /// <summary>
        /// The two true arguments go to XenAPI's start_paused and force parameters, so the VM
        /// starts paused and is then unpaused. No matching VM does nothing, and errors are only
        /// logged.
        /// </summary>
        public static void StartVM(string vmName, ServerInfo si)
        {
            Session session = null;
            try
            {
                session = new Session(si.Address, (si as XenServerInfo).XenSDKPort);
                session.login_with_password("root", si.EsxRootPassword);
                List<XenRef<VM>> lVM = VM.get_by_name_label(session, vmName);
                if (lVM.Count > 0)
                {
                    VM.start(session, lVM[0].ServerOpaqueRef, true, true);
                    VM.unpause(session, lVM[0].ServerOpaqueRef);
                }
            }
            catch (Exception e)
            {
                Log.Warn(Translator.GetString("MW_CantLaunchVM") + e.Message);
            }
            finally { Logout(session); }
        }

        /// <summary>
        /// Hard-stops the first VM with the name; no match does nothing, and errors are only
        /// logged.
        /// </summary>
        public static void StopVM(string vmName, ServerInfo si)
        {
            Session session = null;
            try
            {
                session = new Session(si.Address, (si as XenServerInfo).XenSDKPort);
                session.login_with_password("root", si.EsxRootPassword);
                List<XenRef<VM>> lVM = VM.get_by_name_label(session, vmName);
                if (lVM.Count > 0)
                {
                    VM.hard_shutdown(session, lVM[0].ServerOpaqueRef);
                }
            }
            catch (Exception e)
            {
                Log.Warn(Translator.GetString("MW_CantStopVM") + e.Message);
            }
            finally { Logout(session); }
        }

        /// <summary>
        /// Deletes in dependency order: each attachment's VDI unless its reference is
        /// OpaqueRef:NULL, meaning no disk is attached, then the attachment, then each network
        /// interface, and last the VM. An error stops the remaining steps and is only logged, so
        /// earlier deletions stay done.
        /// </summary>
        public static void DestroyVM(string vmName, ServerInfo serverInfo)
        {
            Session session = null;
            try
            {
                session = new Session(serverInfo.Address, (serverInfo as XenServerInfo).XenSDKPort);
                session.login_with_password("root", serverInfo.EsxRootPassword);
                List<XenRef<VM>> lVM = VM.get_by_name_label(session, vmName);
                if (lVM.Count > 0)
                {
                    XenRef<VM> vm = lVM[0];
                    List<XenRef<VBD>> lVBD = VM.get_VBDs(session, vm.ServerOpaqueRef);
                    foreach (XenRef<VBD> vbd in lVBD)
                    {
                        XenRef<VDI> vdi = VBD.get_VDI(session, vbd.ServerOpaqueRef);
                        if (vdi != null && vdi.ServerOpaqueRef != "OpaqueRef:NULL")
                        {
                            VDI.destroy(session, vdi.ServerOpaqueRef);
                        }
                        VBD.destroy(session, vbd);
                    }
                    List<XenRef<VIF>> lVif = VM.get_VIFs(session, vm.ServerOpaqueRef);
                    foreach (XenRef<VIF> vif in lVif)
                    {
                        VIF.destroy(session, vif.ServerOpaqueRef);
                    }
                    VM.destroy(session, vm.ServerOpaqueRef);
                }
            }
            catch (Exception e)
            {
                Log.Warn(Translator.GetString("MW_CantDestroyVM") + e.Message);
            }
            finally { Logout(session); }
        }

        /// <summary>
        /// Resolves the VDI by UUID and destroys it; errors, including an unknown UUID, are logged
        /// and not thrown.
        /// </summary>
        public static void DestroyVDI(string vdiUuid, ServerInfo serverInfo)
        {
            Session session = null;
            try
            {
                session = new Session(serverInfo.Address, (serverInfo as XenServerInfo).XenSDKPort);
                session.login_with_password("root", serverInfo.EsxRootPassword);
                string vdiRef = (string)VDI.get_by_uuid(session, vdiUuid);
                VDI.destroy(session, vdiRef);
            }
            catch (Exception e)
            {
                Log.Warn(Translator.GetString("MW_CantDestroyVDI") + " " + e.Message);
            }            
            finally { Logout(session); }
        }

        /// <summary>
        /// Errors from logout are swallowed so that cleanup in a finally block never replaces the
        /// method's own result or exception.
        /// </summary>
        private static void Logout(Session session)
        {
            if (session == null)
            {
                return;
            }
            try { session.logout(); }
            catch { }
        }

        /// <summary>
        /// Combined in PreCreateXenStorage as /dev/VG_XenStorage-&lt;SR uuid&gt;/LV-&lt;VDI
        /// uuid&gt;.
        /// </summary>
        public static string GetXenVGPrefix()
        {
            return "/dev/VG_XenStorage-";
        }

        public static string GetXenLVPrefix()
        {
            return "LV-";
        }

        /// <summary>
        /// Returns the name labels of all networks, or null when si is null or login fails. The
        /// calls after login are outside the try, so their errors reach the caller without a
        /// logout.
        /// </summary>
        public static ArrayList GetVSwitches(ServerInfo si)
        {
            if (si == null)
            {
                return null;
            }
            ArrayList vswitches = new ArrayList();
            Session session = new Session(si.Address, si.VmwareSDKPort);
            try
            {
                session.login_with_password("root", si.EsxRootPassword);
            }
            catch
            {
                return null;
            }
            
            List<XenRef<Network>> networks = Network.get_all(session);
            for (int i = 0; i < networks.Count; i++)
            {
                vswitches.Add(Network.get_name_label(session, networks[i].ServerOpaqueRef));
            }
            Logout(session);
            return vswitches;
        }
        
        /// <summary>
        /// Creates a shared, writable VDI on the SR named by task.TargetFolder and returns its
        /// UUID, also storing the VDI's block device path in task.TargetBlockDevice.
        /// </summary>
        public static string PreCreateXenStorage(MigrationTask task, string strDescr)
        {
            Session session = null;
            try
            {
                // Cleared first so the task holds an empty path if any step below fails.
                task.TargetBlockDevice = "";
                session = new Session(task.EsxServer.Address, (task.EsxServer as XenServerInfo).XenSDKPort);
                session.login_with_password("root", task.EsxServer.EsxRootPassword);
                List<XenRef<SR>> sr_list = SR.get_by_name_label(session, task.TargetFolder);
                if (sr_list.Count == 0)
                {
                    throw new Exception("Datastore " + task.TargetFolder + " not found.");
                }

                VDI vdi = new VDI();
                vdi.name_label = task.TargetVMName;
                vdi.name_description = "Created by Converter";
                // 4 * 1024 * 1024 = 4,194,304 bytes for the initial virtual size.
                vdi.virtual_size = 4 * 1024*1024;
                vdi.SR = sr_list[0];
                vdi.sharable = true;
                vdi.read_only = false;
                XenRef<VDI> newvdi = VDI.create(session, vdi);

                // A null reference from create leaves TargetBlockDevice empty, and the method then
                // returns string.Empty.
                if (newvdi != null)
                {
                    task.TargetBlockDevice = GetXenVGPrefix() + SR.get_uuid(session, sr_list[0].ServerOpaqueRef) + "/" + GetXenLVPrefix() + VDI.get_uuid(session, newvdi.ServerOpaqueRef);
                    return VDI.get_uuid(session, newvdi.ServerOpaqueRef);
                }
            }
            catch (Exception e)
            {
                // Failures are rethrown as an InvException whose message is the translated text
                // with the original message appended.
                throw new InvException(Translator.GetString("MW_XenStoragePrecreateFailed") + " " + e.Message);
            }
            finally { Logout(session); }
            return string.Empty;
        }
    }
}
