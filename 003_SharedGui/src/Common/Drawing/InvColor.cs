/*
 * Holds the fixed palette for the shared controls as read-only RGB colors built once at type
 * initialization. Getter-only static properties expose them, so every control reads the same
 * values. Each disabled variant sits beside its enabled counterpart for background, border and
 * text.
 */
using System.Drawing;

namespace Dravelin.SharedGui.Common.Drawing
{
  public static class InvColor
  {
    /// <summary>
    /// The form background and the disabled control background use the same 242,242,242 gray, so a
    /// disabled control blends into the form.
    /// </summary>
    private static readonly Color formBackground = Color.FromArgb(242, 242, 242);
    private static readonly Color controlBackground = Color.FromArgb(255, 255, 255);
    private static readonly Color controlBackgroundDisabled = Color.FromArgb(242, 242, 242);
    private static readonly Color controlBorder = Color.FromArgb(155, 185, 240);
    private static readonly Color controlBorderDisabled = Color.FromArgb(197, 197, 197);
    private static readonly Color controlText = Color.FromArgb(0, 81, 150);
    private static readonly Color controlTextDisabled = Color.FromArgb(128, 128, 128);

    public static Color FormBackground
    {
      get
      {
        return formBackground;
      }
    }

    public static Color ControlBackground
    {
      get
      {
        return controlBackground;
      }
    }

    public static Color ControlBackgroundDisabled
    {
      get
      {
        return controlBackgroundDisabled;
      }
    }

    public static Color ControlBorder
    {
      get
      {
        return controlBorder;
      }
    }

    public static Color ControlBorderDisabled
    {
      get
      {
        return controlBorderDisabled;
      }
    }

    public static Color ControlText
    {
      get
      {
        return controlText;
      }
    }

    public static Color ControlTextDisabled
    {
      get
      {
        return controlTextDisabled;
      }
    }
  }
}
