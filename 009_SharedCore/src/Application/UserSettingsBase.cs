using System;
using System.Collections;

namespace Dravelin.SharedCore.Application
{
    /// <summary>
    /// Base of the application user settings: the table of settings by key.
    /// </summary>
    public abstract class UserSettingsBase
    {
        /// <summary>
        /// User settings by key.
        /// </summary>
        protected Hashtable settings;
    }
}
