/*
 * Custom draw filter for the shared button control. For button elements it takes over only the
 * theme-drawing phase and paints a highlight on enabled, unpressed buttons. Every other element is
 * passed to the base InvDrawFilter.
 */
using Infragistics.Win;
using Infragistics.Win.Misc;

using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Common.Drawing;

namespace Dravelin.SharedGui.Common.Filters
{
	class InvButtonDrawFilter : InvDrawFilter
	{
		public override DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
		{
			return drawParams.Element is UltraButtonUIElement ? DrawPhase.BeforeDrawTheme : base.GetPhasesToFilter(ref drawParams);
		}

		public override bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
		{
			if (drawParams.Element is UltraButtonUIElement)
			{
				UltraButtonUIElement element = (UltraButtonUIElement)drawParams.Element;
				InvButton button = element.Control as InvButton;

				if (element.Enabled && !element.IsMouseDown)
				{
					// A hovered button gets the shadow, and a default button that is not hovered
					// gets the dashes. Returning true skips the theme drawing even when no
					// highlight was painted.
					if ((button != null && button.IsDefault) || element.IsMouseOver)
						InvButtonRenderer.DrawHighlight(drawParams.Graphics, drawParams.Element.Rect, element.IsMouseOver ?
							InvButtonHighlightType.Shadow : InvButtonHighlightType.Dashes);
				}

				return true;
			}

			return base.DrawElement(drawPhase, ref drawParams);
		}
	}
}
