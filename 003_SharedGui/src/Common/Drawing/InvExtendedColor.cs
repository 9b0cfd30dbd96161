/*
 * Holds the fixed colours that the drawing code uses for button, check box, scroll bar, table and
 * calendar parts, each as a read-only static property. Most are built from RGB values with
 * Color.FromArgb, which gives a fully opaque colour. The disabled colours and the plain button
 * text come from InvColor, so they follow that palette. Several values repeat across groups, so
 * changing one leaves its twins as they were.
 */
using System.Drawing;

namespace Dravelin.SharedGui.Common.Drawing
{
  /// <summary>
  /// Colours of the drawn parts of the controls (buttons, check boxes, scroll bars, tables, calendar),
  /// in the palette of <see cref="InvColor"/>.
  /// </summary>
  public static class InvExtendedColor
  {
    #region Buttons

    /// <summary>
    /// The same value as ButtonHighlightDefaultBottom, ButtonHighlightDefaultGradientEnd,
    /// ScrollTrackPressedGradientEnd and TableHeaderBorder; each is its own literal, so editing one
    /// leaves the others unchanged.
    /// </summary>
    public static Color ButtonBorder { get { return Color.FromArgb(155, 185, 240); } }
    public static Color ButtonBorderHover { get { return Color.FromArgb(105, 150, 230); } }
    /// <summary>
    /// The pressed border shares its value with TableHeaderCheckBoxCheck.
    /// </summary>
    public static Color ButtonBorderPressed { get { return Color.FromArgb(0, 81, 150); } }
    public static Color ButtonBorderDisabled { get { return InvColor.ControlBorderDisabled; } }
    public static Color ButtonText { get { return InvColor.ControlText; } }
    public static Color ButtonTextHover { get { return Color.FromArgb(0, 60, 120); } }
    public static Color ButtonTextPressed { get { return Color.FromArgb(0, 40, 90); } }
    public static Color ButtonTextDisabled { get { return InvColor.ControlTextDisabled; } }
    /// <summary>
    /// Top equals GradientBegin and Bottom equals GradientEnd, both here and in the hover set
    /// below.
    /// </summary>
    public static Color ButtonHighlightDefaultTop { get { return Color.FromArgb(206, 222, 250); } }
    public static Color ButtonHighlightDefaultBottom { get { return Color.FromArgb(155, 185, 240); } }
    public static Color ButtonHighlightDefaultGradientBegin { get { return Color.FromArgb(206, 222, 250); } }
    public static Color ButtonHighlightDefaultGradientEnd { get { return Color.FromArgb(155, 185, 240); } }
    public static Color ButtonHighlightHoverTop { get { return Color.FromArgb(255, 231, 162); } }
    public static Color ButtonHighlightHoverBottom { get { return Color.FromArgb(238, 182, 48); } }
    public static Color ButtonHighlightHoverGradientBegin { get { return Color.FromArgb(255, 231, 162); } }
    public static Color ButtonHighlightHoverGradientEnd { get { return Color.FromArgb(238, 182, 48); } }

    #endregion

    #region Check boxes

    public static Color CheckBoxBorder { get { return Color.FromArgb(28, 81, 128); } }
    public static Color CheckBoxBorderDisabled { get { return InvColor.ControlBorderDisabled; } }
    public static Color CheckBoxCheck { get { return Color.FromArgb(33, 161, 33); } }
    public static Color CheckBoxCheckDisabled { get { return InvColor.ControlTextDisabled; } }
    public static Color CheckBoxHighlightHoverGradientBegin { get { return Color.FromArgb(255, 240, 207); } }
    public static Color CheckBoxHighlightHoverGradientEnd { get { return Color.FromArgb(248, 179, 48); } }

    #endregion

    #region Scroll bars

    public static Color ScrollTrackGradientBegin { get { return Color.FromArgb(243, 243, 243); } }
    public static Color ScrollTrackGradientEnd { get { return Color.FromArgb(254, 254, 254); } }
    /// <summary>
    /// Both ends of the disabled track are InvColor.FormBackground, so this gradient draws as one
    /// flat colour.
    /// </summary>
    public static Color ScrollTrackDisabledGradientBegin { get { return InvColor.FormBackground; } }
    public static Color ScrollTrackDisabledGradientEnd { get { return InvColor.FormBackground; } }
    /// <summary>
    /// The pressed track reuses the default button highlight pair, (206,222,250) to (155,185,240).
    /// </summary>
    public static Color ScrollTrackPressedGradientBegin { get { return Color.FromArgb(206, 222, 250); } }
    public static Color ScrollTrackPressedGradientEnd { get { return Color.FromArgb(155, 185, 240); } }

    #endregion

    #region Tables and calendar

    public static Color TableCellBorder { get { return Color.FromArgb(221, 221, 221); } }
    public static Color TableHeaderBorder { get { return Color.FromArgb(155, 185, 240); } }
    public static Color TableHeaderCheckBoxCheck { get { return Color.FromArgb(0, 81, 150); } }
    public static Color CalendarTextHoliday { get { return Color.FromArgb(204, 0, 0); } }

    #endregion
  }
}
