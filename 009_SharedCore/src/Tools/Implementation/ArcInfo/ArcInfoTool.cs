using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Utils;

namespace Dravelin.SharedCore.Tools.Implementation.ArcInfo
{
    /// <summary>
    /// The ARC info tool (vcarcinfo.exe): run on a Windows computer, it writes to its standard output the computer's
    /// partitions with their ARC paths, its id, network adapters, memory and processors, or its installed software.
    /// </summary>
    public class ArcInfoTool : InvTool
    {
        public ArcInfoTool() : base(new InvToolSettings(InvUtility.ArcInfoTool))
        {
        }

        /// <summary>
        /// Gets the ARC info of the computer (see <see cref="Dravelin.SharedCore.Computer.Utils.ArcInfoParser"/>).
        /// </summary>
        /// <param name="computer">The computer; a remote one is reached with its cached login.</param>
        /// <exception cref="InvToolException">The tool failed.</exception>
        public string GetArcInfo(InvComputer computer)
        {
            // Without arguments the tool writes the ARC info.
            return Run(computer, null);
        }

        /// <summary>
        /// Gets the list of the software installed on the computer, one product a line.
        /// </summary>
        /// <param name="computer">The computer; a remote one is reached with its cached login.</param>
        /// <exception cref="InvToolException">The tool failed.</exception>
        public string GetInstalledSoftware(InvComputer computer)
        {
            return Run(computer, new CommandLineBuilder().AppendParamKey("software").ToString());
        }

        /// <summary>
        /// Runs the tool with its output redirected, reads the output and waits for the tool to end.
        /// </summary>
        private string Run(InvComputer computer, string commandLine)
        {
            if (computer.Local)
            {
                ToolLauncher.LaunchLocalTool(Settings.ExecutableFile, commandLine, true);
            }
            else
            {
                ToolLauncher.LaunchRemoteTool(computer, computer.CachedLogin, Settings.ExecutableFile, ToolAdditionalFiles, commandLine, true);
            }
            // The output is read before waiting for exit; with redirected output, waiting first
            // can hang once the tool fills the pipe.
            string output = ToolLauncher.ReadStandardOutput();
            int exitCode = ToolLauncher.WaitForExitTool();
            // Any exit code other than Success throws with that code, and the output read is
            // dropped.
            if (exitCode != (int)InvToolExitCode.Success)
            {
                throw new InvToolException(exitCode);
            }
            return output;
        }
    }
}
