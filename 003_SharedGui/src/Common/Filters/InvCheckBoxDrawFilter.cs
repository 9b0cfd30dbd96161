/*
 * Replaces the drawing of a check box's indicator square with InvCheckBoxRenderer and leaves every
 * other element to the base filter.
 */
using Infragistics.Win;

using Dravelin.SharedGui.Common.Drawing;

namespace Dravelin.SharedGui.Common.Filters
{
  internal class InvCheckBoxDrawFilter : InvDrawFilter
  {
    public override DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
    {
      if (drawParams.Element is CheckIndicatorUIElement)
        return DrawPhase.BeforeDrawElement;
      return base.GetPhasesToFilter(ref drawParams);
    }
 
    public override bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
    {
      if (drawParams.Element is CheckIndicatorUIElement)
      {
        CheckBoxUIElement checkParent = (CheckBoxUIElement)drawParams.Element.GetAncestor(typeof(CheckBoxUIElement));
        // Check state and visual state come from the enclosing CheckBoxUIElement; returning true
        // marks the element as drawn and skips its default painting.
        InvCheckBoxRenderer.DrawCheckBox(drawParams.Graphics, drawParams.Element.Rect, checkParent.CheckState, InvButtonStateResolver.Resolve(checkParent));
        return true;
      }
      return base.DrawElement(drawPhase, ref drawParams);
    }
  }
}
