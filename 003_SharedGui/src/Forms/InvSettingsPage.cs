using System.ComponentModel;

namespace Dravelin.SharedGui.Forms
{
    /// <summary>
    /// Base class of the pages of a preferences form: keeps whether its settings changed and applies them.
    /// </summary>
    public class InvSettingsPage : InvUserControl
    {
        /// <summary>
        /// Encapsulates the method that handles a change of <see cref="SettingsChanged"/>.
        /// </summary>
        public delegate void SettingsChangedValueChangedEventHandler(object sender, bool value);

        private bool settingsChanged;

        /// <summary>
        /// Occurs when <see cref="SettingsChanged"/> takes another value.
        /// </summary>
        public event SettingsChangedValueChangedEventHandler SettingsChangedValueChanged;

        /// <summary>
        /// Gets whether the page holds settings that are not applied yet.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SettingsChanged
        {
            get { return this.settingsChanged; }
            // Only the page itself can mark its settings as changed or unchanged.
            protected set
            {
                // The event is raised only on a real change, so setting the same value again
                // raises nothing.
                if (this.settingsChanged != value)
                {
                    this.settingsChanged = value;
                    if (this.SettingsChangedValueChanged != null)
                    {
                        this.SettingsChangedValueChanged(this, value);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the settings of the page.
        /// </summary>
        /// <returns>true when the settings were applied; false when they were not valid.</returns>
        public bool ApplySettings()
        {
            // SettingsChanged is cleared only when the page accepts its values; a page that
            // rejects them stays marked as changed.
            bool result = this.ApplySettingsImpl();
            if (result)
            {
                this.SettingsChanged = false;
            }
            return result;
        }

        /// <summary>
        /// Applies the settings of the page; overridden by each page.
        /// </summary>
        /// <returns>true when the settings were applied.</returns>
        protected virtual bool ApplySettingsImpl()
        {
            // The base page has nothing to check, so applying it always succeeds and clears
            // SettingsChanged.
            return true;
        }
    }
}
