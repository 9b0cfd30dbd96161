/*
 * Paints the edit and drop-down buttons of Infragistics editors with InvButtonRenderer and passes
 * every other element to the scrollable-control filter it extends.
 */
using Infragistics.Win;

namespace Dravelin.SharedGui.Common.Filters
{
    /// <summary>
    /// Draws the buttons of edit boxes (combo, date and time boxes) with the application's button style.
    /// </summary>
    public class InvEditBoxDrawFilter : InvScrollableControlDrawFilter
    {
        public override DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            // Asks only for the before-draw phase of these buttons, so DrawElement is called for
            // them before the default painting.
            return drawParams.Element is EditButtonUIElement || drawParams.Element is DropDownButtonUIElement
                ? DrawPhase.BeforeDrawElement : base.GetPhasesToFilter(ref drawParams);
        }

        public override bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            if (drawParams.Element is EditButtonUIElement || drawParams.Element is DropDownButtonUIElement)
            {
                InvButtonState state = InvButtonStateResolver.Resolve(drawParams.Element);
                InvButtonRenderer.DrawBackground(drawParams.Graphics, drawParams.Element.Rect, state);
                if (drawParams.Element is DropDownButtonUIElement)
                    InvButtonRenderer.DrawArrow(drawParams.Graphics, drawParams.Element.Rect, state, InvButtonArrowOrientation.Down);
                // Returning true tells the library that the element is drawn, so its default
                // painting is skipped; only drop-down buttons get an arrow.
                return true;
            }
            return base.DrawElement(drawPhase, ref drawParams);
        }
    }
}
