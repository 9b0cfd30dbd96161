using System;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedGui.Common.Translation
{
    /// <summary>
    /// Strings shared by the forms and controls: button captions and tool tips.
    /// </summary>
    public static class CommonStrings
    {
        /// <summary>
        /// Gets the caption of a button (the string <c>Button_{name}</c> of SharedGui).
        /// </summary>
        /// <param name="name">Name of the button, such as OK, Cancel or a <see cref="System.Windows.Forms.DialogResult"/> name.</param>
        public static string GetButtonName(string name)
        {
            // The lookup always uses SharedGui's assembly, whatever the caller's assembly is. For
            // example, "OK" looks up "Button_OK".
            return Translator.GetString(typeof(CommonStrings).Assembly, "Button_" + name);
        }

        /// <summary>
        /// Gets the tool tip text of a control (the string <c>{type name}_{key}_ToolTip</c> of the type's assembly).
        /// </summary>
        /// <param name="type">Type of the form or control that holds the control.</param>
        /// <param name="key">Name of the control.</param>
        public static string GetToolTipText(Type type, string key)
        {
            // Only the "_ToolTip" suffix is added here. For example, key "Save" is looked up as
            // "Save_ToolTip" for the given type.
            return Translator.GetString(type, key + "_ToolTip");
        }
    }
}
