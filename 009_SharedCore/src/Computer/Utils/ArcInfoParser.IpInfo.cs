using System.Text.RegularExpressions;

using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

namespace Dravelin.SharedCore.Computer.Utils
{
    public static partial class ArcInfoParser
    {
        /// <summary>
        /// Parse the network adapters (IP=MAC=address=mask=gateway, the addresses as hex octets split by dots,
        /// /d when DHCP) into the network adapters of the virtual machine of the task
        /// </summary>
        /// <param name="task"></param>
        /// <param name="arcInfo"></param>
        public static void ParseIpInfo(MigrationTask task, string arcInfo)
        {
            // Line endings are normalised first. Otherwise a trailing \r would be captured in the
            // gateway group, or would stop "/d" from matching at the end of the line.
            MatchCollection matches = IpRegex.Matches(Regex.Replace(arcInfo, "\r*\n", "\n"));
            // Only the first MaxNicCount IP lines are used, and further adapters are ignored. Nics
            // must already hold an entry for each index below that limit.
            for (int nc = 0; nc < matches.Count && nc < VmOptions.MaxNicCount; nc++)
            {
                Match match = matches[nc];
                NicOptions nic = task.VmOptions.Nics[nc];
                nic.CreateNet = true;
                nic.sourceServerMac = match.Groups["mac"].Value;
                nic.SourceServerTcpIpOptions = new TcpIpOptions();
                // DHCP is on only when the line ends in "/d".
                nic.SourceServerTcpIpOptions.UseDhcp = match.Groups["dhcp"].Success;
                nic.SourceServerTcpIpOptions.IpAddress = HexNumberRegex.Replace(match.Groups["address"].Value, ConvertHexNumberToDecimal);
                nic.SourceServerTcpIpOptions.SubnetMAsk = HexNumberRegex.Replace(match.Groups["mask"].Value, ConvertHexNumberToDecimal);
                nic.SourceServerTcpIpOptions.DefaultGateway = HexNumberRegex.Replace(match.Groups["gateway"].Value, ConvertHexNumberToDecimal);
            }
        }
    }
}
