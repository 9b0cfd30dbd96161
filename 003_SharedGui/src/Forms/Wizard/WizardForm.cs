using Dravelin.SharedCore.Common;
using Dravelin.SharedGui.Common.Translation;
using Dravelin.SharedGui.Utils;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;

namespace Dravelin.SharedGui.Forms.Wizard
{
    /// <summary>
    /// Represents a dialog window of wizards.
    /// </summary>
    public class WizardForm : InvForm
    {
        private const int MF_ENABLED = 0x00000000;
        private const int MF_GRAYED = 0x00000001;
        private const int MF_DISABLED = 0x00000002;
        private const int MF_BYPOSITION = 0x00000400;


        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, int bRevert);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetMenuItemCount(IntPtr hMenu);

        [DllImport("user32.dll")]
        private static extern bool DrawMenuBar(IntPtr hwnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable);

        #region Fields

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Controls

        /// <summary>
        /// Container for buttons "Back", "Next", and "Cancel".
        /// </summary>
        protected InvPanel panelButtons;

        /// <summary>
        /// Button "Back".
        /// </summary>
        protected InvButton buttonBack;

        /// <summary>
        /// Button "Cancel".
        /// </summary>
        protected InvButton buttonCancel;

        /// <summary>
        /// Button "Next".
        /// </summary>
        protected InvButton buttonNext;

        /// <summary>
        /// Left panel of the form.
        /// </summary>
        protected InvPanel panelLeft;

        /// <summary>
        /// Container for wizard step controls.
        /// </summary>
        protected InvPanel panelStep;

        /// <summary>
        /// Image containing logo.
        /// </summary>
        protected InvPictureBox pictureLogo;

        /// <summary>
        /// Button "Support".
        /// </summary>
        protected InvButton buttonSupport;

        #endregion

        /// <summary>
        /// Wizard this form is introducing.
        /// </summary>
        private WizardBase wizard;

        /// <summary>
        /// Worker for performing asynchronous actions.
        /// </summary>
        private BackgroundWorker nextActionWorker;

        /// <summary>
        /// Delegate that invoked when user clicks button "Support".
        /// </summary>
        private SupportDelegate supportDelegate;

