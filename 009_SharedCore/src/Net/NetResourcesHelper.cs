/*
 * Walks the Windows network neighborhood through WNet calls wrapped by WNetWrapper, turning raw
 * resource structures into domains, computers and shared folders. Most public methods hand a
 * managed NetResource to a private helper that copies it into CoTaskMem, passes the pointer to
 * native code and frees it in a finally block. The core enumerator lists one level of children
 * and, on meeting a network entry of one provider type, descends into it instead. Enumeration
 * errors end the walk and, apart from two codes, are logged; the list gathered so far is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Dravelin.SharedCore.Common;


namespace Dravelin.SharedCore.Net
{
    /// <summary>LAN Manager helper</summary>
    public static class NetResourcesHelper
    {
        #region Private methods

        /// <summary>
        /// One 64 KB buffer per enumeration call; WNetEnumResource fills it with as many entries as
        /// fit.
        /// </summary>
        private static readonly int BufferSize = 64 * 1024;

        /// <summary>
        /// Enumerates the children of the resource at parentNetResourcePtr, or the top level when
        /// it is IntPtr.Zero, returning boxed NetResource values in an ArrayList.
        /// </summary>
        private static ArrayList GetNetResources(IntPtr parentNetResourcePtr)
        {
            ArrayList list = new ArrayList();

            try
            {
                IntPtr enumResource;
                WNetWrapper.CheckResult(WNetWrapper.WNetOpenEnum(ResourceScope.GlobalNet, ResourceType.Any, 0, parentNetResourcePtr, out enumResource));
                bool exitFlag = false;
                IntPtr bufferPtr = Marshal.AllocCoTaskMem(BufferSize);
                try
                {
                    // The loop ends only through exitFlag or an exception from a checked call; the
                    // catch below turns a Win32Exception into the normal return.
                    while (!exitFlag)
                    {
                        // A count of -1 asks for as many entries as the buffer holds; on return
                        // count and size describe what was written.
                        int count = -1;
                        int size = BufferSize; 
                        WNetWrapper.CheckResult(WNetWrapper.WNetEnumResource(enumResource, ref count, bufferPtr, ref size));
                        
                        for (int i = 0; i < count && !exitFlag; i++)
                        {
                            // Entries lie back to back at NetResourceSize strides; for example
                            // entry 3 starts 3*NetResourceSize bytes into the buffer.
                            IntPtr currentPtr = new IntPtr(bufferPtr.ToInt64() + (WNetWrapper.NetResourceSize * i));
                            NetResource netResource = (NetResource)Marshal.PtrToStructure(currentPtr, typeof(NetResource));
                            if (netResource.DisplayType == ResourceDisplayType.Network)
                            {
                                NetInfo networkInfo = new NetInfo();
                                // The structure size must be written into the struct before the
                                // call, since the native side reads it.
                                networkInfo.Structure = WNetWrapper.NetInfoSize;

                                IntPtr resultPtr = Marshal.AllocCoTaskMem(networkInfo.Structure);
                                try
                                {
                                    Marshal.StructureToPtr(networkInfo, resultPtr, false);
                                    WNetWrapper.CheckResult(WNetWrapper.WNetGetNetworkInformation(netResource.Provider, resultPtr));
                                    networkInfo = (NetInfo)Marshal.PtrToStructure(resultPtr, typeof(NetInfo));
                                }
                                finally
                                {
                                    Marshal.FreeCoTaskMem(resultPtr);
                                }

                                // For this provider type the level is skipped: the list becomes
                                // the children of this entry, replacing anything gathered so far,
                                // and enumeration stops. Network entries of other types are
                                // dropped.
                                if (networkInfo.NetType == 2)
                                {
                                    // currentPtr points into bufferPtr, which stays allocated
                                    // until the finally below, so the recursive call can still
                                    // read it.
                                    list = GetNetResources(currentPtr);
                                    exitFlag = true;
                                }
                            }
                            else
                            {
                                list.Add(netResource);
                            }
                        }
                    }
                }
                finally
                {
                    Marshal.FreeCoTaskMem(bufferPtr);
                    // The enumeration handle is closed after the buffer is freed, whether the loop
                    // ended normally or by exception.
                    WNetWrapper.CheckResult(WNetWrapper.WNetCloseEnum(enumResource));
                }
            }
            catch (Win32Exception ex)
            {
                // Codes 259 and 1208 end the walk without logging and any other code is logged; in
                // each case the Win32Exception is swallowed and the list is returned.
                if (ex.NativeErrorCode != 259)
                {
                    if (ex.NativeErrorCode != 1208)
                    {
                        Log.Error(string.Format("Couldn't enumerate network resources. Error code: {0}", ex.NativeErrorCode), ex);
                    }
                }
            }
            
            return list;
        }

        /// <summary>
        /// Asks for the parent of the resource at netResourcePtr; the buffer is sized at ten
        /// structures to leave room beyond the struct itself.
        /// </summary>
        private static NetResource GetNetResourceParent(IntPtr netResourcePtr)
        {
            IntPtr parentBuffer = IntPtr.Zero;
            try
            {
                int bufferSize = WNetWrapper.NetResourceSize * 10;
                parentBuffer = Marshal.AllocCoTaskMem(bufferSize);
                WNetWrapper.CheckResult(WNetWrapper.WNetGetResourceParent(netResourcePtr, parentBuffer, ref bufferSize));
                return (NetResource)Marshal.PtrToStructure(parentBuffer, typeof(NetResource));
            }
            finally
            {
                // FreeCoTaskMem does nothing for IntPtr.Zero, so this also runs cleanly if the
                // allocation failed.
                Marshal.FreeCoTaskMem(parentBuffer);
            }
        }

        #endregion

        #region Public methods
        private static ArrayList GetNetResources()
        {
            return GetNetResources(IntPtr.Zero);
        }

        /// <summary>
        /// Copies the managed struct to unmanaged memory because the native enumerator takes a
        /// pointer; the copy is freed once the enumeration returns.
        /// </summary>
        private static ArrayList GetNetResources(NetResource parentNetResource)
        {
            IntPtr parentNetResourcePtr = IntPtr.Zero;
            try
            {
                parentNetResourcePtr = Marshal.AllocCoTaskMem(WNetWrapper.NetResourceSize);
                Marshal.StructureToPtr(parentNetResource, parentNetResourcePtr, false);
                return GetNetResources(parentNetResourcePtr);
            }
            finally
            {
                if (parentNetResourcePtr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(parentNetResourcePtr);
                }
            }
        }

        private static NetResource GetNetResourceParent(NetResource netResource)
        {
            IntPtr netResourcePtr = IntPtr.Zero;
            try
            {
                netResourcePtr = Marshal.AllocCoTaskMem(WNetWrapper.NetResourceSize);
                Marshal.StructureToPtr(netResource, netResourcePtr, false);
                return GetNetResourceParent(netResourcePtr);
            }
            finally
            {
                if (netResourcePtr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(netResourcePtr);
                }
            }
        }

        private static NetResource GetNetResourceInformation(NetResource resource)
        {
            IntPtr buffer = Marshal.AllocCoTaskMem(BufferSize);
            int bufferSize = BufferSize;
            try
            {
                // Out parameter required by the native signature; its value is not used.
                IntPtr systemPtr; //string pointer - we don't need it with unicode
                IntPtr netResourcePtr = IntPtr.Zero;
                netResourcePtr = Marshal.AllocCoTaskMem(WNetWrapper.NetResourceSize);
                try
                {
                    Marshal.StructureToPtr(resource, netResourcePtr, false);
                    WNetWrapper.CheckResult(WNetWrapper.WNetGetResourceInformation(netResourcePtr, buffer, ref bufferSize, out systemPtr));
                }
                finally
                {
                    Marshal.FreeCoTaskMem(netResourcePtr);
                }

                // The result struct is read from the start of the 64 KB buffer before the finally
                // frees it.
                return (NetResource)Marshal.PtrToStructure(buffer, typeof(NetResource));
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
        }

        #region Shell Operation

        public static List<InvDomain> GetDomains()
        {
            List<InvDomain> result = new List<InvDomain>();
            ArrayList domains = GetNetResources();
            foreach (NetResource res in domains)
            {
                // Top-level entries with no remote name are logged and skipped instead of becoming
                // nameless domains.
                if (string.IsNullOrEmpty(res.RemoteName))
                {
                    Log.Warn("Domain name is empty.");
                    continue;
                }

                result.Add(new InvDomain(res));
            }

            return result;
        }

        public static List<InvComputer> GetComputers(InvDomain domain)
        {
            List<InvComputer> result = new List<InvComputer>();
            ArrayList resources = GetNetResources(domain.NetResource);
            foreach (NetResource res in resources)
            {
                InvComputer comp = new InvComputer(res);
                // Each computer keeps a link back to the domain it was enumerated under.
                comp.Domain = domain;
                
                result.Add(comp);
            }

            return result;
        }

        public static InvDomain GetDomain(InvComputer computer)
        {
            NetResource netResource = computer.NetResource;
            // A resource without a provider is first completed by GetNetResourceInformation, and
            // the parent lookup is given that filled-in structure.
            if (netResource.Provider == null)
            {
                NetResource resultResource = GetNetResourceInformation(netResource);
                return new InvDomain(GetNetResourceParent(resultResource));
            }
            
            return new InvDomain(GetNetResourceParent(netResource));
        }

        public static List<SharedFolder> GetSharedFolders(InvComputer computer)
        {
            List<SharedFolder> result = new List<SharedFolder>();
            // Every child of the computer becomes a SharedFolder; no filtering by type happens
            // here.
            ArrayList resources = GetNetResources(computer.NetResource);
            foreach (NetResource res in resources)
            {
                result.Add(new SharedFolder(res));
            }
            return result;
        }
        #endregion
        #endregion
    }
}
