using System;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
    /// <summary>
    /// TCP/IP settings of a network adapter: obtained by DHCP, or a fixed address, mask, gateway and DNS servers.
    /// </summary>
    [Serializable]
    public class TcpIpOptions
    {
        /// <summary>
        /// DHCP is on by default. The fixed address, mask, gateway and DNS fields start null.
        /// </summary>
        private bool useDhcp = true;
        private string ipAddress;
        private string subnetMask;
        private string defaultGateway;
        private string preferredDns;
        private string alternateDns;

        /// <summary>
        /// Gets or sets whether the address (and DNS servers) are obtained by DHCP.
        /// </summary>
        public bool UseDhcp
        {
            get { return useDhcp; }
            set { useDhcp = value; }
        }

        public string IpAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }

        public string SubnetMAsk
        {
            get { return subnetMask; }
            set { subnetMask = value; }
        }

        public string DefaultGateway
        {
            get { return defaultGateway; }
            set { defaultGateway = value; }
        }

        public string PreferredDns
        {
            get { return preferredDns; }
            set { preferredDns = value; }
        }

        public string AlternateDns
        {
            get { return alternateDns; }
            set { alternateDns = value; }
        }

        public TcpIpOptions Clone()
        {
            // The shallow copy is complete here because every field is a bool or an immutable
            // string.
            return (TcpIpOptions)MemberwiseClone();
        }
    }
}
