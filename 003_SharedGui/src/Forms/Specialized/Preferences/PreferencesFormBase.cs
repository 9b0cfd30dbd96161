/*
 * Shows a preferences dialog with tabs for notification tips, ESX servers and user profiles. The
 * ESX and profile tabs start hidden and become visible once their list property gets a non-null
 * value. Check box and page change events recompute SettingsChanged to enable Apply. Apply, or
 * closing with OK, runs ApplySettings: SettingsApplying may cancel, ApplySettingsImpl writes and
 * saves InvApplication.UserSettings and then applies the visible pages, and SettingsApplied fires
 * only on success. ShowTipsChanged and the generatedFromCheckBox flag keep the three-state tips
 * box in step with tips the user hid one by one.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Application;
using Dravelin.SharedGui.Common.Translation;

namespace Dravelin.SharedGui.Forms.Specialized.Preferences
{
    /// <summary>
    /// Base class for all system preferences forms
    /// </summary>
    public class PreferencesFormBase : InvForm
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the PreferenceFormBase class
        /// </summary>
        public PreferencesFormBase()
        {
            InitializeComponent();
        }
        #endregion

        #region Overridden Dispose method
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Public events
        /// <summary>
        /// Encapsulates the method that will handle settings apply events
        /// </summary>
        public delegate void SettingsApplyingEventHandler(object sender, ref bool cancel);
        /// <summary>
        /// Encapsulates the method that will handle settings applied events
        /// </summary>
        public delegate void SettingsAppliedEventHandler(object sender);

        /// <summary>
        /// Fires, when user preferences are going to apply (by pressing of the Ok button). If
        /// the event handler set cancel argument to true, the form remains open
        /// </summary>
        public event SettingsApplyingEventHandler SettingsApplying;
        /// <summary>
        /// Fires, when user preferences was applied (by pressing of the Ok button). This event
        /// fires only if user preferences were successfully applied
        /// </summary>
        public event SettingsAppliedEventHandler SettingsApplied;
        #endregion

        #region Private variables
        /// <summary>
        /// Indicates whether checked state of a checkbox was changed from the program
        /// </summary>
        private bool generatedFromCheckBox = false;
        #endregion

        #region Overridden methods
        /// <summary>
        /// Initializes child controls of a form
        /// </summary>
        protected override void InitChildControls()
        {
            base.InitChildControls();

            // With no UserSettings the check boxes keep their designer state and neither settings
            // page is initialized.
            if (InvApplication.UserSettings != null)
            {
                if (InvApplication.UserSettings.ShowTips)
                {
                    // The tips box has three meanings: Checked when tips are on and none are
                    // hidden, Indeterminate when tips are on but some are in InvisibleTips, and
                    // Unchecked when tips are off. ThreeState is switched on only for the mixed
                    // case.
                    if (InvApplication.UserSettings.InvisibleTips == null ||
                        InvApplication.UserSettings.InvisibleTips.Count == 0)
                    {
                        checkShowTips.CheckState = CheckState.Checked;
                    }
                    else
                    {
                        checkShowTips.ThreeState = true;
                        checkShowTips.CheckState = CheckState.Indeterminate;
                    }
                }
                else
                {
                    checkShowTips.CheckState = CheckState.Unchecked;
                }
                checkShowBalloonTips.Checked = InvApplication.UserSettings.ShowBalloonTips;

                esxSettingsPage.Initialize();
                userProfileSettingsPage.Initialize();
            }
        }
        /// <summary>
        /// Performs translation of on-screen control strings
        /// </summary>
        public override void Translate()
        {
            // Each form string is looked up by control name under the PreferencesFormBase type.
            // Button captions come from the shared CommonStrings table instead.
            Text = Translator.GetString(typeof(PreferencesFormBase), "Title");

            tabPageNotifications.Tab.Text = Translator.GetString(typeof(PreferencesFormBase), "tabPageNotifications");
            tabPageEsx.Tab.Text = Translator.GetString(typeof(PreferencesFormBase), "tabPageEsx");
            tabPageUserProfiles.Tab.Text = Translator.GetString(typeof(PreferencesFormBase), "tabPageUserProfiles");

            groupTips.Text = Translator.GetString(typeof(PreferencesFormBase), "groupTips");
            checkShowTips.Text = Translator.GetString(typeof(PreferencesFormBase), "checkShowTips");
            checkShowBalloonTips.Text = Translator.GetString(typeof(PreferencesFormBase), "checkShowBalloonTips");

            buttonOK.Text = CommonStrings.GetButtonName("OK");
            buttonCancel.Text = CommonStrings.GetButtonName("Cancel");
            buttonApply.Text = CommonStrings.GetButtonName("Apply");
        }
        /// <summary>
        /// Initializes event handlers
        /// </summary>
        protected override void InitEventHandlers()
        {
            base.InitEventHandlers();

            // Both check boxes share one handler, and so do both settings pages. Each path ends in
            // SettingsChanged deciding whether Apply is enabled.
            buttonApply.Click += OnButtonApplyClick;
            checkShowTips.CheckedChanged += OnCheckBoxCheckedStateChanged;
            checkShowBalloonTips.CheckedChanged += OnCheckBoxCheckedStateChanged;
            tabControl.SelectedTabChanged += OnTabControlSelectedTabChanged;

            esxSettingsPage.SettingsChangedValueChanged += OnSettingsPageSettingsChangedValueChanged;
            userProfileSettingsPage.SettingsChangedValueChanged += OnSettingsPageSettingsChangedValueChanged;
        }
        /// <summary>
        /// Performs some control minor adjustments
        /// </summary>
        protected override void TuneForm()
        {
            base.TuneForm();
            // Both specialized pages stay hidden until EsxServerList or UserProfileList is given a
            // list. Apply starts disabled until a change is detected.
            SetPageVisible(esxSettingsPage, false);
            SetPageVisible(userProfileSettingsPage, false);
            buttonApply.Enabled = false;
        }
        #endregion

        private System.ComponentModel.IContainer components;
        private InvButton buttonOK;
        private InvButton buttonCancel;
        private InvButton buttonApply;
        protected UltraTabPageControl tabPageNotifications;
        protected InvGroupBox groupTips;
        protected InvCheckBox checkShowTips;
        protected InvCheckBox checkShowBalloonTips;
        protected UltraTabSharedControlsPage tabSharedControlsPage;
        protected InvTabControl tabControl;
        protected UltraTabPageControl tabPageEsx;
        protected UltraTabPageControl tabPageUserProfiles;
        protected UserProfilesSettingsPage userProfileSettingsPage;
        
        #region Private variables
        private EsxSettingsPage esxSettingsPage;

        #endregion

        #region Designer generated code
        /// <summary>
        /// Initialization of form components.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.tabPageNotifications = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.groupTips = new InvGroupBox();
            this.checkShowTips = new InvCheckBox();
            this.checkShowBalloonTips = new InvCheckBox();
            this.tabPageEsx = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.esxSettingsPage = new EsxSettingsPage();
            this.tabPageUserProfiles = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.userProfileSettingsPage = new UserProfilesSettingsPage();
            this.buttonCancel = new InvButton();
            this.buttonOK = new InvButton();
            this.buttonApply = new InvButton();
            this.tabSharedControlsPage = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.tabControl = new InvTabControl();
            this.tabPageNotifications.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupTips)).BeginInit();
            this.groupTips.SuspendLayout();
            this.tabPageEsx.SuspendLayout();
            this.tabPageUserProfiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPageNotifications
            // 
            this.tabPageNotifications.Controls.Add(this.groupTips);
            this.tabPageNotifications.Location = new System.Drawing.Point(1, 23);
            this.tabPageNotifications.Name = "tabPageNotifications";
            this.tabPageNotifications.Size = new System.Drawing.Size(490, 331);
            // 
            // groupTips
            // 
            this.groupTips.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupTips.Controls.Add(this.checkShowTips);
            this.groupTips.Controls.Add(this.checkShowBalloonTips);
            this.groupTips.Location = new System.Drawing.Point(11, 10);
            this.groupTips.Name = "groupTips";
            this.groupTips.Size = new System.Drawing.Size(470, 80);
            this.groupTips.SupportThemes = false;
            this.groupTips.TabIndex = 0;
            this.groupTips.Text = "groupTips";
            // 
            // checkShowTips
            // 
            this.checkShowTips.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.checkShowTips.Location = new System.Drawing.Point(12, 24);
            this.checkShowTips.Name = "checkShowTips";
            this.checkShowTips.Size = new System.Drawing.Size(446, 20);
            this.checkShowTips.TabIndex = 0;
            this.checkShowTips.Text = "checkShowTips";
            // 
            // checkShowBalloonTips
            // 
            this.checkShowBalloonTips.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.checkShowBalloonTips.Location = new System.Drawing.Point(12, 50);
            this.checkShowBalloonTips.Name = "checkShowBalloonTips";
            this.checkShowBalloonTips.Size = new System.Drawing.Size(446, 20);
            this.checkShowBalloonTips.TabIndex = 0;
            this.checkShowBalloonTips.Text = "checkShowBalloonTips";
            // 
            // tabPageEsx
            // 
            this.tabPageEsx.Controls.Add(this.esxSettingsPage);
            this.tabPageEsx.Location = new System.Drawing.Point(-10000, -10000);
            this.tabPageEsx.Name = "tabPageEsx";
            this.tabPageEsx.Size = new System.Drawing.Size(490, 331);
            // 
            // esxSettingsPage
            // 
            this.esxSettingsPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.esxSettingsPage.Location = new System.Drawing.Point(0, 0);
            this.esxSettingsPage.Name = "esxSettingsPage";
            this.esxSettingsPage.Servers = null;
            this.esxSettingsPage.Size = new System.Drawing.Size(490, 331);
            this.esxSettingsPage.TabIndex = 0;
            // 
            // tabPageUserProfiles
            // 
            this.tabPageUserProfiles.Controls.Add(this.userProfileSettingsPage);
            this.tabPageUserProfiles.Location = new System.Drawing.Point(-10000, -10000);
            this.tabPageUserProfiles.Name = "tabPageUserProfiles";
            this.tabPageUserProfiles.Size = new System.Drawing.Size(490, 331);
            // 
            // userProfileSettingsPage
            // 
            this.userProfileSettingsPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userProfileSettingsPage.Location = new System.Drawing.Point(0, 0);
            this.userProfileSettingsPage.Name = "userProfileSettingsPage";
            this.userProfileSettingsPage.Profiles = null;
            this.userProfileSettingsPage.Size = new System.Drawing.Size(490, 331);
            this.userProfileSettingsPage.TabIndex = 0;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(331, 363);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 22);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "buttonCancel";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(250, 363);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 22);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "buttonOK";
            // 
            // buttonApply
            // 
            this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonApply.Location = new System.Drawing.Point(412, 363);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(75, 22);
            this.buttonApply.TabIndex = 3;
            this.buttonApply.Text = "buttonApply";
            // 
            // tabSharedControlsPage
            // 
            this.tabSharedControlsPage.Location = new System.Drawing.Point(-10000, -10000);
            this.tabSharedControlsPage.Name = "tabSharedControlsPage";
            this.tabSharedControlsPage.Size = new System.Drawing.Size(490, 331);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabSharedControlsPage);
            this.tabControl.Controls.Add(this.tabPageNotifications);
            this.tabControl.Controls.Add(this.tabPageEsx);
            this.tabControl.Controls.Add(this.tabPageUserProfiles);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SharedControlsPage = this.tabSharedControlsPage;
            this.tabControl.Size = new System.Drawing.Size(494, 357);
            this.tabControl.TabIndex = 0;
            ultraTab1.TabPage = this.tabPageNotifications;
            ultraTab1.Text = "tabPageNotifications";
            ultraTab2.TabPage = this.tabPageEsx;
            ultraTab2.Text = "tabPageEsx";
            ultraTab3.TabPage = this.tabPageUserProfiles;
            ultraTab3.Text = "tabPageUserProfiles";
            this.tabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2,
            ultraTab3});
            // 
            // PreferencesFormBase
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(494, 397);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreferencesFormBase";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PreferencesFormBase";
            this.tabPageNotifications.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupTips)).EndInit();
            this.groupTips.ResumeLayout(false);
            this.tabPageEsx.ResumeLayout(false);
            this.tabPageUserProfiles.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets or sets list of predefined ESX Server properties
        /// </summary>
        public List<ServerInfo> EsxServerList
        {
            get { return esxSettingsPage.Servers; }
            set
            {
                // Only a non-null list shows the page. Assigning null clears the page's list but
                // does not hide a tab that is already shown.
                if (value != null)
                {
                    SetPageVisible(esxSettingsPage, true);
                }
                esxSettingsPage.Servers = value;
            }
        }
        /// <summary>
        /// Gets or sets list of predefined user profiles
        /// </summary>
        public List<InvUserProfile> UserProfileList
        {
            get { return userProfileSettingsPage.Profiles; }
            set
            {
                if (value != null)
                {
                    SetPageVisible(userProfileSettingsPage, true);
                }
                userProfileSettingsPage.Profiles = value;
            }
        }
        #endregion

        #region Protected properties
        /// <summary>
        /// Gets reference to ESX Server settings page
        /// </summary>
        protected EsxSettingsPage EsxSettingsPage
        {
            get { return esxSettingsPage; }
        }

        /// <summary>
        /// Gets reference to Apply button
        /// </summary>
        protected InvButton ButtonApply
        {
            get { return buttonApply; }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Get the specified tab page for a specified settings page
        /// </summary>
        /// <param name="page">Settings page</param>
        /// <returns>The requested tab page</returns>
        private UltraTabPageControl GetTabPage(InvSettingsPage page)
        {
            // Pages are matched by reference. Any other page gives null, so PageVisible reports
            // false and SetPageVisible does nothing.
            if (page == esxSettingsPage)
            {
                return tabPageEsx;
            }
            else if (page == userProfileSettingsPage)
            {
                return tabPageUserProfiles;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Indicates whether specified page is visible
        /// </summary>
        private bool PageVisible(InvSettingsPage page)
        {
            UltraTabPageControl pageControl = GetTabPage(page);
            if (pageControl == null)
            {
                return false;
            }
            // Tab.Enabled stands for visibility because SetPageVisible always sets Enabled and
            // Visible together.
            return pageControl.Tab.Enabled;
        }
        /// <summary>
        /// Sets visible state of a specified settings page
        /// </summary>
        /// <param name="page">Settings page</param>
        /// <param name="visible">Indicates whether specified page is visible</param>
        private void SetPageVisible(InvSettingsPage page, bool visible)
        {
            UltraTabPageControl pageControl = GetTabPage(page);
            if (pageControl != null)
            {
                pageControl.Tab.Visible = pageControl.Tab.Enabled = visible;
            }
        }
        /// <summary>
        /// Checks whether any setting was changed sinse last application
        /// </summary>
        /// <returns>True if some setting has chanched and unapplied</returns>
        protected virtual bool SettingsChanged()
        {
            // return flag immediately, if any of general parameters has changed
            bool result = (InvApplication.UserSettings != null);
            // General settings count as unchanged when UserSettings is null; only the pages are
            // asked then. A balloon tips difference settles it at once. Otherwise ShowTipsChanged
            // is told not to touch the box while a check box event is being handled.
            if (result)
            {
                result = InvApplication.UserSettings.ShowBalloonTips != checkShowBalloonTips.Checked;
                if (!result)
                {
                    // Example: tips on, two hidden tips, box Checked after a click. The handler
                    // has set generatedFromCheckBox, so ShowTipsChanged(false) returns true and
                    // Apply is enabled. From a page event the same state resets the box to
                    // Indeterminate and counts as unchanged.
                    result = ShowTipsChanged(!generatedFromCheckBox);
                }
            }
            if (result)
            {
                return result;
            }

            // Otherwise check other settings
            return esxSettingsPage.SettingsChanged || userProfileSettingsPage.SettingsChanged;
        }

        /// <summary>
        /// Applies user settings
        /// </summary>
        protected virtual bool ApplySettingsImpl()
        {
            // First of all apply common settings, and after specialized ones
            if (InvApplication.UserSettings != null)
            {
                // if indeterminate state of a showTipsCkeckbox is selected become to applying changes
                // it means that user didn't change checked state of the checkbox
                if (checkShowTips.CheckState != CheckState.Indeterminate &&
                    (InvApplication.UserSettings.ShowTips != checkShowTips.Checked ||
                     (InvApplication.UserSettings.InvisibleTips != null &&
                      InvApplication.UserSettings.InvisibleTips.Count > 0)))
                {
                    // An Indeterminate box means the user kept the mixed state, so ShowTips and
                    // InvisibleTips are left alone. Otherwise the box value is written and the
                    // hidden list cleared. Example: ShowTips true, three hidden tips, box Checked
                    // gives ShowTips true and InvisibleTips null, so every tip shows again.
                    InvApplication.UserSettings.ShowTips = checkShowTips.Checked;
                    InvApplication.UserSettings.InvisibleTips = null;
                }

                InvApplication.UserSettings.ShowBalloonTips = checkShowBalloonTips.Checked;

                // General settings are saved before any page is applied, so they stay saved even
                // if a page then fails.
                InvApplication.UserSettings.Save();
            }

            bool result = true;
            // Only visible pages are applied. The profile page is skipped when the ESX page
            // returns false, and that false becomes the result.
            if (PageVisible(esxSettingsPage))
            {
                result = esxSettingsPage.ApplySettings();
            }

            if (result && PageVisible(userProfileSettingsPage))
            {
                result = userProfileSettingsPage.ApplySettings();
            }
            return result;
        }

        /// <summary>
        /// Updates state of controls on form
        /// </summary>
        protected virtual void UpdateControls()
        {
            // Overrides of SettingsChanged take part here, as this method is the single place the
            // check box path sets Apply.
            buttonApply.Enabled = SettingsChanged();
        }

        /// <summary>
        /// Checks value for ShowTips chanking. If ShowTips param wasn't changed, so the method returns false
        /// </summary>
        /// <param name="canUpdateCheckBox">Indicates whether combine info about checkbox parameters could be implemented</param>
        /// <returns>True if ShowTips param was changed</returns>
        private bool ShowTipsChanged(bool canUpdateCheckBox)
        {
            // Indeterminate always counts as unchanged. With no hidden tips, the box is compared
            // with ShowTips. With hidden tips and a definite box, canUpdateCheckBox true resets
            // the box to Indeterminate and reports no change, while false leaves the box and
            // reports a change.
            bool result = checkShowTips.CheckState != CheckState.Indeterminate;
            if (result)
            {
                if (InvApplication.UserSettings.InvisibleTips == null ||
                    InvApplication.UserSettings.InvisibleTips.Count == 0)
                {
                    result = InvApplication.UserSettings.ShowTips != checkShowTips.Checked;
                }
                else
                {
                    if (canUpdateCheckBox)
                    {
                        checkShowTips.ThreeState = true;
                        checkShowTips.CheckState = CheckState.Indeterminate;
                    }
                    result = !canUpdateCheckBox;
                }
            }
            return result;
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Handles event OnClosing of the form
        /// </summary>
        /// <param name="e">Event parameter</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Only an OK close applies settings. A canceled SettingsApplying or a failed apply
            // sets e.Cancel, so the form stays open. A Cancel close applies nothing.
            base.OnClosing(e);

            // Apply options, when form was closed by user with Ok button click.
            // but if exception was thrown during settings applying, prevent form to be closed
            if (DialogResult == DialogResult.OK)
            {
                e.Cancel = !ApplySettings();
            }
        }

        private void OnButtonApplyClick(object sender, EventArgs e)
        {
            // Apply stays enabled after a failed or canceled apply, so the user can try again.
            if (ApplySettings())
            {
                buttonApply.Enabled = false;
            }
        }

        private void OnCheckBoxCheckedStateChanged(object sender, EventArgs e)
        {
            // Changes into Indeterminate are ignored. The flag is raised only for the duration of
            // UpdateControls, so SettingsChanged calls ShowTipsChanged(false) and the user's
            // choice is not overwritten.
            if ((sender as InvCheckBox).CheckState != CheckState.Indeterminate)
            {
                generatedFromCheckBox = true;
                UpdateControls();
                generatedFromCheckBox = false;
            }
        }
        private void OnSettingsPageSettingsChangedValueChanged(object sender, bool value)
        {
            // This calls SettingsChanged directly, so an override of UpdateControls does not run
            // for page changes.
            buttonApply.Enabled = SettingsChanged();
        }
        private void OnTabControlSelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
        {
            if (e.Tab != null && e.Tab.TabPage == tabPageNotifications)
            {
                // The result is discarded. Opening the notifications tab with hidden tips and a
                // definite box resets the box to Indeterminate without updating Apply.
                ShowTipsChanged(true);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Applies user settings
        /// </summary>
        private bool ApplySettings()
        {
            // Check that any listener wants to cancel applying settings
            if (SettingsApplying != null)
            {
                // All SettingsApplying handlers share this one ref variable, so the value left
                // after the last handler decides. A later handler can set it back to false.
                bool cancel = false;
                SettingsApplying(this, ref cancel);
                if (cancel)
                {
                    return false;
                }
            }

            // ApplySettingsImpl is virtual, so a subclass decides what applying means. A false
            // result keeps the form open and Apply enabled.
            bool result = ApplySettingsImpl();

            // raise applied event
            if (result && SettingsApplied != null)
            {
                SettingsApplied(this);
            }

            return result;
        }
        #endregion
    }
}
