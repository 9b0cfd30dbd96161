/*
 * The last wizard step, with a hidden "start immediately" check box. InitChildControls ticks the
 * box when the cached mode is Manual. NextAction clears the box before copying its state into
 * WizardCache.Task, so the task's StartImmediately always ends up false whatever was set before.
 * Both WizardCache.Task and WizardCache.Buttons.Next must be set before this step's actions run.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Common;
using Dravelin.Valmezo.Client.Gui.Utils;

namespace Dravelin.Valmezo.Client.Gui.Wizard.Steps
{
	internal class FinishControl : StepControl
	{
		private InvCheckBox checkStartImmediately;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkStartImmediately = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.SuspendLayout();
            // 
            // checkStartImmediately
            // 
            this.checkStartImmediately.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkStartImmediately.Location = new System.Drawing.Point(30, 270);
            this.checkStartImmediately.Name = "checkStartImmediately";
            this.checkStartImmediately.Size = new System.Drawing.Size(380, 20);
            this.checkStartImmediately.TabIndex = 0;
            this.checkStartImmediately.Text = "checkStartImmediately";
            this.checkStartImmediately.Visible = false;
            // 
            // FinishControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.checkStartImmediately);
            this.Name = "FinishControl";
            this.Controls.SetChildIndex(this.labelStepsCounter, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.checkStartImmediately, 0);
            this.ResumeLayout(false);

		}
		#endregion

		public FinishControl()
		{
			InitializeComponent();
		}

		protected override void InitChildControls()
		{
			// WizardCache.Mode reports Manual when no task is cached, so the box is ticked in that
			// case too.
			checkStartImmediately.Checked = WizardCache.Mode == MigrationMode.Manual;
		}

		public override void Translate()
		{
			labelTitle.Text = Translator.GetString(GetType(), "labelTitle");
			checkStartImmediately.Text = Translator.GetString(GetType(), "checkStartImmediately");
			ToolTipManager.SetToolTip(checkStartImmediately, new InvToolTipInfo(
				GuiCommonStrings.GetTooltipString(GetType(), "checkStartImmediately")));
		}

		public override void UpdateUI()
		{
			// Nothing on this step can be invalid, so Next is always enabled here.
			WizardCache.Buttons.Next.Enabled = true;
		}

		public override void NextAction()
		{
			checkStartImmediately.Checked = false;
			WizardCache.Task.StartImmediately = checkStartImmediately.Checked;
		}

	}

}
