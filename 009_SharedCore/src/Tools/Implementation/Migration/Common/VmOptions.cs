using System;
using System.Collections.Generic;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
    /// <summary>
    /// Hardware of the virtual machine that a migration creates.
    /// </summary>
    [Serializable]
    public class VmOptions : ICloneable
    {
        /// <summary>
        /// Number of network adapters a virtual machine may get.
        /// </summary>
        public const int MaxNicCount = 4;

        private int cpuCount = 1;
        private int ramCount = 512;
        private bool createCD;
        private bool createFloppy;
        private string notes;
        private List<NicOptions> nics = new List<NicOptions>();

        /// <summary>
        /// Creates options with one processor, 512 MB and <see cref="MaxNicCount"/> network adapters,
        /// of which the first is created and connected.
        /// </summary>
        public VmOptions()
        {
            for (int i = 0; i < MaxNicCount; i++)
                nics.Add(new NicOptions());
            nics[0].CreateNet = nics[0].ConnectNet = true;
        }

        public int CpuCount
        {
            get { return cpuCount; }
            set { cpuCount = value; }
        }

        /// <summary>
        /// Gets or sets the memory size in megabytes.
        /// </summary>
        public int RamCount
        {
            get { return ramCount; }
            set { ramCount = value; }
        }

        public bool CreateCD
        {
            get { return createCD; }
            set { createCD = value; }
        }

        public bool CreateFloppy
        {
            get { return createFloppy; }
            set { createFloppy = value; }
        }

        /// <summary>
        /// Gets or sets the notes (annotation) of the virtual machine.
        /// </summary>
        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }

        public List<NicOptions> Nics
        {
            get { return nics; }
            set { nics = value; }
        }

        internal bool IsEquals(VmOptions other)
        {
            if (other == null || cpuCount != other.cpuCount || ramCount != other.ramCount || createCD != other.createCD ||
                createFloppy != other.createFloppy || notes != other.notes || nics.Count != other.nics.Count)
                return false;
            for (int i = 0; i < nics.Count; i++)
                if (!nics[i].IsEquals(other.nics[i]))
                    return false;
            return true;
        }

        #region ICloneable Members

        public object Clone()
        {
            VmOptions clone = (VmOptions)MemberwiseClone();
            clone.nics = new List<NicOptions>();
            foreach (NicOptions nic in nics)
                clone.nics.Add((NicOptions)nic.Clone());
            return clone;
        }

        #endregion
    }

    /// <summary>
    /// A network adapter of the virtual machine.
    /// </summary>
    [Serializable]
    public class NicOptions : ICloneable
    {
        private bool createNet;
        private bool connectNet;
        private string networkName;
        private TcpIpOptions tcpIpOptions = new TcpIpOptions();
        private bool useSourceIP;
        private TcpIpOptions sourceServerTcpIpOptions;

        /// <summary>
        /// MAC address of the source computer's adapter that this adapter stands for.
        /// </summary>
        public string sourceServerMac;

        /// <summary>
        /// Gets or sets whether the adapter is created.
        /// </summary>
        public bool CreateNet
        {
            get { return createNet; }
            set { createNet = value; }
        }

        /// <summary>
        /// Gets or sets whether the adapter is connected (at power on).
        /// </summary>
        public bool ConnectNet
        {
            get { return connectNet; }
            set { connectNet = value; }
        }

        /// <summary>
        /// Gets or sets the name of the network (virtual switch) the adapter is on.
        /// </summary>
        public string NetworkName
        {
            get { return networkName; }
            set { networkName = value; }
        }

        /// <summary>
        /// Gets or sets the TCP/IP settings given to the adapter in the virtual machine.
        /// </summary>
        public TcpIpOptions TcpIpOptions
        {
            get { return tcpIpOptions; }
            set { tcpIpOptions = value; }
        }

        /// <summary>
        /// Gets or sets whether the adapter takes the TCP/IP settings of the source computer's adapter.
        /// </summary>
        public bool UseSourceIP
        {
            get { return useSourceIP; }
            set { useSourceIP = value; }
        }

        /// <summary>
        /// Gets or sets the TCP/IP settings of the source computer's adapter.
        /// </summary>
        public TcpIpOptions SourceServerTcpIpOptions
        {
            get { return sourceServerTcpIpOptions; }
            set { sourceServerTcpIpOptions = value; }
        }

        internal bool IsEquals(NicOptions other)
        {
            return createNet == other.createNet && connectNet == other.connectNet && networkName == other.networkName;
        }

        #region ICloneable Members

        public object Clone()
        {
            NicOptions clone = (NicOptions)MemberwiseClone();
            clone.tcpIpOptions = tcpIpOptions?.Clone();
            return clone;
        }

        #endregion
    }
}
