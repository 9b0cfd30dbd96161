/*
 * Lets the user keep a list of user profiles in a list view, choose the default one, and decide
 * whether credentials are always asked for. The caller hands in the list through Profiles. The
 * view is filled from it at once if the page is visible, or else on the list view's first
 * VisibleChanged. The add, edit and remove handlers change both the view and that same list, and
 * each ends in UpdateContent. UpdateContent enables the buttons and sets SettingsChanged by
 * comparing the page with InvApplication.UserSettings. ApplySettingsImpl writes the default name
 * and the credentials choice back to those settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinListView;

using Dravelin.SharedGui.Common.Translation;
using Dravelin.SharedGui.Utils;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Security;


namespace Dravelin.SharedGui.Forms.Specialized.Preferences
{
   public partial class UserProfilesSettingsPage : InvSettingsPage
   {
      #region Delegates
      
      /// <summary>
      /// The page calls this factory to build the profile for the add dialog; when none is set, the
      /// InvUserProfile constructor is used.
      /// </summary>
      public delegate InvUserProfile UserProfileCreateDelegate(string name, string login, string password);

      #endregion // Delegates


      #region Fields

      /// <summary>
      /// Name of the profile shown in bold as the default; it is loaded from the saved settings and
      /// is empty when the last default was removed.
      /// </summary>
      private string                   defaultProfileName;
      private List<InvUserProfile>     profiles;
      /// <summary>
      /// Set by add, edit and remove; cleared when a new list is assigned or settings are applied;
      /// while set, UpdateContent reports a change without comparing settings.
      /// </summary>
      private bool                     profileListWasChanged;
      /// <summary>
      /// True until the view has been filled from profiles, so a page that is hidden can defer
      /// filling until its list view is shown.
      /// </summary>
      private bool                     profileListWasNotInitialized = true;
      private UserProfileCreateDelegate profileCreateProc;

      #endregion // Fields


      #region Construction & Destruction

      public UserProfilesSettingsPage()
      {
         InitializeComponent();
      }

      #endregion // Construction & Destruction


      #region Public Properties

      public List<InvUserProfile> Profiles
      {
         get
         {
            return profiles;
         }
         set
         {
            // Compares references, so assigning the same list instance again does not rebuild the
            // view or reset the change flag.
            if (profiles != value)
            {
               profiles = value;

               if (Visible)
               {
                  InitializeProfileListView();
               }
               else
               {
                  // The view is filled later, by OnListViewProfilesVisibleChanged, when the list
                  // view first becomes visible.
                  profileListWasNotInitialized = true;
               }
      
               profileListWasChanged = false;

               UpdateContent();
            }
         }
      }

      public UserProfileCreateDelegate ProfileCreateProc
      {
         set
         {
            profileCreateProc = value;
         }
      }

      #endregion // Public Properties


      #region Event Handlers

      private void OnButtonAddProfileClick(object sender, EventArgs e)
      {
         // The profile is created before the dialog and passed to it along with the current list;
         // after OK, its Name becomes the item key.
         InvUserProfile profile = CreateUserProfile(string.Empty, string.Empty, string.Empty);
         InvUserProfileDialog dlg = new InvUserProfileDialog(profiles, profile);

         dlg.Initialize();

         if (dlg.ShowDialog() == DialogResult.OK)
         {
            // Null means an item with that name already exists; in that case the profile is not
            // added to profiles and nothing counts as changed.
            UltraListViewItem item = AddUserProfileItem(profile);

            if (item != null)
            {
               listViewProfiles.ActiveItem = item;
               listViewProfiles.SelectedItems.Clear();
               listViewProfiles.SelectedItems.Add(item);

               // When the list was empty, the new profile becomes the default, and there is no
               // previous default to reset.
               if (listViewProfiles.Items.Count == 1)
               {
                  MakeDefault(item, false, true);
               }

               profiles.Add(profile);
               profileListWasChanged = true;

               UpdateContent();
            }
         }
      }

      private void OnButtonEditProfileClick(object sender, EventArgs e)
      {
         // Works on the active item; UpdateContent enables this button only while an active item
         // exists.
         InvUserProfile profile = listViewProfiles.ActiveItem.Tag as InvUserProfile;
         InvUserProfileDialog dlg = new InvUserProfileDialog(profiles, profile);

         dlg.Initialize();

         if (dlg.ShowDialog() == DialogResult.OK)
         {
            listViewProfiles.ActiveItem.Key = profile.Name;
            listViewProfiles.ActiveItem.Value = profile.Name;
            // Keeps defaultProfileName in step when the default profile is renamed, so the saved
            // default follows the new name.
            if (profile.IsDefault)
            {
               defaultProfileName = profile.Name;
            }
            profileListWasChanged = true;

            UpdateContent();
         }
      }

      private void OnButtonRemoveProfileClick(object sender, EventArgs e)
      {
         if (InvMessageBox.ShowQuestion(this, Translator.GetString(GetType(), "ProfileRemoveQuery")) == DialogResult.Yes)
         {
            bool defaultProfileWasRemoved = false;

            // The selected items are copied first, so the loop does not enumerate SelectedItems
            // while items are being taken out of the view.
            List<UltraListViewItem> selectedItems = new List<UltraListViewItem>();

            foreach (UltraListViewItem selected in listViewProfiles.SelectedItems)
            {
               selectedItems.Add(selected);
            }

            foreach (UltraListViewItem item in selectedItems)
            {
               InvUserProfile profile = item.Tag as InvUserProfile;

               // The default is detected by name; once it is found, later items skip the
               // comparison.
               if (!defaultProfileWasRemoved && profile.Name == defaultProfileName)
               {
                  defaultProfileWasRemoved = true;
               }

               profiles.Remove(profile);
               listViewProfiles.Items.Remove(item);
            }

            listViewProfiles.SelectedItems.Clear();
            listViewProfiles.ActiveItem = null;

            // Example: removing default A from A, B, C makes B the default. If no items remain,
            // the name becomes empty, and applying then forces always-ask.
            if (defaultProfileWasRemoved)
            {
               if (listViewProfiles.Items.Count > 0)
               {
                  MakeDefault(listViewProfiles.Items[0], false, true);
               }
               else
               {
                  defaultProfileName = string.Empty;
               }
            }

            profileListWasChanged = true;

            UpdateContent();
         }
      }

      private void OnButtonSetDefaultProfileClick(object sender, EventArgs e)
      {
         // Clicking on the current default does nothing. Otherwise the old default loses its flag
         // and bold before the active item is marked.
         if (listViewProfiles.ActiveItem != GetDefault())
         {
            MakeDefault(listViewProfiles.ActiveItem, true, true);
            // No change flag is set here; UpdateContent notices the new defaultProfileName by
            // comparing it with the saved default.
            UpdateContent();
         }
      }

      private void OnListViewProfilesItemActivated(object sender, Infragistics.Win.UltraWinListView.ItemActivatedEventArgs e)
      {
         UpdateContent();
      }

      private void OnListViewProfilesItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
      {
         UpdateContent();
      }

      private void OnListViewProfilesVisibleChanged(object sender, EventArgs e)
      {
         // Fills the view only on the first show after a list was assigned while hidden; later
         // visibility changes do nothing here.
         if (listViewProfiles.Visible && profileListWasNotInitialized)
         {
            InitializeProfileListView();
            UpdateContent();
         }
      }

      private void OnRadioGroupCredentialsSettingsValueChanged(object sender, EventArgs e)
      {
         UpdateContent();
      }

      #endregion // Event Handlers


      #region InvSettingsPage Overrides

      protected override void InitChildControls()
      {
         base.InitChildControls();

         if (InvApplication.UserSettings != null)
         {
            // These saved values are also the baseline that UpdateContent compares against to
            // decide SettingsChanged.
            radioGroupCredentialsSettings.Value = InvApplication.UserSettings.AlwaysAskCredentials;
            defaultProfileName = InvApplication.UserSettings.DefaultUserProfile;
         }
      }

      public override void Translate()
      {
         base.Translate();
         
         // Labels

         groupBoxUserProfiles.Text = Translator.GetString(GetType(), "GroupUserProfiles");
         groupBoxCredentialsSettings.Text = Translator.GetString(GetType(), "GroupCredentialsSettings");

         // Buttons

         buttonAddProfile.Text = CommonStrings.GetButtonName("Add");
         buttonEditProfile.Text = CommonStrings.GetButtonName("Edit");
         buttonRemoveProfile.Text = CommonStrings.GetButtonName("Remove");
         buttonSetDefaultProfile.Text = Translator.GetString(GetType(), "ButtonSetDefaultProfile");

         // Radio Group

         radioGroupCredentialsSettings.Items[0].DisplayText = Translator.GetString(GetType(), "RadioAlwaysAsk");
         // Index 0 is the true (always ask) item and index 1 the false (use default) item, in the
         // order InitializeComponent adds them.
         radioGroupCredentialsSettings.Items[1].DisplayText = Translator.GetString(GetType(), "RadioUseDefault");
      }

      protected override void InitEventHandlers()
      {
         base.InitEventHandlers();

         buttonAddProfile.Click += OnButtonAddProfileClick;
         buttonEditProfile.Click += OnButtonEditProfileClick;
         buttonRemoveProfile.Click += OnButtonRemoveProfileClick;
         buttonSetDefaultProfile.Click += OnButtonSetDefaultProfileClick;
         listViewProfiles.ItemActivated += OnListViewProfilesItemActivated;
         listViewProfiles.ItemSelectionChanged += OnListViewProfilesItemSelectionChanged;
         listViewProfiles.VisibleChanged += OnListViewProfilesVisibleChanged;
         radioGroupCredentialsSettings.ValueChanged += OnRadioGroupCredentialsSettingsValueChanged;
      }

      protected override bool ApplySettingsImpl()
      {
         if (InvApplication.UserSettings != null)
         {
            // Stored as true when the group is disabled because there are no profiles, when the
            // always-ask option is picked, or when no default name exists. It is false only with
            // profiles, a default, and the second option chosen.
            InvApplication.UserSettings.AlwaysAskCredentials = (!radioGroupCredentialsSettings.Enabled) || (((bool)radioGroupCredentialsSettings.Value) == true) || String.IsNullOrEmpty(defaultProfileName); // we have to force query for credentials if there is no default
            InvApplication.UserSettings.DefaultUserProfile = defaultProfileName;
         }

         // Only the list flag is cleared here; SettingsChanged itself is not recomputed in this
         // method.
         profileListWasChanged = false;

         return true;
      }

      #endregion // InvSettingsPage Overrides


      #region Private Methods

      private void UpdateContent()
      {
         if (profiles != null)
         {
            buttonAddProfile.Enabled = true;
            // Edit and set default need an active item; remove needs at least one selected item;
            // the credentials choice is enabled only while at least one profile is listed.
            buttonEditProfile.Enabled = buttonSetDefaultProfile.Enabled = (listViewProfiles.ActiveItem != null);
            buttonRemoveProfile.Enabled = (listViewProfiles.SelectedItems.Count > 0);
            radioGroupCredentialsSettings.Enabled = (listViewProfiles.Items.Count > 0);
         }
         else
         {
            // No list has been assigned, so every control is disabled.
            buttonAddProfile.Enabled = buttonEditProfile.Enabled = buttonRemoveProfile.Enabled = buttonSetDefaultProfile.Enabled = radioGroupCredentialsSettings.Enabled = false;
         }

         bool changed = profileListWasChanged;
            
         if ((!changed) && (InvApplication.UserSettings != null))
         {
            // A disabled group counts as always ask, as it does in ApplySettingsImpl.
            bool alwaysAsk = !radioGroupCredentialsSettings.Enabled || (bool)radioGroupCredentialsSettings.Value;

            changed = InvApplication.UserSettings.AlwaysAskCredentials != alwaysAsk;

            if (!changed)
            {
               changed = InvApplication.UserSettings.DefaultUserProfile != defaultProfileName;
            }
         }

         SettingsChanged = changed;
      }

      private void InitializeProfileListView()
      {
         // Clears selection and items, so assigning a new list rebuilds the view from scratch.
         listViewProfiles.SelectedItems.Clear();
         listViewProfiles.Items.Clear();

         foreach (InvUserProfile profile in profiles)
         {
            // add profile to list

            UltraListViewItem item = AddUserProfileItem(profile);
            
            // manage default flag

            if (item != null && profile.IsDefault)
            {
               defaultProfileName = profile.Name;
               // If several profiles carry IsDefault, each is shown bold and the last one's name
               // ends up in defaultProfileName.
               MakeDefault(item, false, false); // 'make default' but do not reset previous and dont change profile one more time
            }
         }

         if (listViewProfiles.Items.Count > 0)
         {
            // The first item becomes active and selected, so edit and set default are usable right
            // away.
            listViewProfiles.ActiveItem = listViewProfiles.Items[0];
            listViewProfiles.SelectedItems.Add(listViewProfiles.ActiveItem);
         }

         profileListWasNotInitialized = false;
      }
      
      private UltraListViewItem AddUserProfileItem(InvUserProfile profile)
      {
         UltraListViewItem item = null;

         // Item keys are profile names; a name that is already present is rejected, and null is
         // returned.
         if (!listViewProfiles.Items.Exists(profile.Name))
         {
            item = listViewProfiles.Items.Add(profile.Name, profile.Name);
            item.Appearance.Image = ImageLoader.GetImage("credentials");
            item.Tag = profile;
         }

         return item;
      }

      /// <summary>
      /// resetPrevious clears the flag and bold of the current default; updateValue sets the
      /// profile's flag and defaultProfileName; bold is always applied to the item.
      /// </summary>
      private void MakeDefault(UltraListViewItem item, bool resetPrevious, bool updateValue)
      {
         if (resetPrevious)
         {
            UltraListViewItem previousDefault = GetDefault();

            if (previousDefault != null)
            {
               (previousDefault.Tag as InvUserProfile).IsDefault = false;
               previousDefault.Appearance.FontData.Bold = DefaultableBoolean.False;
            }
         }

         if (updateValue)
         {
            (item.Tag as InvUserProfile).IsDefault = true;
            defaultProfileName = (item.Tag as InvUserProfile).Name;
         }

         item.Appearance.FontData.Bold = DefaultableBoolean.True;
      }

      private UltraListViewItem GetDefault()
      {
         // With no default name, this returns null even if some item still has IsDefault set.
         if (String.IsNullOrEmpty(defaultProfileName))
            return null;

         // Looks for the first item by its IsDefault flag, not by matching defaultProfileName.
         foreach (UltraListViewItem item in listViewProfiles.Items)
         {
            if ((item.Tag as InvUserProfile).IsDefault)
               return item;
         }

         return null;
      }

      private InvUserProfile CreateUserProfile(string name, string login, string password)
      {
         // With no factory assigned, a plain profile is built from the given values.
         if (profileCreateProc == null)
         {
            return new InvUserProfile(name, login, password);
         }

         return profileCreateProc(name, login, password);
      }

      #endregion // Private Methods
            

      #region Component Designer generated code

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         // Designer components are disposed only on an explicit Dispose, not when this runs from a
         // finalizer.
         if (disposing && (components != null))
            components.Dispose();

         base.Dispose(disposing);
      }

      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
         Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
         Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
         this.groupBoxUserProfiles = new InvGroupBox();
         this.localizationContainer = new InvLocalizationContainer();
         this.listViewProfiles = new InvListView();
         this.buttonAddProfile = new InvButton();
         this.buttonEditProfile = new InvButton();
         this.buttonRemoveProfile = new InvButton();
         this.buttonSetDefaultProfile = new InvButton();
         this.groupBoxCredentialsSettings = new InvGroupBox();
         this.radioGroupCredentialsSettings = new InvRadioGroup();
         ((ISupportInitialize)(this.groupBoxUserProfiles)).BeginInit();
         this.groupBoxUserProfiles.SuspendLayout();
         this.localizationContainer.Panel1.SuspendLayout();
         this.localizationContainer.Panel2.SuspendLayout();
         this.localizationContainer.SuspendLayout();
         ((ISupportInitialize)(this.listViewProfiles)).BeginInit();
         ((ISupportInitialize)(this.groupBoxCredentialsSettings)).BeginInit();
         this.groupBoxCredentialsSettings.SuspendLayout();
         ((ISupportInitialize)(this.radioGroupCredentialsSettings)).BeginInit();
         this.SuspendLayout();
         // 
         // groupBoxUserProfiles
         // 
         this.groupBoxUserProfiles.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom)
                     | AnchorStyles.Left)
                     | AnchorStyles.Right);
         this.groupBoxUserProfiles.Controls.Add(this.localizationContainer);
         this.groupBoxUserProfiles.Location = new System.Drawing.Point(0, 0);
         this.groupBoxUserProfiles.Name = "groupBoxUserProfiles";
         this.groupBoxUserProfiles.Size = new System.Drawing.Size(565, 307);
         this.groupBoxUserProfiles.SupportThemes = false;
         this.groupBoxUserProfiles.TabIndex = 0;
         this.groupBoxUserProfiles.Text = "groupBoxUserProfiles";
         // 
         // localizationContainer
         // 
         this.localizationContainer.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom)
                     | AnchorStyles.Left)
                     | AnchorStyles.Right);
         this.localizationContainer.Location = new System.Drawing.Point(6, 19);
         this.localizationContainer.Name = "localizationContainer";
         // 
         // localizationContainer.Panel1
         // 
         this.localizationContainer.Panel1.Controls.Add(this.listViewProfiles);
         // 
         // localizationContainer.Panel2
         // 
         this.localizationContainer.Panel2.Controls.Add(this.buttonAddProfile);
         this.localizationContainer.Panel2.Controls.Add(this.buttonEditProfile);
         this.localizationContainer.Panel2.Controls.Add(this.buttonRemoveProfile);
         this.localizationContainer.Panel2.Controls.Add(this.buttonSetDefaultProfile);
         this.localizationContainer.Size = new System.Drawing.Size(553, 282);
         this.localizationContainer.SplitterDistance = 431;
         this.localizationContainer.TabIndex = 0;
         // 
         // listViewProfiles
         // 
         this.listViewProfiles.Dock = System.Windows.Forms.DockStyle.Fill;
         this.listViewProfiles.Location = new System.Drawing.Point(0, 0);
         this.listViewProfiles.Name = "listViewProfiles";
         this.listViewProfiles.Size = new System.Drawing.Size(431, 282);
         this.listViewProfiles.TabIndex = 1;
         this.listViewProfiles.Text = "invListView1";
         this.listViewProfiles.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Icons;
         // 
         // buttonAddProfile
         // 
         this.buttonAddProfile.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
         this.buttonAddProfile.Location = new System.Drawing.Point(3, 0);
         this.buttonAddProfile.Name = "buttonAddProfile";
         this.buttonAddProfile.Size = new System.Drawing.Size(125, 22);
         this.buttonAddProfile.TabIndex = 2;
         this.buttonAddProfile.Text = "buttonAddProfile";
         // 
         // buttonEditProfile
         // 
         this.buttonEditProfile.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
         this.buttonEditProfile.Location = new System.Drawing.Point(3, 28);
         this.buttonEditProfile.Name = "buttonEditProfile";
         this.buttonEditProfile.Size = new System.Drawing.Size(125, 22);
         this.buttonEditProfile.TabIndex = 3;
         this.buttonEditProfile.Text = "buttonEditProfile";
         // 
         // buttonRemoveProfile
         // 
         this.buttonRemoveProfile.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
         this.buttonRemoveProfile.Location = new System.Drawing.Point(3, 56);
         this.buttonRemoveProfile.Name = "buttonRemoveProfile";
         this.buttonRemoveProfile.Size = new System.Drawing.Size(125, 22);
         this.buttonRemoveProfile.TabIndex = 4;
         this.buttonRemoveProfile.Text = "buttonRemoveProfile";
         // 
         // buttonSetDefaultProfile
         // 
         this.buttonSetDefaultProfile.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
         this.buttonSetDefaultProfile.Location = new System.Drawing.Point(3, 84);
         this.buttonSetDefaultProfile.Name = "buttonSetDefaultProfile";
         this.buttonSetDefaultProfile.Size = new System.Drawing.Size(125, 22);
         this.buttonSetDefaultProfile.TabIndex = 5;
         this.buttonSetDefaultProfile.Text = "buttonSetDefaultProfile";
         // 
         // groupBoxCredentialsSettings
         // 
         this.groupBoxCredentialsSettings.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left)
                     | AnchorStyles.Right);
         this.groupBoxCredentialsSettings.Controls.Add(this.radioGroupCredentialsSettings);
         this.groupBoxCredentialsSettings.Location = new System.Drawing.Point(0, 313);
         this.groupBoxCredentialsSettings.Name = "groupBoxCredentialsSettings";
         this.groupBoxCredentialsSettings.Size = new System.Drawing.Size(565, 77);
         this.groupBoxCredentialsSettings.SupportThemes = false;
         this.groupBoxCredentialsSettings.TabIndex = 1;
         this.groupBoxCredentialsSettings.Text = "groupBoxCredentialsSettings";
         // 
         // radioGroupCredentialsSettings
         // 
         this.radioGroupCredentialsSettings.BorderStyle = UIElementBorderStyle.None;
         this.radioGroupCredentialsSettings.CheckedIndex = 0;
         this.radioGroupCredentialsSettings.ItemAppearance = appearance1;
         valueListItem1.DataValue = true;
         valueListItem1.DisplayText = "Always query for credentials";
         valueListItem2.DataValue = false;
         valueListItem2.DisplayText = "Use default user profile";
         this.radioGroupCredentialsSettings.Items.Add(valueListItem1);
         this.radioGroupCredentialsSettings.Items.Add(valueListItem2);
         this.radioGroupCredentialsSettings.ItemSpacingVertical = 4;
         this.radioGroupCredentialsSettings.Location = new System.Drawing.Point(10, 22);
         this.radioGroupCredentialsSettings.Name = "radioGroupCredentialsSettings";
         this.radioGroupCredentialsSettings.Size = new System.Drawing.Size(414, 39);
         this.radioGroupCredentialsSettings.TabIndex = 0;
         this.radioGroupCredentialsSettings.Text = "Always query for credentials";
         // 
         // UserProfilesSettingsPage
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.groupBoxUserProfiles);
         this.Controls.Add(this.groupBoxCredentialsSettings);
         this.Name = "UserProfilesSettingsPage";
         this.Size = new System.Drawing.Size(565, 390);
         ((ISupportInitialize)(this.groupBoxUserProfiles)).EndInit();
         this.groupBoxUserProfiles.ResumeLayout(false);
         this.localizationContainer.Panel1.ResumeLayout(false);
         this.localizationContainer.Panel2.ResumeLayout(false);
         this.localizationContainer.ResumeLayout(false);
         ((ISupportInitialize)(this.listViewProfiles)).EndInit();
         ((ISupportInitialize)(this.groupBoxCredentialsSettings)).EndInit();
         this.groupBoxCredentialsSettings.ResumeLayout(false);
         ((ISupportInitialize)(this.radioGroupCredentialsSettings)).EndInit();
         this.ResumeLayout(false);

      }

      #endregion

      #endregion // Component Designer generated code

   }
}
