using Infragistics.Win;

namespace Dravelin.SharedGui.Common.Filters
{
  /// <summary>
  /// Resolves the drawing state of a button-like UI element (a check box, scroll arrow or thumb, edit or drop-down button).
  /// </summary>
  internal static class InvButtonStateResolver
  {
    /// <summary>
    /// Gets the state in which the element is to be drawn.
    /// </summary>
    /// <param name="element">The element to draw.</param>
    /// <returns>Disabled when the element is disabled, Pressed when the mouse is down on it,
    /// Hover when the mouse is over it, otherwise Normal.</returns>
    public static InvButtonState Resolve(UIElement element)
    {
      // The order sets priority. A disabled element is never drawn pressed or hovered, and a
      // pressed element is never drawn as hovered.
      if (!element.Enabled)
        return InvButtonState.Disabled;
      if (element.IsMouseDown)
        return InvButtonState.Pressed;
      if (element.IsMouseOver)
        return InvButtonState.Hover;
      return InvButtonState.Normal;
    }
  }
}
