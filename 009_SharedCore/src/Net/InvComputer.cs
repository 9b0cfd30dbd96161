/*
 * Models a network computer for inventory and migration: its name, address, domain, disk layout,
 * OS and installed products, plus queries over its disk tree. The string constructor turns a host
 * name or IP into FullName, which derives the short upper-case name. It then fills the inherited
 * netResource with a share path made of two backslashes and that name or address. IpAddress
 * resolves through DNS on every read unless a literal address was given, and Available and Local
 * build on it. Disk queries walk PhysicalDisks and each disk's LogicalDisks, filtering on flags of
 * the logical disks. Clone copies the physical disk list so the copy can be edited separately.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.Net;
using System.Xml.Serialization;

namespace Dravelin.SharedCore.Net
{
    [Serializable]
    public class InvComputer: NetObject, ICloneable
    {
        public InvComputer(NetResource netResource)
            : base(netResource)
        {
        }

        /// <summary>
        /// Set only when the constructor receives a literal IP; IpAddress then returns it without a
        /// DNS lookup.
        /// </summary>
        readonly IPAddress customIpAddress;

        private string uniqueId;

        /// <summary>
        /// Leading backslashes are removed first, so \\srv01 and srv01 give the same result. A
        /// literal IP is kept as given. Any other text is resolved through DNS, and the returned
        /// host name becomes FullName; no exception from that lookup is caught here.
        /// </summary>
        public InvComputer(string nameOrIpAddress)
            : base(default(NetResource))
        {
            nameOrIpAddress = nameOrIpAddress.TrimStart('\\');

            IPAddress ipAddress;
            if (IPAddress.TryParse(nameOrIpAddress, out ipAddress))
            {
                this.customIpAddress = ipAddress;
                this.FullName = nameOrIpAddress;
            }
            else
            {
                this.FullName = System.Net.Dns.Resolve(nameOrIpAddress).HostName;
            }

            netResource.Scope = ResourceScope.GlobalNet;
            netResource.Type = ResourceType.Any;
            netResource.DisplayType = ResourceDisplayType.Server;
            netResource.Usage = ResourceUsage.Connectable;
            netResource.LocalName = null;
            netResource.RemoteName = string.Format(@"\\{0}", string.IsNullOrEmpty(name) ? IpAddress.ToString() : name);
            netResource.Comment = string.Empty;
            netResource.Provider = null;
        }

        public string UniqueId
        {
            get { return uniqueId; }
            set { uniqueId = value; }
        }

        string fullName;
        string name;
        InvDomain domain;
        Dravelin.SharedCore.Computer.PhysicalDisksList physicalDisks;
        Dravelin.SharedCore.Computer.OsInfo currentOs;
        List<string> systemDisks;
        Dravelin.SharedCore.Computer.HalType halType = Dravelin.SharedCore.Computer.HalType.Undefined;
        List<Dravelin.SharedCore.Computer.InstalledProduct> installedProducts;
        int ramCount;
        /// <summary>
        /// cpuCount starts at 1, while ramCount starts at 0.
        /// </summary>
        int cpuCount = 1;

        /// <summary>
        /// The getter falls back to Name when nothing was set. The setter derives name only for
        /// non-IP text: it takes the part before the first dot and upper-cases it, so
        /// srv01.corp.local gives SRV01. An IP leaves name untouched.
        /// </summary>
        private string FullName
        {
            get
            {
                if (fullName == null)
                {
                    fullName = Name;
                }

                return fullName;
            }
            set
            {
                fullName = value;

                IPAddress ip;
                if (!IPAddress.TryParse(fullName, out ip))
                {
                    name = fullName;

                    int delimiterPos = name.IndexOf('.');
                    if (delimiterPos != -1)
                    {
                        name = name.Substring(0, delimiterPos);
                    }

                    name = name.ToUpper();
                }
            }
        }

        /// <summary>
        /// Filled lazily from the base name when no FullName has set it, so \\srv01 becomes SRV01.
        /// Once set, the value is kept, and later changes to the base name are not picked up.
        /// </summary>
        public override string Name
        {
            get
            {
                if (name == null && RemoteName != null)
                {
                    name = RemoteName.TrimStart('\\').ToUpper();
                }

                return name;
            }
        }

        /// <summary>
        /// Exposes the inherited name unchanged; Name is the trimmed, upper-cased form of it.
        /// </summary>
        public string RemoteName
        {
            get { return base.Name; }
        }

        public InvDomain Domain
        {
            get { return domain; }
            set { domain = value; }
        }

        public Dravelin.SharedCore.Computer.PhysicalDisksList PhysicalDisks
        {
            get { return physicalDisks; }
            set { physicalDisks = value; }
        }

        /// <summary>
        /// Runs a DNS query by Name on every read unless customIpAddress is set, and uses only the
        /// first returned address. Socket and argument errors are logged and swallowed. When no
        /// address is found, the result is IPAddress.None rather than null.
        /// </summary>
        public IPAddress IpAddress
        {
            get
            {
                IPAddress[] ipAddresses = null;

                try
                {
                    ipAddresses = customIpAddress != null ?
                                  new[] { customIpAddress } :
                                  Dns.GetHostAddresses(Name);
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    Common.Log.ErrorFormat("Failed to get IpAddress for machine {0}", Name);
                    Common.Log.Error(e);
                }
                catch(ArgumentException e)
                {
                    Common.Log.ErrorFormat("Failed to get IpAddress for machine {0}", Name);
                    Common.Log.Error(e);
                }

                return ipAddresses != null && ipAddresses.Length > 0 ? ipAddresses[0] : IPAddress.None;
            }
        }

        public bool Available
        {
            get
            {
                // The fallback returns the IPAddress.None instance itself, so this reference
                // comparison recognises a failed lookup.
                return IpAddress != IPAddress.None;
            }
        }

        public Dravelin.SharedCore.Computer.OsInfo CurrentOs
        {
            get { return currentOs; }
            set { currentOs = value; }
        }

        public List<string> SystemDisks
        {
            get
            {
                // Creates an empty list on first read so callers can add to it directly; this also
                // makes the field non-null for FindBootableOsDisks.
                if (systemDisks == null)
                {
                    systemDisks = new List<string>();
                }

                return systemDisks;
            }
            set { systemDisks = value; }
        }

        public Dravelin.SharedCore.Computer.HalType HalType
        {
            get { return halType; }
            set { halType = value; }
        }

        public List<Dravelin.SharedCore.Computer.InstalledProduct> InstalledProducts
        {
            get
            {
                if (installedProducts == null)
                {
                    installedProducts = new List<Dravelin.SharedCore.Computer.InstalledProduct>();
                }

                return installedProducts;
            }
            set { installedProducts = value; }
        }

        /// <summary>
        /// Stored in LoginsCache.Current with this computer as the key. Every assignment also calls
        /// Save, so setting it repeatedly saves each time.
        /// </summary>
        public virtual Dravelin.SharedCore.Security.InvLogin CachedLogin
        {
            get { return Dravelin.SharedCore.Security.LoginsCache.Current[this]; }
            set
            {
                Dravelin.SharedCore.Security.LoginsCache.Current[this] = value;
                Dravelin.SharedCore.Security.LoginsCache.Current.Save();
            }
        }

        /// <summary>
        /// Resolves the local host name on each read and returns only its first address, or
        /// IPAddress.None when none comes back.
        /// </summary>
        static IPAddress LocalIpAddress
        {
            get
            {
                IPAddress[] localIpAddresses = Dns.GetHostAddresses(Dns.GetHostName());
                return localIpAddresses != null && localIpAddresses.Length > 0 ?
                       localIpAddresses[0] :
                       IPAddress.None;
            }
        }

        /// <summary>
        /// True only when this machine's first resolved address equals the local host's first
        /// address under IPAddress.Equals. A machine matching only through another of its addresses
        /// reports false.
        /// </summary>
        public bool Local
        {
            get
            {
                IPAddress curIpAddress = IpAddress;
                return curIpAddress != null &&
                       curIpAddress != IPAddress.None &&
                       curIpAddress.Equals(LocalIpAddress);
            }
        }

        /// <summary>
        /// Collects, from every physical disk, the logical disks whose Migrate flag is set. A null
        /// disk list gives an empty result, and a physical disk with a null logical list is
        /// skipped.
        /// </summary>
        public Dravelin.SharedCore.Computer.LogicalDisksList DisksForMigration
        {
            get
            {
                Dravelin.SharedCore.Computer.LogicalDisksList res = new Dravelin.SharedCore.Computer.LogicalDisksList();

                if (physicalDisks == null)
                {
                    return res;
                }

                foreach (Dravelin.SharedCore.Computer.PhysicalDisk pDisk in physicalDisks)
                {
                    if (pDisk.LogicalDisks == null)
                    {
                        continue;
                    }

                    foreach (Dravelin.SharedCore.Computer.LogicalDisk lDisk in pDisk.LogicalDisks)
                    {
                        if (lDisk.Migrate)
                        {
                            res.Add(lDisk);
                        }
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// Same walk as DisksForMigration, but it selects logical disks flagged
        /// ContainsOsToMigrate.
        /// </summary>
        public Dravelin.SharedCore.Computer.LogicalDisksList DisksForOsMigration
        {
            get
            {
                Dravelin.SharedCore.Computer.LogicalDisksList res = new Dravelin.SharedCore.Computer.LogicalDisksList();

                foreach (Dravelin.SharedCore.Computer.PhysicalDisk pDisk in physicalDisks)
                {
                    foreach (Dravelin.SharedCore.Computer.LogicalDisk lDisk in pDisk.LogicalDisks)
                    {
                        if (lDisk.ContainsOsToMigrate)
                        {
                            res.Add(lDisk);
                        }
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// Compares the upper-cased file system name, so ntfs and NTFS both match; it returns at
        /// the first hit.
        /// </summary>
        public bool HasNtfsDisksForMigration
        {
            get
            {
                foreach (Dravelin.SharedCore.Computer.LogicalDisk disk in DisksForMigration)
                {
                    if (disk.FileSystem.ToUpper() == "NTFS")
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Lists logical disks that report ContainsOs, skipping null lists the same way
        /// DisksForMigration does.
        /// </summary>
        public Dravelin.SharedCore.Computer.LogicalDisksList DisksWithOs
        {
            get
            {
                Dravelin.SharedCore.Computer.LogicalDisksList result = new Dravelin.SharedCore.Computer.LogicalDisksList();

                if (physicalDisks == null)
                {
                    return result;
                }

                foreach (Dravelin.SharedCore.Computer.PhysicalDisk pDisk in physicalDisks)
                {
                    if (pDisk.LogicalDisks == null)
                    {
                        continue;
                    }

                    foreach (Dravelin.SharedCore.Computer.LogicalDisk lDisk in pDisk.LogicalDisks)
                    {
                        if (lDisk.ContainsOs)
                        {
                            result.Add(lDisk);
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Reads the systemDisks field, not the SystemDisks property, so a list that was never
        /// assigned or read yields an empty result. With exactly one system disk, each logical disk
        /// of that name on any physical disk is returned without checking its OS. With two or more,
        /// a disk is returned only if it contains an OS whose version equals os. An empty list
        /// takes the second branch and returns nothing.
        /// </summary>
        public Dravelin.SharedCore.Computer.LogicalDisksList FindBootableOsDisks(Dravelin.SharedCore.Computer.OsVersion os)
        {
            Dravelin.SharedCore.Computer.LogicalDisksList res = new Dravelin.SharedCore.Computer.LogicalDisksList();

            if (systemDisks == null)
            {
                Common.Log.Info("System = null");
                return res;
            }

            if (systemDisks.Count == 1)
            {
                Common.Log.Info("System Disks Count = 1");
                foreach (Dravelin.SharedCore.Computer.PhysicalDisk pDisk in physicalDisks)
                {
                    Dravelin.SharedCore.Computer.LogicalDisk bootDisk = pDisk.LogicalDisks.FindLogicalDisk(systemDisks[0]);
                    if (bootDisk != null)
                    {
                        res.Add(bootDisk);
                        Common.Log.InfoFormat("FindBootableOsDisks = {0}", bootDisk.Name);
                    }
                }
            }
            else
            {
                for (int i = 0; i < systemDisks.Count; ++i)
                {
                    Common.Log.InfoFormat("System Disks Count = {0}", systemDisks.Count);
                    foreach (Dravelin.SharedCore.Computer.PhysicalDisk pDisk in physicalDisks)
                    {
                        Dravelin.SharedCore.Computer.LogicalDisk bootDisk = pDisk.LogicalDisks.FindLogicalDisk(systemDisks[i]);
                        if (bootDisk != null && bootDisk.ContainsOs && bootDisk.OsInfo.Version == os)
                        {
                            res.Add(bootDisk);
                            Common.Log.InfoFormat("Adding FindBootableOsDisks {0}", bootDisk.Name);
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Base defaults: no error text, usable as both source and target, no extra command-line
        /// parameters; derived types can override them.
        /// </summary>
        public virtual string GetSourceErrorMessage()
        {
            return null;
        }

        public virtual string GetTargetErrorMessage()
        {
            return null;
        }

        public virtual bool CanBeSource()
        {
            return true;
        }

        public virtual bool CanBeTarget()
        {
            return true;
        }

        public virtual string GetSpecificCommandLineParameters()
        {
            return null;
        }

        public int RamCount
        {
            get { return ramCount; }
            set { ramCount = value; }
        }

        public int CpuCount
        {
            get { return cpuCount; }
            set { cpuCount = value; }
        }

        /// <summary>
        /// Equality compares Name only, as an ordinal string comparison. Objects with null names
        /// are never equal, not even to themselves. Names set through FullName are upper-cased, so
        /// case differences in the input are removed there.
        /// </summary>
        public override bool Equals(object obj)
        {
            InvComputer comp = obj as InvComputer;

            return comp != null &&
                   this.Name != null &&
                   comp.Name != null &&
                   this.Name.Equals(comp.Name);
        }

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone is shallow, and only the physical disk list is cloned in turn. The
        /// systemDisks and installedProducts lists, the domain and currentOs stay shared between
        /// the original and the copy.
        /// </summary>
        public object Clone()
        {
            InvComputer clone = (InvComputer)MemberwiseClone();

            if (physicalDisks != null)
            {
                clone.physicalDisks = (Dravelin.SharedCore.Computer.PhysicalDisksList)physicalDisks.Clone();
            }

            return clone;
        }

        #endregion
    }
}
