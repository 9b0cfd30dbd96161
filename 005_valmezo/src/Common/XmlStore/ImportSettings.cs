/*
 * Reads an XML settings file into the user profiles and server storage as a background task.
 * PerformTask calls XmlSettings.Load with the stored path and storages and keeps the outcome. Load
 * shows a modal task form wrapping this task and returns that outcome once the dialog has closed.
 */
using System.Windows.Forms;
using Dravelin.SharedGui.Common.Background;
using Dravelin.SharedGui.Forms.Specialized;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Security;

namespace Dravelin.Valmezo.Client.Common.XmlStore
{
    public class ImportSettings : InvBackgroundTask
    {
        private readonly string settingsFile;
        private readonly InvUserProfileStorage userProfiles;
        private readonly ServerStorage serverStorage;
        /// <summary>
        /// Stays false unless PerformTask runs before Load returns it, so false covers both a
        /// failed load and a task that never ran.
        /// </summary>
        private bool result;

        public ImportSettings(string settingsFile, InvUserProfileStorage userProfiles, ServerStorage serverStorage)
        {
            this.settingsFile = settingsFile;
            this.userProfiles = userProfiles;
            this.serverStorage = serverStorage;
        }

        public override void PerformTask()
        {
            result = XmlSettings.Load(settingsFile, userProfiles, serverStorage);
        }

        public bool Load()
        {
            InvBackgroundTaskForm backgroundTaskForm = new InvBackgroundTaskForm(this);
            backgroundTaskForm.Initialize();
            backgroundTaskForm.ShowDialog();
            return result;
        }
    }
}
