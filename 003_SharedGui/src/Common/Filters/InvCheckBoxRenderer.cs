/*
 * Draws a custom check box with GDI+ in up to four layers: a 1-pixel border, an optional hover
 * gradient ring, a background fill, and then a check mark or indeterminate square. Each layer is
 * painted over the one before it, so the order of steps sets what stays visible. The short
 * overload picks the border and mark colors from the button state and passes them to the full
 * overload, which does all of the drawing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Dravelin.SharedGui.Common.Drawing;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;

namespace Dravelin.SharedGui.Common.Filters {
    // Рендерер для CheckBox-а
    internal static class InvCheckBoxRenderer {
        /// <summary>
        /// Border thickness in pixels; it also gives the first inward step, so fills start just
        /// inside the border.
        /// </summary>
        private static readonly int BorderWidth = 1;
        private static readonly int HighlightWidth = 2;

        /// <summary>
        /// Inset on every side for the indeterminate square; for a 13x13 rect the square is at +4
        /// and is 13-8=5 pixels wide.
        /// </summary>
        private static readonly Size IndeterminateOffset = new Size(4, 4);
        /// <summary>
        /// Inset on every side for the box that holds the check mark polygon.
        /// </summary>
        private static readonly Size CheckOffset = new Size(3, 3);

        /// <summary>
        /// Отрисовывает CheckBox с пользовательским состоянием и цветом.
        /// </summary>
        /// <param name="graphics">Объект Graphics для отрисовки</param>
        /// <param name="rect">Прямоугольник для отрисовки</param>
        /// <param name="checkState">Состояние CheckState для отрисовки</param>
        /// <param name="state">Состояние кнопки <see cref="InvButtonState"/></param>
        /// <param name="borderColor">Цвет границы чекбокса</param>
        /// <param name="foreColor">Внутренний цвет для отрисовки символов чекбокса</param>
        public static void DrawCheckBox(Graphics graphics, Rectangle rect, CheckState checkState, InvButtonState state, Color borderColor, Color foreColor) {
            using(Pen borderPen = new Pen(borderColor, BorderWidth)) {
                // Width and height are cut by one because DrawRectangle with a 1-pixel pen also
                // paints the right and bottom edge pixels; without this the border would spill one
                // pixel outside rect.
                graphics.DrawRectangle(borderPen, new Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1));
            }

            // Negative inflate amount that shrinks the fill area inside the border; it grows more
            // negative when a hover ring is drawn.
            int globalFillOffset = -BorderWidth;

            // For a 13x13 rect, the hover gradient fills the inner 11x11 area and the background
            // then fills only 7x7, which leaves a 2-pixel highlight ring showing.
            if(state == InvButtonState.Hover) {
                Rectangle highlight = Rectangle.Inflate(rect, globalFillOffset, globalFillOffset);

                using(Brush highlightBrush = new LinearGradientBrush(highlight,
                    InvExtendedColor.CheckBoxHighlightHoverGradientBegin,
                    InvExtendedColor.CheckBoxHighlightHoverGradientEnd,
                    LinearGradientMode.ForwardDiagonal)) {
                    graphics.FillRectangle(highlightBrush, highlight);
                }
                
                // Pushes the background fill 2 more pixels inward so it does not cover the
                // highlight that was just drawn.
                globalFillOffset -= HighlightWidth;
            }

            Rectangle backgroundRectangle = Rectangle.Inflate(rect, globalFillOffset, globalFillOffset);

            using(Brush backgroundBrush = new SolidBrush(state != InvButtonState.Disabled ? InvColor.ControlBackground : InvColor.ControlBackgroundDisabled)) {
                graphics.FillRectangle(backgroundBrush, backgroundRectangle);
            }

            // An unchecked box gets only its border and background.
            if(checkState != CheckState.Unchecked) {

                using(Brush foreBrush = new SolidBrush(foreColor)) {
                    switch(checkState) {
                        case CheckState.Indeterminate: {
                            Point offset = rect.Location + IndeterminateOffset;
                            Size size = rect.Size - (IndeterminateOffset + IndeterminateOffset);

                            graphics.FillRectangle(foreBrush, new Rectangle(offset, size));
                        }
                            break;
                        case CheckState.Checked: {
                            Point offset = rect.Location + CheckOffset;
                            Size size = rect.Size - (CheckOffset + CheckOffset);

                            // Vertical thickness of the check stroke, rounded up; for a 13x13 rect
                            // the inner size is 7x7 and this gives ceil(7/3)=3.
                            int horChange = (int)System.Math.Ceiling((double)size.Height / 3);

                            // Trace for a 13x13 rect at (0,0): p0=(10,1), p1=(10,4), p2=(5,10),
                            // p3=(3,7), p4=(3,4), p5=(5,7). The long arm runs down from the top
                            // right to the bottom point and the short arm rises to the left, each
                            // 3 pixels thick. p0 sits 2 pixels above the inset box, so the tip
                            // reaches into the border area.
                            Point p0 = new Point(offset.X + size.Width, offset.Y - 2);
                            Point p1 = new Point(p0.X, p0.Y + horChange);
                            Point p2 = new Point(p1.X - (size.Height - horChange) - 1, offset.Y + size.Height);
                            Point p3 = new Point(offset.X, p2.Y - (p2.X - offset.X) - 1);
                            Point p4 = new Point(p3.X, p3.Y - horChange);
                            Point p5 = new Point(p2.X, p2.Y - horChange);

                            Point[] points = { p0, p1, p2, p3, p4, p5 };

                            graphics.FillPolygon(foreBrush, points);
                        }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Отрисовывает CheckBox с пользовательским состоянием.
        /// </summary>
        /// <param name="graphics">Объект Graphics для отрисовки</param>
        /// <param name="rect">Прямоугольник для отрисовки</param>
        /// <param name="checkState">Состояние CheckState для отрисовки</param>
        /// <param name="state">Состояние кнопки <see cref="InvButtonState"/></param>
        public static void DrawCheckBox(Graphics graphics, Rectangle rect, CheckState checkState, InvButtonState state) {
            // Disabled state switches both colors to their disabled variants; every other state
            // uses the normal ones.
            Color borderColor = state != InvButtonState.Disabled ? InvExtendedColor.CheckBoxBorder : InvExtendedColor.CheckBoxBorderDisabled;
            Color foreColor = state != InvButtonState.Disabled ? InvExtendedColor.CheckBoxCheck : InvExtendedColor.CheckBoxCheckDisabled;

            DrawCheckBox(graphics, rect, checkState, state, borderColor, foreColor);
        }
    }
}
