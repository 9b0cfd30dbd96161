/*
 * Provides one shared set of Tahoma fonts at three point sizes, each in regular and bold, created
 * once when the class is first used. The three base fonts fix family and size, and the six styled
 * fonts copy a base with only the style changed. Every property returns the same instance on each
 * call, so a caller that disposes one would break every control using it.
 */
using System.Drawing;

namespace Dravelin.SharedGui.Common.Drawing
{
  public class InvFont
  {
    private static readonly string defaultFontFamily = "Tahoma";

    /// <summary>
    /// GraphicsUnit.Point makes 8.25, 11 and 14 point sizes rather than pixels.
    /// </summary>
    private static readonly Font @default = new Font(defaultFontFamily, 8.25f, 
                                                     GraphicsUnit.Point);
    private static readonly Font defaultMedium = new Font(defaultFontFamily, 11f, 
                                                          GraphicsUnit.Point);
    private static readonly Font defaultBig = new Font(defaultFontFamily, 14f, 
                                                          GraphicsUnit.Point);

    /// <summary>
    /// The Font(Font, FontStyle) constructor keeps the prototype's family, size and unit, so these
    /// fields depend on the base fonts above being initialized first, which the textual order of
    /// static initializers ensures.
    /// </summary>
    private static readonly Font regular = new Font(@default, FontStyle.Regular);
    private static readonly Font bold = new Font(@default, FontStyle.Bold);
    private static readonly Font regularMedium = new Font(defaultMedium, FontStyle.Regular);
    private static readonly Font boldMedium = new Font(defaultMedium, FontStyle.Bold);
    private static readonly Font regularBig = new Font(defaultBig, FontStyle.Regular);
    private static readonly Font boldBig = new Font(defaultBig, FontStyle.Bold);

    public static string DefaultFontFamily
    {
      get
      {
        return defaultFontFamily;
      }
    }

    public static Font Default
    {
      get
      {
        return @default;
      }
    }

    public static Font DefaultMedium
    {
      get
      {
        return defaultMedium;
      }
    }

    public static Font DefaultBig
    {
      get
      {
        return defaultBig;
      }
    }

    public static Font Regular
    {
      get
      {
        return regular;
      }
    }

    public static Font Bold
    {
      get
      {
        return bold;
      }
    }

    public static Font RegularMedium
    {
      get
      {
        return regularMedium;
      }
    }

    public static Font BoldMedium
    {
      get
      {
        return boldMedium;
      }
    }

    public static Font RegularBig
    {
      get
      {
        return regularBig;
      }
    }

    public static Font BoldBig
    {
      get
      {
        return boldBig;
      }
    }
  }
}
