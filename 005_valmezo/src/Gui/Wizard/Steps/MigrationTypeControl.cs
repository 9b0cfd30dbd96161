/*
 * A wizard step that offers a choice between the two migration types and stores the chosen one on
 * the wizard's task. The designer's placeholder radio item is replaced at run time by two items
 * whose DataValue is a MigrationType. UpdateUI enables Next only when X2V is checked, and
 * NextAction copies the checked value into WizardCache.Task.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

using Dravelin.SharedGui.Forms;

namespace Dravelin.Valmezo.Client.Gui.Wizard.Steps
{
	internal class MigrationTypeControl: StepControl
	{
		#region Designer fields
			private System.ComponentModel.IContainer components = null;
			private Dravelin.SharedGui.Forms.InvRadioGroup radioGroupMigrationType;
			private Infragistics.Win.ValueListItem itemX2V;
			private Infragistics.Win.ValueListItem itemX2P;
		#endregion //Designer fields

		#region Constructors
			public MigrationTypeControl()
			{
				InitializeComponent();
			}
		#endregion //Constructors

		#region Component Designer generated code
			protected override void Dispose(bool disposing)
			{
				if (disposing && (components != null))
				{
					components.Dispose();
				}
				base.Dispose(disposing);
			}

			private void InitializeComponent()
			{
				Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
				Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
				this.radioGroupMigrationType = new Dravelin.SharedGui.Forms.InvRadioGroup();
				((System.ComponentModel.ISupportInitialize)(this.radioGroupMigrationType)).BeginInit();
				this.SuspendLayout();
				// 
				// radioGroupMigrationType
				// 
				this.radioGroupMigrationType.ItemAppearance = appearance1;
				valueListItem1.DataValue = "Default Item";
				valueListItem1.DisplayText = "Default Item";
				this.radioGroupMigrationType.Items.Add(valueListItem1);
				this.radioGroupMigrationType.ItemSpacingVertical = 8;
				this.radioGroupMigrationType.Location = new System.Drawing.Point(140, 160);
				this.radioGroupMigrationType.Name = "radioGroupMigrationType";
				this.radioGroupMigrationType.Size = new System.Drawing.Size(200, 50);
				this.radioGroupMigrationType.TabIndex = 0;
				// 
				// MigrationTypeControl
				// 
				this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				this.Controls.Add(this.radioGroupMigrationType);
				this.Name = "MigrationTypeControl";
				this.Controls.SetChildIndex(this.labelStepsCounter, 0);
				this.Controls.SetChildIndex(this.labelTitle, 0);
				this.Controls.SetChildIndex(this.radioGroupMigrationType, 0);
				((System.ComponentModel.ISupportInitialize)(this.radioGroupMigrationType)).EndInit();
				this.ResumeLayout(false);
			}
		#endregion //Component Designer generated code

		#region Base class overriden methods //////////////////////////////
			protected override void InitChildControls()
			{
				// Removes the designer's "Default Item" so that only the two typed items remain.
				radioGroupMigrationType.Items.Clear();

				itemX2V = new Infragistics.Win.ValueListItem();
				// UpdateUI and NextAction cast DataValue back to MigrationType, so each item must
				// hold that enum here.
				itemX2V.DataValue = MigrationType.X2V;
				itemX2V.DisplayText = "itemX2V";
				this.radioGroupMigrationType.Items.Add(this.itemX2V);

				itemX2P = new Infragistics.Win.ValueListItem();
                itemX2P.DataValue = MigrationType.X2P;
				itemX2P.DisplayText = "itemX2P";
				this.radioGroupMigrationType.Items.Add(this.itemX2P);
			}

			protected override void InitEventHandlers()
			{
				this.radioGroupMigrationType.ValueChanged += new EventHandler(OnChildControlValueChanged);
			}

            public override void Translate()
            {
                this.labelTitle.Text = Translator.GetString(this.GetType(), "labelTitle");

                // The items are created in InitChildControls; that method has to run before this
                // one, or these fields are still null.
                this.itemX2V.DisplayText = Translator.GetString(this.GetType(), "itemX2V");
                this.itemX2P.DisplayText = Translator.GetString(this.GetType(), "itemX2P");

                ToolTipManager.SetToolTip(this.radioGroupMigrationType, new InvToolTipInfo(Utils.GuiCommonStrings.GetTooltipString(this.GetType(), "radioGroupMigrationType")));
            }
			
			public override void UpdateUI()
			{
                // Next is enabled only for X2V. With X2P checked, or nothing checked, it stays
                // disabled.
                WizardCache.Buttons.Next.Enabled = (radioGroupMigrationType.CheckedItem != null) && ((MigrationType)radioGroupMigrationType.CheckedItem.DataValue == MigrationType.X2V);
			}

			public override void NextAction()
			{
				// Casts CheckedItem without a null check, so this relies on Next being enabled
				// only while an item is checked, as UpdateUI ensures.
				WizardCache.Task.MigrationType = (MigrationType)this.radioGroupMigrationType.CheckedItem.DataValue;
			}
		#endregion // Base class overriden methods
	}
}
