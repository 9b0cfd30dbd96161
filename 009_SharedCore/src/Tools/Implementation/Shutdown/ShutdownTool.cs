/*
 * Runs the shutdown utility on a remote computer to power it off or restart it, turning three
 * flags into command-line switches. Shutdown and Reboot set the mode, force a forced shutdown,
 * turn off user impersonation, and then build the arguments and launch the tool.
 */
using Dravelin.SharedCore.Utils;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedCore.Tools.Implementation.Shutdown
{
    public class ShutdownTool : InvTool
    {
        private bool force, forcehung, reboot;

        /// <summary>
        /// Shutdown and Reboot both set force to true, so a false value set here is overwritten
        /// before the command line is built.
        /// </summary>
        public bool Force
        {
            get { return force; }
            set { force = value; }
        }
        public bool ForceHung
        {
            get { return forcehung; }
            set { forcehung = value; }
        }
        
        public ShutdownTool(): base(new InvToolSettings(InvUtility.ShutdownTool))
        {
        }

        /// <summary>
        /// Keys are appended in a fixed order. For example, Reboot with ForceHung set yields
        /// reboot, force and forcehung, while Shutdown without ForceHung yields only force.
        /// </summary>
        private string BuildComandLine()
        {
            CommandLineBuilder cmdLine = new CommandLineBuilder();
            if (reboot)
            {
                cmdLine.AppendParamKey("reboot");
            }
            if (force)
            {
                cmdLine.AppendParamKey("force");
            }
            if (forcehung)
            {
                cmdLine.AppendParamKey("forcehung");
            }
            return cmdLine.ToString();
        }

        public void Shutdown(Net.InvComputer computer)
        {
            reboot = false;
            force = true;
            ToolLauncher.ImpersonateUser = false;
            LaunchRemoteTool(computer, BuildComandLine());
        }
        public void Reboot(Net.InvComputer computer)
        {
            reboot = true;
            force = true;
            ToolLauncher.ImpersonateUser = false;
            LaunchRemoteTool(computer, BuildComandLine());
        }
    }
}