        #endregion
        public delegate void SupportDelegate();

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.panelLeft = new InvPanel();
            this.pictureLogo = new InvPictureBox();
            this.panelButtons = new InvPanel();
            this.buttonSupport = new InvButton();
            this.buttonCancel = new InvButton();
            this.buttonNext = new InvButton();
            this.buttonBack = new InvButton();
            this.panelStep = new InvPanel();
            this.panelLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.pictureLogo);
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(170, 370);
            this.panelLeft.TabIndex = 0;
            // 
            // pictureLogo
            // 
            this.pictureLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pictureLogo.Location = new System.Drawing.Point(16, 326);
            this.pictureLogo.Name = "pictureLogo";
            this.pictureLogo.Size = new System.Drawing.Size(139, 32);
            this.pictureLogo.TabIndex = 1;
            this.pictureLogo.TabStop = false;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonSupport);
            this.panelButtons.Controls.Add(this.buttonCancel);
            this.panelButtons.Controls.Add(this.buttonNext);
            this.panelButtons.Controls.Add(this.buttonBack);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(170, 324);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(465, 46);
            this.panelButtons.TabIndex = 1;
            // 
            // buttonSupport
            // 
            this.buttonSupport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSupport.Location = new System.Drawing.Point(6, 12);
            this.buttonSupport.Name = "buttonSupport";
            this.buttonSupport.Size = new System.Drawing.Size(100, 22);
            this.buttonSupport.TabIndex = 3;
            this.buttonSupport.Text = "buttonSupport";
            this.buttonSupport.Visible = false;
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
            // buttonNext
            // 
            this.buttonNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonNext.Location = new System.Drawing.Point(233, 12);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(100, 22);
            this.buttonNext.TabIndex = 1;
            this.buttonNext.Text = "buttonNext";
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
            // panelStep
            // 
            this.panelStep.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelStep.Location = new System.Drawing.Point(170, 0);
            this.panelStep.Name = "panelStep";
            this.panelStep.Size = new System.Drawing.Size(465, 324);
            this.panelStep.TabIndex = 2;
            // 
            // WizardForm
            // 
            this.AcceptButton = this.buttonNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(635, 370);
            this.Controls.Add(this.panelStep);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panelLeft);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WizardForm";
            this.panelLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="WizardForm"/> class.
        /// </summary>
        public WizardForm()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Methods

        /// <seealso cref="Dravelin.SharedGui.Forms.InvForm.InitEventHandlers"/>
        protected override void InitEventHandlers()
        {
            this.buttonBack.Click += new System.EventHandler(this.OnBackButtonClicked);
            this.buttonNext.Click += new System.EventHandler(this.OnNextButtonClicked);
            this.buttonCancel.Click += new System.EventHandler(this.OnCancelButtonClicked);
            this.buttonSupport.Click += new System.EventHandler(this.OnSupportButtonClicked);
        }

        /// <seealso cref="Dravelin.SharedGui.Common.IStyleSupport.ApplyStyle"/>
        public override void ApplyStyle()
        {
            base.ApplyStyle();

            this.pictureLogo.BackColor = System.Drawing.Color.Transparent;
            this.panelButtons.BackgroundImage = ImageLoader.GetWizardBackground("buttons");
            this.panelButtons.BackgroundImageLayout = ImageLayout.Stretch;
        }

        /// <seealso cref="Dravelin.SharedGui.Common.ITranslationSupport.Translate"/>
        public override void Translate()
        {
            this.buttonBack.Text = string.Format("< {0}", CommonStrings.GetButtonName("Back"));
            this.buttonCancel.Text = CommonStrings.GetButtonName("Cancel");
            this.buttonSupport.Text = CommonStrings.GetButtonName("Support");
            ToolTipManager.SetToolTip(buttonBack, new InvToolTipInfo(CommonStrings.GetToolTipText(typeof(WizardForm), "Back")));
            ToolTipManager.SetToolTip(buttonCancel, new InvToolTipInfo(CommonStrings.GetToolTipText(typeof(WizardForm), "Cancel")));
            ToolTipManager.SetToolTip(buttonSupport, new InvToolTipInfo(CommonStrings.GetToolTipText(typeof(WizardForm), "Support")));
            this.TranslateNextButton();
        }

        /// <summary>
        /// Performs translation of "Next" button.
        /// </summary>
        private void TranslateNextButton()
        {
            // Translate can run before a wizard is assigned, when there is no step to label.
            if (this.Wizard != null)
            {
                // On the last step the button reads "Finish" with no ">" suffix, and takes focus.
                string tag = StepsManager.LastStep ? "Finish" : "Next";
                if (StepsManager.LastStep)
                {
                    this.buttonNext.Select();
                }
                this.buttonNext.Text = StepsManager.LastStep ? CommonStrings.GetButtonName(tag) :
                    string.Format("{0} >", CommonStrings.GetButtonName(tag));
                ToolTipManager.SetToolTip(this.buttonNext, new InvToolTipInfo(CommonStrings.GetToolTipText(typeof(WizardForm), tag)));
            }
        }

        /// <summary>
        /// Raises the <see cref="Form.Load"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            this.RefreshStepControl();
            if (this.StepsManager.CurrentStep != null)
            {
                this.StepsManager.CurrentStep.UpdateContent();
            }
        }

        /// <summary>
        /// Gets or sets a wizard, this form is introducing.
        /// </summary>
        /// <value>A <see cref="WizardBase"/> object.</value>
        public WizardBase Wizard 
        {
            get
            {
                return this.wizard;
            }
            internal set
            {
                this.wizard = value;
            }
        }

        /// <summary>
        /// Gets a manager of wizard's steps.
        /// </summary>
        /// <value>A <see cref="WizardStepsManager"/> object.</value>
        private WizardStepsManager StepsManager
        {
            get
            {
                // Throws if Wizard is unset, so Wizard must be assigned before the form loads or
                // any button is used.
                return this.Wizard.StepsManager;
            }
        }

        /// <summary>
        /// Refreshes control for the current step.
        /// </summary>
        private void RefreshStepControl()
        {
            // In the designer there is no wizard to read steps from.
            if (this.DesignMode)
            {
                return;
            }

            // Clear removes the previous step without disposing it, so that step can be shown
            // again after Back.
            this.panelStep.Controls.Clear();
            this.StepsManager.CurrentStep.Dock = DockStyle.Fill;
            this.panelStep.Controls.Add(StepsManager.CurrentStep);
            // Back is hidden on the first step.
            this.buttonBack.Visible = !this.StepsManager.FirstStep;
            this.TranslateNextButton();
        }

        /// <summary>
        /// Enables the "Next" button of the form.
        /// </summary>
        /// <param name="enabled">true to enable the control, otherwise false.</param>
        internal void SetNextButtonEnabled(bool enabled)
        {
            this.buttonNext.Enabled = enabled;
        }

        /// <summary>
        /// A worker for performing asynchronous actions.
        /// </summary>
        private BackgroundWorker NextActionWorker
        {
            get
            {
                if (this.nextActionWorker == null)
                {
                    this.nextActionWorker = new BackgroundWorker();
                    this.nextActionWorker.WorkerSupportsCancellation = true;
                    // The worker is created once, with its handlers attached only once.
                    this.nextActionWorker.DoWork += new DoWorkEventHandler(this.DoNextAction);
                    this.nextActionWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.NextActionCompleted);
                }

                return this.nextActionWorker;
            }
        }

        /// <summary>
        /// Performs the next action in a separate thread.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">A <see cref="DoWorkEventArgs"/> that contains the event data.</param>
        private void DoNextAction(object sender, DoWorkEventArgs e)
        {
            // The handle is read on the UI thread and passed in. This method runs on a worker
            // thread, so NextAction must not touch controls directly.
            IntPtr handle = (IntPtr)e.Argument;
            try
            {
                EnableCloseButton(handle, false);
                this.StepsManager.CurrentStep.NextAction();
            }
            finally
            {
                // The close button is re-enabled even when NextAction throws.
                EnableCloseButton(handle, true); 
            }
        }

        /// <summary>
        /// Occurs when a "NextAction" is completed.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">A <see cref="RunWorkerCompletedEventArgs"/> that contains the event data.</param>
        private void NextActionCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The step is captured before IncrementStep. The finally block must reactivate the
            // step that was disabled on click, not the one that replaces it.
            WizardStepControl currentStep = this.StepsManager.CurrentStep;
            try
            {
                if (e.Error == null)
                {
                    if (!this.StepsManager.LastStep)
                    {
                        this.StepsManager.IncrementStep();
                        this.RefreshStepControl();
                        this.StepsManager.CurrentStep.UpdateContent();
                    }
                    else
                    {
                        // DialogResult is set to OK before Close so OnClosing skips the cancel
                        // confirmation.
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                }
                else
                {
                    Log.Error(e.Error);
                    try
                    {
                        if (e.Error is InvValidationException)
                        {
                            InvMessageBox.ShowWarning(this, e.Error.Message);
                        }
                        else if (e.Error is InvException || e.Error is Win32Exception)
                        {
                            InvMessageBox.ShowError(this, e.Error.Message);
                        }
                        else
                        {
                            // Other exception types propagate on the UI thread, after both finally
                            // blocks have restored the buttons.
                            throw e.Error;
                        }
                    }
                    finally
                    {
                        // Next is re-enabled here only after an error. The success path does not
                        // re-enable it here.
                        buttonNext.Enabled = true;
                    }
                }
            }
            finally 
            {
                // Undoes the state set in OnNextButtonClicked, whatever the outcome.
                currentStep.Active = true;
                currentStep.UseWaitCursor = false;
                this.buttonBack.Enabled = true;
                this.buttonCancel.Enabled = true; 
            }
        }

        /// <summary>
        /// Enables or disables the close button depending on your desire
        /// </summary>
        /// <param name="hwnd">The window handle.</param>
        /// <param name="enableCloseButton">Specifies whether it should enable or disable the close button</param>
        private static void EnableCloseButton(IntPtr hwnd, bool enableCloseButton)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return; // the system menu is user32's: Windows only
            IntPtr hMenu = GetSystemMenu(hwnd, 0);

            if (!hMenu.Equals(IntPtr.Zero))
            {
                int menuItemCount = GetMenuItemCount(hMenu);
                if (menuItemCount > 0)
                {
                    // MF_ENABLED is zero, so passing only MF_BYPOSITION re-enables the item.
                    int enableState = enableCloseButton ? MF_BYPOSITION : MF_GRAYED | MF_DISABLED | MF_BYPOSITION;
                    // The item is addressed by position as the last entry of the system menu,
                    // which in a standard system menu is Close.
                    EnableMenuItem(hMenu, menuItemCount - 1, enableState);
                    // Redraws the frame so the caption's close button shows the new state.
                    DrawMenuBar(hwnd);
                }
            }
        }

        /// <summary>
        /// Occurs when a button "Back" is clicked.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        private void OnBackButtonClicked(object sender, System.EventArgs e)
        {
            // Back runs synchronously: the current step's BackAction, then the move, then UpdateUI
            // on the earlier step. Next instead calls UpdateContent on the new step.
            this.StepsManager.CurrentStep.BackAction();
            this.StepsManager.DecrementStep();
            this.RefreshStepControl();
            this.StepsManager.CurrentStep.UpdateUI();
        }

        /// <summary>
        /// Occurs when a button "Next" is clicked.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        private void OnNextButtonClicked(object sender, System.EventArgs e)
        {
            // All navigation is disabled until NextActionCompleted, so a second click cannot start
            // the busy worker again.
            this.buttonBack.Enabled = false;
            this.buttonNext.Enabled = false;
            this.buttonCancel.Enabled = false;
            this.StepsManager.CurrentStep.UseWaitCursor = true;
            this.StepsManager.CurrentStep.Active = false;
            // UpdateData runs on the UI thread before the worker starts, while the step's controls
            // are still safe to read.
            this.StepsManager.CurrentStep.UpdateData();
            this.NextActionWorker.RunWorkerAsync(this.Handle);
        }

        /// <summary>
        /// Occurs when a button "Cancel" is clicked.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        private void OnCancelButtonClicked(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Occurs when a button "Support" is clicked.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        private void OnSupportButtonClicked(object sender, System.EventArgs e)
        {
            if (this.supportDelegate != null)
            { 
                this.supportDelegate.Invoke();
            }
        }

        /// <seealso cref="Form.Closing"/>
        /// <param name="e">Contains the event data.</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // Every close without OK asks for confirmation: Cancel (through its DialogResult), the
            // caption button and Alt+F4. This is why the Cancel click handler is empty.
            if (DialogResult != DialogResult.OK && 
                InvMessageBox.ShowQuestion(this, Translator.GetString("MQ_CancelWizard")) != DialogResult.Yes)
            {
                e.Cancel = true;
            }
            if (!e.Cancel && this.NextActionWorker.IsBusy)
            {
                // CancelAsync only sets CancellationPending, and DoNextAction never checks it.
                // NextActionCompleted can still run after the form closes.
                this.NextActionWorker.CancelAsync();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets delegate that invoked when user clicks button "Support".
        /// </summary>
        /// <value>A <see cref="SupportDelegate"/> object.</value>
        public SupportDelegate SupportHandler
        {
            set
            {
                this.supportDelegate = value;
                // The Support button is shown only while a handler is set.
                this.buttonSupport.Visible = this.supportDelegate != null;
            }
        }

        #endregion
    }
}
