using System.ComponentModel;

namespace Dravelin.SharedGui.Forms.Specialized.Preferences
{
   partial class UserProfilesSettingsPage
   {
      #region Fields

      private IContainer components = null;
      private InvGroupBox groupBoxUserProfiles;
      private InvButton buttonEditProfile;
      private InvListView listViewProfiles;
      private InvButton buttonSetDefaultProfile;
      private InvButton buttonAddProfile;
      private InvButton buttonRemoveProfile;
      private InvGroupBox groupBoxCredentialsSettings;
      private InvRadioGroup radioGroupCredentialsSettings;
      private InvLocalizationContainer localizationContainer;

      #endregion // Fields
   }
}
