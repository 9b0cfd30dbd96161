/*
 * Hosts the new-task wizard: the StepsManager's current step fills panelStep, and the form's Back,
 * Next and Cancel buttons are shared with the steps through WizardCache.Buttons. Back moves one
 * step back and refreshes that step's UI. Next runs the current step's NextAction and advances
 * only if it returns without an exception, closing the dialog with OK on the last step. Known
 * exception types are shown in a message box and keep the wizard on the same step, while others
 * are rethrown. Closing any other way asks for confirmation first.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.Valmezo.Client.Gui.Utils;

namespace Dravelin.Valmezo.Client.Gui.Wizard
{
    /// <summary>
    /// Dialog of the new-task wizard: shows the steps of the <see cref="StepsManager"/> one after the other
    /// and hands its buttons to the steps through <see cref="WizardCache.Buttons"/>.
    /// </summary>
    class WizardForm : InvForm
    {
        private IContainer components = null;
        private InvPanel panelStep;
        private InvPanel panelButtons;
        private InvButton buttonBack;
        private InvButton buttonNext;
        private InvButton buttonCancel;

        private StepsManager stepsManager;

        public WizardForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        private void InitializeComponent()
        {
            this.panelStep = new Dravelin.SharedGui.Forms.InvPanel();
            this.panelButtons = new Dravelin.SharedGui.Forms.InvPanel();
            this.buttonBack = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonNext = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelStep
            // 
            this.panelStep.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelStep.Location = new System.Drawing.Point(0, 0);
            this.panelStep.Name = "panelStep";
            this.panelStep.Size = new System.Drawing.Size(465, 324);
            this.panelStep.TabIndex = 0;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonBack);
            this.panelButtons.Controls.Add(this.buttonNext);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 324);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(465, 46);
            this.panelButtons.TabIndex = 1;
            // 
            // buttonBack
            // 
            this.buttonBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBack.Location = new System.Drawing.Point(127, 12);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new System.Drawing.Size(100, 22);
            this.buttonBack.TabIndex = 0;
            this.buttonBack.Text = "buttonBack";
            // 
            // buttonNext
            // 
            this.buttonNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonNext.Location = new System.Drawing.Point(233, 12);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(100, 22);
            this.buttonNext.TabIndex = 1;
            this.buttonNext.Text = "buttonNext";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(353, 12);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 22);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "buttonCancel";
            // 
            // WizardForm
            // 
            this.AcceptButton = this.buttonNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(465, 370);
            this.Controls.Add(this.panelStep);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "WizardForm";
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region InvForm members

        protected override void InitChildControls()
        {
            // Set before StepsManager is created so that steps, which enable Next through
            // WizardCache.Buttons, find the buttons in place.
            WizardCache.Buttons.Back = buttonBack;
            WizardCache.Buttons.Next = buttonNext;
            WizardCache.Buttons.Cancel = buttonCancel;
            stepsManager = new StepsManager();
            RefreshStepControl();
        }

        protected override void InitEventHandlers()
        {
            buttonBack.Click += OnBackClicked;
            buttonNext.Click += OnNextClicked;
        }

        public override void Translate()
        {
            Text = Translator.GetString(GetType(), "Title");
            buttonBack.Text = string.Format("< {0}", GuiCommonStrings.GetButtonName("Back"));
            buttonCancel.Text = GuiCommonStrings.GetButtonName("Cancel");
            TranslateNextButton();
        }

        #endregion

        private void TranslateNextButton()
        {
            buttonNext.Text = stepsManager.LastStep ? GuiCommonStrings.GetButtonName("Finish") :
                string.Format("{0} >", GuiCommonStrings.GetButtonName("Next"));
        }

        /// <summary>
        /// Shows the control of the current step.
        /// </summary>
        private void RefreshStepControl()
        {
            // Clear only takes the previous step out of the panel; it is not disposed.
            panelStep.Controls.Clear();
            stepsManager.CurrentStep.Dock = DockStyle.Fill;
            panelStep.Controls.Add(stepsManager.CurrentStep);
            buttonBack.Visible = !stepsManager.FirstStep;
            TranslateNextButton();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only the first step gets UpdateContent here; later steps get it when reached by
            // Next, and Back calls only UpdateUI, so a revisited step keeps its content.
            stepsManager.CurrentStep.UpdateContent();
        }

        private void OnBackClicked(object sender, EventArgs e)
        {
            stepsManager.DecrementStep();
            RefreshStepControl();
            stepsManager.CurrentStep.UpdateUI();
        }

        private void OnNextClicked(object sender, EventArgs e)
        {
            // The finally block restores the cursor on success, on a handled error and on a
            // rethrow alike.
            Cursor = Cursors.WaitCursor;
            try
            {
                stepsManager.CurrentStep.NextAction();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // Validation errors are shown as warnings and the other known types as errors;
                // either way the return below keeps the current step.
                if (ex is HmbValidationException || ex is InvValidationException)
                {
                    InvMessageBox.ShowWarning(this, ex.Message);
                }
                else if (ex is HmbException || ex is InvException || ex is Win32Exception)
                {
                    InvMessageBox.ShowError(this, ex.Message);
                }
                else
                {
                    // Any other exception goes on up with its stack trace intact.
                    throw;
                }
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            // Setting OK before Close lets OnClosing skip its confirmation.
            if (stepsManager.LastStep)
            {
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            stepsManager.IncrementStep();
            RefreshStepControl();
            stepsManager.CurrentStep.UpdateContent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Cancel, Esc or the title bar's close button all reach here with a result other than
            // OK; any answer but Yes keeps the wizard open.
            if (DialogResult != DialogResult.OK &&
                InvMessageBox.ShowQuestion(this, Translator.GetString("MQ_CancelWizard")) != DialogResult.Yes)
            {
                e.Cancel = true;
            }
        }
    }
}
