/*
 * Runs ArcInfo work as InvBackgroundTask subclasses, each keeping the target computer in a field
 * for PerformTask to use. ArcinfoBackgroundTask stores the computer and shows a modal
 * InvBackgroundTaskForm built around itself. Its PerformTask writes the helper's text into a
 * field, which GetArcInfo returns after the dialog closes. UpdateInstalledSoftwareTask passes
 * itself to InvBackgroundTaskRunner.Execute, and its PerformTask parses installed software into
 * the computer.
 */
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.ArcInfo;
using Dravelin.SharedGui.Common.Background;
using Dravelin.SharedGui.Forms.Specialized;
using System.Windows.Forms;

namespace Dravelin.Valmezo.Client.Tools.Implements
{
    internal class ArcinfoBackgroundTask : InvBackgroundTask
    {
        InvComputer computer;
        readonly IWin32Window control;
        string result;

        public ArcinfoBackgroundTask(IWin32Window control)
        {
            this.control = control;
        }

        public string GetArcInfo(InvComputer computer)
        {
            this.computer = computer;
            // The field is assigned before this check, and a null computer returns at once without
            // showing any form.
            if (computer == null)
                return null;

            var frm = new InvBackgroundTaskForm(this);
            frm.Initialize();
            // With no owner window the dialog is centred on the screen; otherwise it is shown
            // modal to the given owner.
            if (control == null)
            {
                frm.StartPosition = FormStartPosition.CenterScreen;
                frm.ShowDialog();
            }
            else
                frm.ShowDialog(control);
            // Null here can come from a helper failure that was logged rather than thrown.
            return result;
        }

        #region InvBackgroundTask members

        public override void PerformTask()
        {
            result = ArcInfoHelper.GetArcInfo(computer);
        }

        #endregion
    }
    internal class UpdateInstalledSoftwareTask : Dravelin.SharedGui.Common.Background.InvBackgroundTask
    {
        private Dravelin.SharedCore.Net.InvComputer computer;

        public override void PerformTask()
        {
            Implements.ArcInfoHelper.GetInstalledSoftware(computer);
        }
        public override string Description
        {
            get { return Dravelin.SharedCore.Common.Translator.GetString(typeof(UpdateInstalledSoftwareTask), "Description"); }
        }
        public void Update(Dravelin.SharedCore.Net.InvComputer computer)
        {
            // A null computer starts nothing and leaves the previously stored computer unchanged.
            if (computer != null)
            {
                this.computer = computer;
                Dravelin.SharedGui.Common.Background.InvBackgroundTaskRunner.Execute(this, null);
            }
        }
    }
}
