/*
 * Runs the wizard for a new migration task: WizardCache holds the task the form edits, so it is
 * seeded before the form is built and cleared afterwards; Cancel yields null.
 */
#region

using System.Windows.Forms;

using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

#endregion

namespace Dravelin.Valmezo.Client.Gui.Wizard
{
    static class WizardManager
    {
        public static MigrationTask ConfigureNewMigrationTask(Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationMode mode)
        {
            WizardCache.Task = new MigrationTask(mode);
            WizardForm form = new WizardForm();
            form.Initialize();
            MigrationTask task = (form.ShowDialog() == DialogResult.OK) ? WizardCache.Task : null;
            WizardCache.Clear();
            return task;
        }
    }
}
