/*
 * Helpers for controls: one reports whether code runs at runtime rather than under a designer. The
 * other two switch a control's active state and change the caller's ref flag only when the
 * requested value differs from it.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Dravelin.SharedGui.Common;

namespace Dravelin.SharedGui.Utils
{
   internal static class GuiUtility
   {
      #region Public Properties

      public static bool RuntimeMode
      {
         get
         {
            return (LicenseManager.UsageMode == LicenseUsageMode.Runtime);
         }
      }

      #endregion // Public Properties


      #region Public Methods

      public static void SetControlActiveState(Control control, bool value, ref bool active)
      {
         if (value != active)
         {
         
            foreach (Control c in control.Controls)
            {
               IActiveControl ac = c as IActiveControl;

               if (ac != null)
               {
                  ac.Active = value;
               }
            }

            active = value;
         }
      }

      /// <summary>
      /// On deactivation, the current Enabled value is saved in enabled and the control is
      /// disabled; on activation, the saved value is restored, so a control that was disabled
      /// beforehand stays disabled.
      /// </summary>
      public static void SetControlActiveState(Control control, bool value, ref bool active, ref bool enabled)
      {
         if (value != active)
         {
            if (!value)
            {
               enabled = control.Enabled;
            }

            control.Enabled = value;

            if (value)
            {
               control.Enabled = enabled;
            }

            active = value;
         }
      }

      #endregion // Public Methods
   }
}
