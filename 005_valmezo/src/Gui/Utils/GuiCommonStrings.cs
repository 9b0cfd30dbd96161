/*
 * Looks up localized GUI text through the shared Translator, building each resource key from a
 * fixed prefix or suffix around the caller's name. Each member returns the lookup result directly,
 * with no caching or shared state.
 */
using System;
using System.Resources;
using System.Text;

using Dravelin.SharedCore.Common;


namespace Dravelin.Valmezo.Client.Gui.Utils
{
    static class GuiCommonStrings
    {
        public static string CompanyName
        {
            get
            {
                return Dravelin.SharedCore.Common.Translator.GetString("Company_Name");
            }
        }

        public static string ProjectName
        {
            get
            {
                return Dravelin.SharedCore.Common.Translator.GetString("Project_Name");

            }
        }

        public static string GetCommonString(string name)
        {
            // Only the prefix is added, so "Save" becomes the key "Common_Save".
            return Dravelin.SharedCore.Common.Translator.GetString("Common_" + name);
        }

        public static string GetButtonName(string name)
        {
            // Calling ToString on a null name throws NullReferenceException before any lookup.
            return Dravelin.SharedCore.Common.Translator.GetString("Button_" + name.ToString());
        }

        public static string GetButtonToolTip(string name)
        {
            // For "Save" this looks up "Button_Save_ToolTip".
            return Dravelin.SharedCore.Common.Translator.GetString("Button_" + name.ToString() + "_ToolTip");
        }

		public static string GetTooltipString(Type type, string key)
		{
			// Uses the Translator overload that also takes a Type.
			return Dravelin.SharedCore.Common.Translator.GetString(type, key.ToString() + "_ToolTip");
		}
    }
}
