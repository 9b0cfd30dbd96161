/*
 * Wraps single operations against an ESX host's SDK endpoint over https. Each method creates its
 * own ESXController, connects as root with si.EsxRootPassword, makes its calls and disconnects, so
 * no connection is kept between calls. A failed connect is reported differently per method: false,
 * null or a default value, and several methods also write into the ServerInfo they receive. Only
 * some methods catch exceptions; the rest let controller errors reach the caller.
 */
using System;
using System.Collections.Generic;
using Dravelin.SharedCore.ESX;
using RemoteControllUtils;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Common;
using System.Collections;

namespace Dravelin.SharedCore.Utils
{
    public class EsxApi
    {
        /// <summary>
        /// Connects as root and creates the si.EsxLogin account. Any exception, including one from
        /// connect, is logged with its message and turned into false.
        /// </summary>
        public bool CreateUser(ServerInfo si)
        {
            try
            {
                ESXController conn = new ESXController();

                if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword)) { return false; }

                conn.createUser(si.EsxLogin, si.EsxPassword, "", true);
                conn.disconect();
                return true;
            }
            catch (Exception e)
            {
                Log.Error("Failed to create user " + si.EsxLogin + e.Message);
                return false;
            }
        }

        public int GetEsxServerTotalMemory(ServerInfo si)
        {
            // Returned unchanged if the connect fails or any exception occurs; otherwise it is
            // replaced by the host's maxMemMBOptimalPerf.
            int maxMemMBOptimalPerf = 2040;
            try
            {
                var conn = new ESXController();

                if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword)) { return maxMemMBOptimalPerf; }

                var hostConfigTarget = conn.getConfigTargetForHost();
                maxMemMBOptimalPerf = hostConfigTarget.maxMemMBOptimalPerf;
                conn.disconect();
            }
            catch { }

            return maxMemMBOptimalPerf;
        }

        /// <summary>
        /// Returns null when the connect fails, but an empty list when the host reports no
        /// networks, so callers must handle both. Only accessible networks are added, by name.
        /// </summary>
        public ArrayList GetVSwitches(ServerInfo si)
        {
            ESXController conn = new ESXController();

            if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
            {
                return null;
            }

            VimApi.ConfigTarget configTarget = conn.getConfigTargetForHost();
            ArrayList vswitches = new ArrayList();
            
            if (configTarget.network != null)
            {
                for (int i = 0; i < configTarget.network.Length; ++i)
                {
                    VimApi.VirtualMachineNetworkInfo vmni = configTarget.network[i];
                    VimApi.NetworkSummary nws = vmni.network;

                    if (!nws.accessible)
                    {
                        continue;
                    }

                    vswitches.Add(nws.name);
                }

            }

            conn.disconect();
            return vswitches;
        }

        /// <summary>
        /// On success, UniqueId gets the host id without hyphens (ab-12-cd becomes ab12cd), and
        /// VaUuid gets the UUID of the VM named si.VaVmName. On a failed connect, UniqueId is
        /// cleared and VaUuid is left as it was.
        /// </summary>
        public bool UpdateEsxUuid(ServerInfo si)
        {
            ESXController conn = new ESXController();
            Log.InfoFormat("Connecting to ESX https://{0}/sdk with root password...", si.Address);
            if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
            {
                Log.Warn("...failed");
                si.UniqueId = string.Empty;
                return false;
            }

            si.UniqueId = conn.GetEsxId().Replace("-", "");
            si.VaUuid = conn.GetVmUuid(si.VaVmName);
            conn.disconect();

            Log.Info("...done");
            return true;
        }

        /// <summary>
        /// Stores the host's CPU count in si.CpuCount, or 0 when the connect fails.
        /// </summary>
        public bool UpdateEsxSockets(ServerInfo si)
        {
            ESXController conn = new ESXController();
            Log.InfoFormat("Connecting to ESX https://{0}/sdk with root password...", si.Address);
            if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
            {
                Log.Warn("...failed");
                si.CpuCount = 0;
                return false;
            }

            si.CpuCount = conn.GetEsxCpuCount();
            conn.disconect();

            Log.Info("...done");
            return true;
        }

        /// <summary>
        /// Returns 1 for a null si or a failed connect. The failure path also sets si.CpuCount to
        /// 0, replacing any value stored earlier by UpdateEsxSockets.
        /// </summary>
        public int GetEsxLogicalCpus(ServerInfo si)
        {
            int logicalCpuCount = 1;
            if (si == null)
            {
                return logicalCpuCount;
            }

            ESXController conn = new ESXController();
            Log.InfoFormat("Connecting to ESX https://{0}/sdk with root password...", si.Address);

            if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
            {
                Log.Warn("...failed");
                si.CpuCount = 0;
                return logicalCpuCount;
            }

            logicalCpuCount = conn.GetEsxLogicalCpuCount();
            conn.disconect();

            Log.Info("...done");
            return logicalCpuCount;
        }

        /// <summary>
        /// Falls back to 3.0.1 for a null si or a failed connect, and on that failure also zeroes
        /// si.CpuCount, as GetEsxLogicalCpus does.
        /// </summary>
        public string GetEsxApiVersion(ServerInfo si)
        {
            string apiVersion = "3.0.1";
            if (si == null) { return apiVersion; }

            ESXController conn = new ESXController();
            Log.InfoFormat("Connecting to ESX https://{0}/sdk with root password...", si.Address);

            if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
            {
                Log.Warn("...failed");
                si.CpuCount = 0;
                return apiVersion;
            }

            apiVersion = conn.GetEsxApiVersion();
            conn.disconect();

            Log.Info("...done");
            return apiVersion;
        }

        /// <summary>
        /// Only tests that the root connect succeeds; no other host call is made.
        /// </summary>
        public bool IsEsx(ServerInfo si)
        {
            ESXController conn = new ESXController();
            Log.InfoFormat("Connecting to ESX https://{0}/sdk with root password...", si.Address);
            if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
            {
                Log.Warn("...failed");
                return false;
            }

            conn.disconect();

            Log.Info("...done");
            return true;
        }

        /// <summary>
        /// A failed connect also returns false, so false does not prove the VM is off.
        /// </summary>
        public bool IsVmOn(String vmName, ServerInfo si)
        {
            ESXController conn = new ESXController();
            Log.InfoFormat("Connecting to ESX https://{0}/sdk with root password...", si.Address);
            if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
            {
                Log.Warn("...failed");
                return false;
            }

            bool res = conn.CheckIsVMOn(vmName);
            conn.disconect();

            Log.Info("...done");

            return res;
        }

        /// <summary>
        /// The datastore folder is the first path segment after /vmfs/volumes/, so
        /// /vmfs/volumes/ds1/vm1/vm1.vmx gives ds1. This runs before connecting, so a path with no
        /// slash after that prefix throws. The VM is then removed and its folder cleaned, and true
        /// is returned whatever those calls do.
        /// </summary>
        public bool OverwritingVM(String targetFile, String vmName, ServerInfo si)
        {
            String targetFolder = targetFile.Replace(@"/vmfs/volumes/", "");
            targetFolder = targetFolder.Remove(targetFolder.IndexOf('/'));

            ESXController conn = new ESXController();
            Log.InfoFormat("Connecting to ESX https://{0}/sdk with root password...", si.Address);
            if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
            {
                Log.Warn("...failed");
                return false;
            }

            Log.Info("Deleting VM" + vmName + "...");
            conn.removeVM(vmName);
            conn.CleanFolder(targetFolder, vmName);
            conn.disconect();

            Log.Info("...done");
            return true;
        }

        /// <summary>
        /// Exceptions from the unplug are logged and leave the result false; the connection is
        /// still closed before returning.
        /// </summary>
        public bool UnplugDiskByName(String vmName, String fileName, ServerInfo si, bool sendProcSignal)
        {
            ESXController conn = new ESXController();
            Log.InfoFormat("Connecting to ESX https://{0}/sdk with root password...", si.Address);
            if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
            {
                Log.Warn("...failed");
                return false;
            }

            bool result = false;
            try
            {
                result = conn.UnplugDiskByName(vmName, fileName, sendProcSignal);
            }
            catch (Exception)
            {
                Log.Info("Error while unpligging block device " + fileName + " from VM " + vmName);
            }

            conn.disconect();

            Log.Info("...done");

            return result;
        }

        /// <summary>
        /// Same pattern as UnplugDiskByName: exceptions from DeleteVirtualDisk are logged, the
        /// result stays false, and disconect still runs.
        /// </summary>
        public bool DeleteDisk(String vmName, String targetFolder, String fileName, ServerInfo si)
        {
            ESXController conn = new ESXController();
            Log.InfoFormat("Connecting to ESX https://{0}/sdk with root password...", si.Address);
            if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
            {
                Log.Warn("...failed");
                return false;
            }

            bool result = false;
            try
            {
                result = conn.DeleteVirtualDisk(vmName, targetFolder, fileName);
            }
            catch (Exception)
            {
                Log.Info("Error while deleting block device " + fileName + " from VM " + vmName);
            }
            conn.disconect();

            Log.Info("...done");

            return result;
        }

        /// <summary>
        /// Returns false both for a failed connect and for a missing VM.
        /// </summary>
        public bool IsVmExists(String vmName, ServerInfo si)
        {
            ESXController conn = new ESXController();
            Log.InfoFormat("Connecting to ESX https://{0}/sdk with root password...", si.Address);
            if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
            {
                Log.Warn("...failed");
                return false;
            }

            bool res = conn.CheckVMName(vmName);
            conn.disconect();

            Log.Info("...done");
            return res;
        }

        /// <summary>
        /// Disconnects after InstallVTools whether it succeeds or fails. Any exception, including
        /// one from connect, gives false.
        /// </summary>
        public bool InstallVmwareToolsFromEsx(ServerInfo si, String VmName)
        {

            ESXController conn = new ESXController();

            try
            {
                if (!conn.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
                    return false;

                if (!conn.InstallVTools(VmName))
                {
                    conn.disconect();
                    return false;
                }

                conn.disconect();
            }
            catch
            {
                return false;
            }
            return true;
        }
    }

}
