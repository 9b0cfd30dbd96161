/*
 * Custom-paints Infragistics scroll bars: a flat background for the bar, themed arrow buttons, and
 * a gradient track with its thumb. GetPhasesToFilter tells the framework which phase to intercept
 * for each element type, and DrawElement then paints that element and returns true so its default
 * drawing is skipped. Button visuals come from InvButtonRenderer, with the state taken from
 * InvButtonStateResolver. The renderer draws the thumb in a horizontal layout, so vertical thumbs
 * are drawn into a bitmap and rotated.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinScrollBar;
using Dravelin.SharedGui.Common.Drawing;

namespace Dravelin.SharedGui.Common.Filters {
    public class InvScrollableControlDrawFilter : InvDrawFilter {
        /// <summary>
        /// The bar itself is intercepted only before its image background, while arrows and the
        /// track are intercepted before the whole element so their default look is fully replaced;
        /// all other elements follow the base filter.
        /// </summary>
        public override DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams) {
            if(drawParams.Element is ScrollBarUIElement) {
                return DrawPhase.BeforeDrawImageBackground;
            }
            if(drawParams.Element is ScrollArrowUIElement || drawParams.Element is ScrollTrackUIElement) {
                return DrawPhase.BeforeDrawElement;
            }
            return base.GetPhasesToFilter(ref drawParams);
        }

        /// <summary>
        /// Maps the scroll button kind to an arrow direction; any value not listed falls back to
        /// Down.
        /// </summary>
        private InvButtonArrowOrientation ResolveArrowOrientation(ScrollButton button) {
            switch(button) {
                case ScrollButton.Left: return InvButtonArrowOrientation.Left;
                case ScrollButton.Right: return InvButtonArrowOrientation.Right;
                case ScrollButton.Up: return InvButtonArrowOrientation.Up;
                case ScrollButton.Down: return InvButtonArrowOrientation.Down;
                default: return InvButtonArrowOrientation.Down;
            }
        }

        
        public override bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams) {
            if(drawParams.Element is ScrollBarUIElement) {
                using(Brush b = new SolidBrush(InvColor.FormBackground)) {
                    // Paints the whole bar area in the form background; returning true suppresses
                    // the default background image.
                    drawParams.Graphics.FillRectangle(b, drawParams.Element.Rect);
                }
                return true;
            }

            if(drawParams.Element is ScrollArrowUIElement) {
                ScrollArrowUIElement scrollArrow = (ScrollArrowUIElement)drawParams.Element;
                InvButtonState state = InvButtonStateResolver.Resolve(scrollArrow);

                InvButtonRenderer.DrawBackground(drawParams.Graphics, scrollArrow.Rect, state);
                InvButtonRenderer.DrawArrow(drawParams.Graphics, scrollArrow.Rect, state, ResolveArrowOrientation(scrollArrow.ScrollButtonType));

                return true;
            }

            if(drawParams.Element is ScrollTrackUIElement) {
                ScrollTrackUIElement scrollTrack = (ScrollTrackUIElement)drawParams.Element;
                // Orientation is read from the ancestor scroll bar; the cast expects the track to
                // always sit inside one.
                bool isVerticalOrientation = ((ScrollBarUIElement)drawParams.Element.GetAncestor(typeof(ScrollBarUIElement))).Orientation == Orientation.Vertical;

                Color c1 = scrollTrack.Enabled ? InvExtendedColor.ScrollTrackGradientBegin : InvExtendedColor.ScrollTrackDisabledGradientBegin;
                Color c2 = scrollTrack.Enabled ? InvExtendedColor.ScrollTrackGradientEnd : InvExtendedColor.ScrollTrackDisabledGradientEnd;

                // The gradient runs across the track's thickness, so a vertical bar gets a
                // left-to-right (Horizontal) gradient.
                using(Brush b = new LinearGradientBrush(scrollTrack.Rect, c1, c2, isVerticalOrientation ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical)) {
                    drawParams.Graphics.FillRectangle(b, scrollTrack.Rect);
                }
                
                if(scrollTrack.Enabled) {
                    // Only the track sub-area currently held down by the mouse is repainted with
                    // the pressed gradient over the base track fill.
                    foreach(UIElement element in scrollTrack.ChildElements) {
                        var buttonArea = element as ScrollTrackSubAreaUIElement;
                        if(buttonArea != null && buttonArea.IsMouseDown) {
                            using(Brush b = new LinearGradientBrush(buttonArea.Rect, 
                                InvExtendedColor.ScrollTrackPressedGradientBegin,
                                InvExtendedColor.ScrollTrackPressedGradientEnd,
                                isVerticalOrientation ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical)) {
                                drawParams.Graphics.FillRectangle(b, buttonArea.Rect);
                            }
                        }
                    }
                }

                // The thumb is found as a descendant of the track; when none is present, only the
                // track is painted.
                ScrollThumbUIElement scrollThumb = (ScrollThumbUIElement)drawParams.Element.GetDescendant(typeof(ScrollThumbUIElement));

                if(scrollThumb != null) {
                    
                    InvButtonState state = InvButtonStateResolver.Resolve(scrollThumb);
                    
                    if(isVerticalOrientation) {
                        Size draw_area = scrollThumb.Rect.Size;
                        // The bitmap swaps width and height so the horizontal renderer can draw
                        // into it; a 17x60 vertical thumb gets a 60x17 bitmap.
                        Image img = new Bitmap(draw_area.Height, scrollThumb.Rect.Width);

                        Rectangle drawingRect = new Rectangle(0, 0, img.Width, img.Height);

                        using(Graphics gr = Graphics.FromImage(img)) {
                            InvButtonRenderer.DrawBackground(gr, drawingRect, state);
                            InvButtonRenderer.DrawGrip(gr, drawingRect, state);
                        }

                        // Rotate90FlipX turns the 60x17 image back into 17x60 so it fits the thumb
                        // rect with the grip running across the bar.
                        img.RotateFlip(RotateFlipType.Rotate90FlipX);
                        drawParams.DrawImage(img, scrollThumb.Rect, false, null);
                        img.Dispose();
                    } else {
                        InvButtonRenderer.DrawBackground(drawParams.Graphics, scrollThumb.Rect, state);
                        InvButtonRenderer.DrawGrip(drawParams.Graphics, scrollThumb.Rect, state);
                    }
                }

                // The track and thumb are both fully painted here, so default drawing is skipped.
                return true;
            }

            return base.DrawElement(drawPhase, ref drawParams);
        }
    }
}
