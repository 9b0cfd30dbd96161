/*
 * Swallows keyboard and mouse button messages application-wide while blocking is on and the active
 * form is an InvForm whose own BlockInput is set. Setting the static BlockInput adds the single
 * shared filter to the application's message loop, and clearing it removes the filter.
 */
using System;
using System.Windows.Forms;

namespace Dravelin.SharedGui.Utils
{
  internal class InputBlocker
  {
    private static Array inputMessagesValues = Enum.GetValues(typeof(InputMessages));
    private enum InputMessages
    {
      KeyDown = 0x100,
      LButtonDown = 0x201,
      LButtonUp = 0x202,
      LButtonDblClk = 0x203,
      RButtonDown = 0x204,
      RButtonUp = 0x205,
      RButtonDblClk = 0x206,
      MButtonDown = 0x207,
      MButtonUp = 0x208,
      MButtonDblClk = 0x209,
      MouseWheel = 0x20A,
      XButtonDown = 0x20B,
      XButtonUp = 0x20C,
      XButtonDblClk = 0x20D
    }

    private class BlockInputFilter : IMessageFilter
    {
      public bool PreFilterMessage(ref Message m)
      {
        Forms.InvForm form = Form.ActiveForm as Forms.InvForm;
        if (form == null || !form.BlockInput)
          return false;

        // The message number is cast to the enum and matched by value, so 0x201 is swallowed while
        // an unlisted message such as 0x101 passes through.
        return Array.IndexOf(inputMessagesValues, (InputMessages)m.Msg) != -1;
      }
    }

    private static BlockInputFilter blockInputFilter = new BlockInputFilter();
    private static bool blockInput = false;

    public static bool BlockInput
    {
      get
      {
        return blockInput;
      }
      set
      {
        // Acting only on changes keeps the filter from being added twice or removed when absent.
        if (value != blockInput)
        {
          blockInput = value;
          if (blockInput)
            Application.AddMessageFilter(blockInputFilter);
          else
            Application.RemoveMessageFilter(blockInputFilter);
        }
      }
    }
  }
}
