/*
 * Paints selected Infragistics grid elements in the application's own style instead of the grid's
 * default look. GetPhasesToFilter claims check boxes, sort indicators, edit buttons and drop-down
 * buttons for the BeforeDrawElement phase, and DrawElement then paints each of them with the
 * shared renderers and returns true so the grid skips its own drawing. Every other element is left
 * to the scrollable-control base filter. Edit and drop-down buttons are painted over a tiled table
 * background, which uses the static ImageAttributes instance shared by all instances of the
 * filter.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Common.Filters
{
	/// <summary>
	/// Custom drawer of table.
	/// </summary>
	internal class InvGridDrawFilter : InvScrollableControlDrawFilter
	{
        /// <summary>
        /// Created once in the static constructor and passed only when drawing the cell background,
        /// so that image is drawn with tile wrap mode.
        /// </summary>
        private static readonly ImageAttributes imageAttributes;
        static InvGridDrawFilter()
        {
            imageAttributes = new ImageAttributes();
            imageAttributes.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Tile);
	    }

		#region Overridden methods

		/// <summary>
		/// Only these four element types are intercepted, and only before they are drawn; all other
		/// elements and phases are decided by the base filter.
		/// </summary>
		public override DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
		{
			if (drawParams.Element is CheckBoxUIElement
				|| drawParams.Element is SortIndicatorUIElement
				|| drawParams.Element is EditButtonUIElement
                || drawParams.Element is DropDownButtonUIElement)
			{
				return DrawPhase.BeforeDrawElement;
			}
			return base.GetPhasesToFilter(ref drawParams);
		}

		/// <summary>
		/// Returning true for a handled element tells the grid it has already been painted, so its
		/// default drawing is skipped.
		/// </summary>
		public override bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
		{
			if(drawParams.Element is CheckBoxUIElement)
			{
				CheckBoxUIElement checkElement = (CheckBoxUIElement)drawParams.Element;
				// The inner indicator supplies the rectangle of the box itself, which is smaller
				// than the whole check box element.
				CheckIndicatorUIElement indicator = (CheckIndicatorUIElement)checkElement.GetDescendant(typeof(CheckIndicatorUIElement));

				//Draw header checkbox
				HeaderUIElement headerElem = checkElement.Parent.GetAncestor(typeof (HeaderUIElement)) as HeaderUIElement;
				// A header check box is drawn with the header border and check colors, while a
				// cell check box uses the renderer's default colors.
				if(headerElem != null)
				{
					InvCheckBoxRenderer.DrawCheckBox(drawParams.Graphics, indicator.Rect, checkElement.CheckState,
						InvButtonStateResolver.Resolve(checkElement), InvExtendedColor.TableHeaderBorder,
						InvExtendedColor.TableHeaderCheckBoxCheck);
				}
				else
				{
					// A check box that is in neither a header nor a cell is not painted, yet true
					// is still returned below, so it stays blank.
					CellUIElement cellElem = checkElement.Parent.GetAncestor(typeof (CellUIElement)) as CellUIElement;
					if(cellElem != null)
					{
						InvCheckBoxRenderer.DrawCheckBox(drawParams.Graphics, indicator.Rect, checkElement.CheckState,
							InvButtonStateResolver.Resolve(checkElement));
					}
				}

				return true;
			}

			if (drawParams.Element is SortIndicatorUIElement)
			{
                UltraGridColumn column = (UltraGridColumn)drawParams.Element.GetContext(typeof(UltraGridColumn));
				// Only an ascending column gets the ascending image; every other SortIndicator
				// value gets the other image.
				Image sortIndImg = ImageLoader.GetTableSortIndicator(column.SortIndicator == SortIndicator.Ascending);
				DrawSortIndicator(sortIndImg, drawParams);
				return true;
			}

			if (drawParams.Element is EditButtonUIElement)
			{
                // The background is painted first so the button face and dots drawn next land on
                // top of it.
                DrawCellBackground(drawParams);
				InvButtonState state = InvButtonStateResolver.Resolve(drawParams.Element);
                InvButtonRenderer.DrawBackground(drawParams.Graphics, drawParams.Element.Rect, state);
				InvButtonRenderer.DrawDots(drawParams.Graphics, drawParams.Element.Rect, state);
				return true;
			}

            if (drawParams.Element is DropDownButtonUIElement)
            {
                DrawCellBackground(drawParams);
                DropDownButtonUIElement element = (DropDownButtonUIElement) drawParams.Element;
                InvButtonState state = InvButtonStateResolver.Resolve(element);
                InvButtonRenderer.DrawBackground(drawParams.Graphics, element.Rect, state);
                InvButtonRenderer.DrawArrow(drawParams.Graphics, element.Rect, state);
                return true;
            }

		    return base.DrawElement(drawPhase, ref drawParams);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Draws sort indicator.
		/// </summary>
		/// <param name="image">Sort indicator image.</param>
		/// <param name="drawParams">Draw parameters.</param>
		private void DrawSortIndicator (Image image, UIElementDrawParams drawParams)
		{
			Rectangle elementRect = drawParams.Element.Rect;
			// Centers the image: for an element 20 wide and 16 high and an image 8 by 4, the
			// offsets are (20-8)/2 = 6 and (16-4)/2 = 6.
			Rectangle imageRect = new Rectangle(elementRect.Left + (elementRect.Width - image.Width)/2,
				elementRect.Top + (elementRect.Height - image.Height)/2, image.Width, image.Height);
            drawParams.DrawImage(image, imageRect, false, null);
		}

        /// <summary>
        /// Draws cell background
        /// </summary>
        /// <param name="drawParams">Draw parameters</param>
        private void DrawCellBackground(UIElementDrawParams drawParams)
        {
            // The background image is drawn over the whole element rectangle using the shared
            // tile-mode attributes.
            drawParams.DrawImage(ImageLoader.GetTableBackground(false), drawParams.Element.Rect, false, imageAttributes);
        }

		#endregion
	}
}
