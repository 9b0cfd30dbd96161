/*
 * Dialog that shows one migration task's properties in an embedded migration properties control,
 * with a Close button that also serves as the cancel button.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Dravelin.Valmezo.Client.Gui.Main.Migration;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms {
    public partial class TaskDetailsForm : InvForm {
        MigrationTask task;

        private TaskDetailsForm() {
            this.InitializeComponent();
        }

        public TaskDetailsForm(MigrationTask migrationTask)
            : this() {
            task = migrationTask;
        }

        public override void Translate() {
            Text = Translator.GetString(GetType(), "Title");
            buttonClose.Text = Utils.GuiCommonStrings.GetButtonName("Close");
        }

        /// <summary>
        /// The control is filled only once the form is shown, from the task stored by the public
        /// constructor: Initialize runs first, then SetData, then Active is cleared.
        /// </summary>
        protected override void OnShown(EventArgs e) {
            base.OnShown(e);

            migrationPropertiesControl.Initialize();
            migrationPropertiesControl.SetData(task);
            migrationPropertiesControl.Active = false;
        }
    }
}
