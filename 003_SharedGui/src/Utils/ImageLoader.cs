/*
 * Loads images from the resource table by building a key from a prefix and the caller's arguments
 * and passing it to GetImage. Every key is lowercased before lookup, so resource names must be
 * stored in lowercase. A key that matches no resource yields null rather than an exception.
 */
using System;
using System.Drawing;

using Dravelin.SharedGui.Common;

namespace Dravelin.SharedGui.Utils
{
  internal static class ImageLoader
  {
    private static System.Resources.ResourceManager resourceManager = null;

    private static System.Resources.ResourceManager ResourceManager
    {
      get
      {
        // Created on first use and kept for later calls; the base name selects the
        // Properties.Resources table in the assembly returned by GetCallingAssembly.
        if (resourceManager == null)
          resourceManager = new System.Resources.ResourceManager("Dravelin.SharedGui.Properties.Resources", System.Reflection.Assembly.GetCallingAssembly());
        return resourceManager;
      }
    }

    public static Image GetImage(string name)
    {
      // Enum values formatted with {0} become their names and are then lowercased, so
      // GetRadioGroup(CheckState.Checked, s) looks up "radiogroup_checked_" followed by the state
      // character.
      return (Image)ResourceManager.GetObject(name.ToLower());
    }

    public static Image GetAboutBackground()
    {
      return GetImage("about_background");
    }

    public static Image GetButtonBackground(InvButtonState state, string part)
    {
      // The state is cast to char, so the key holds the character whose code equals the enum's
      // value, not the enum's name.
      return GetImage(String.Format("button_{0}_{1}", (char)state, part));
    }
 
    public static Image GetLogotype()
    {
      return GetImage("logotype");
    }

    public static Image GetMessageBoxIcon(Forms.InvMessageBox.InvMessageBoxType type)
    {
      return GetImage(String.Format("messagebox_{0}", type));
    }

    public static Image GetRadioGroup(System.Windows.Forms.CheckState type, InvButtonState state)
    {
      return GetImage(String.Format("radiogroup_{0}_{1}", type, (char)state));
    }

    public static Image GetSplitterBackground(bool horizontal)
    {
      return GetImage(String.Format("splitter_{0}", horizontal ? "horizontal" : "vertical"));
    }

    public static Image GetSatusBarBackground()
    {
      return GetImage("statusbar");
    }

    public static Image GetTableBackground(bool header)
    {
      return GetImage(String.Format("table_{0}", header ? "header" : "cell"));
    }

    public static Image GetTableSortIndicator(bool ascending)
    {
      return GetImage(String.Format("table_header_sort_{0}", ascending ? "ascending" : "descending"));
    }

    public static Image GetTaskButtonImage(InvTaskButtonType type, InvButtonState state)
    {
      return GetImage(String.Format("taskbutton_{0}_{1}", type, (char)state));
    }

    public static Image GetTipImage()
    {
      return GetImage("tip");
    }

    public static Image GetTitleBackground(InvTitleType type)
    {
      return GetImage(String.Format("title_{0}", type));
    }

    public static Image GetToolbarBackground(string part)
    {
      return GetImage(String.Format("toolbar_{0}", part));
    }

    public static Image GetWizardBackground(string part)
    {
      return GetImage(String.Format("wizard_background_{0}", part));
    }

    public static Image GetActivationWizardImage()
    {
      return GetImage("activationwizard");
    }

    public static Image GetAnimationFrame(string name, int number)
    {
      // For example GetAnimationFrame("Busy", 3) builds "Busy_3" and looks up "busy_3".
      return GetImage(String.Format("{0}_{1}", name, number));
    }
  }
}
