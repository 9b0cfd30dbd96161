/*
 * Paints the parts of a custom button onto a caller's Graphics: a stretched bitmap background with
 * a chamfered border, an optional two-pixel inner highlight, arrows, grip lines, dots and a
 * plus/minus sign. Colors come from the button state through the two Resolve helpers. The only
 * state shared between calls is the ImageAttributes set up once in the static constructor. The
 * four-argument DrawBackground paints the background first and the highlight on top, so the
 * highlight lines sit inside the border. The glyph methods centre themselves in the rectangle they
 * are given.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Common.Filters
{
	/// <summary>
	/// This class do common drawing operations for button classes.
	/// </summary>
    internal static class InvButtonRenderer
	{
		#region Static Private Fields & Properties

        /// <summary>
        /// Inset of the border ring in pixels; most offsets in the drawing methods are multiples of
        /// it, so changing it moves the background, highlight and grip spacing together.
        /// </summary>
        private static readonly int BorderWidth = 1;
        private static readonly int DoubleBorderWidth = BorderWidth * 2;
        /// <summary>
        /// Bitmap sizes for the large and small arrow as drawn pointing down; a 90 or 270 degree
        /// rotation swaps width and height.
        /// </summary>
        private static readonly Size ArrowSize = new Size(9, 6);
        private static readonly Size SmallArrowSize = new Size(5, 3);
        /// <summary>
        /// The grip is GripLinesCount vertical lines of GripLineLength pixels with one pixel
        /// between them, so with these values it covers a 7 by 7 square.
        /// </summary>
        private static readonly int GripLineLength = 7;
        private static readonly int GripLinesCount = 4;
        /// <summary>
        /// Dots are stepped one and a half dot widths apart, so three 2-pixel dots span 8 pixels.
        /// </summary>
        private static readonly Size DotSize = new Size(2, 2);
        private static readonly int DotsCount = 3;
		
		/// <summary>
		/// Shared by every DrawImage call in DrawBackground and configured once in the static
		/// constructor.
		/// </summary>
		private static readonly ImageAttributes imageAttributes = new ImageAttributes();
		#endregion

		#region Constructor & Destructor

		static InvButtonRenderer()
		{
			// Mirrored tiling makes GDI+ sample mirrored source pixels instead of empty ones when
			// a small fragment is stretched, so the edges of the stretched pieces do not fade or
			// show seams.
			imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
		}

		#endregion

		#region Static Private Methods

		/// <summary>
		/// Maps a button state to its border color; any value outside the four handled states gives
		/// Color.Empty. DrawGrip also uses this color for its lines.
		/// </summary>
		private static Color ResolveBorderColor(InvButtonState state)
		{
			switch (state)
			{

				case InvButtonState.Normal: return InvExtendedColor.ButtonBorder;
				case InvButtonState.Hover: return InvExtendedColor.ButtonBorderHover;
				case InvButtonState.Pressed: return InvExtendedColor.ButtonBorderPressed;
				case InvButtonState.Disabled: return InvExtendedColor.ButtonBorderDisabled;
				default: return Color.Empty;

			} // switch
		}

		/// <summary>
		/// Same mapping for text and glyph color, used by the arrows, dots and expansion sign.
		/// </summary>
		private static Color ResolveForeColor(InvButtonState state)
		{
			switch (state)
			{

				case InvButtonState.Normal: return InvExtendedColor.ButtonText;
				case InvButtonState.Hover: return InvExtendedColor.ButtonTextHover;
				case InvButtonState.Pressed: return InvExtendedColor.ButtonTextPressed;
				case InvButtonState.Disabled: return InvExtendedColor.ButtonTextDisabled;
				default: return Color.Empty;

			} // switch
		}

		/// <summary>
		/// Arrows are always painted pointing down, so each orientation is a clockwise turn from
		/// down: 90 gives left, 180 up, 270 right. Unknown values leave the arrow pointing down.
		/// </summary>
		private static RotateFlipType ResolveArrowRotation(InvButtonArrowOrientation orientation)
		{
			switch (orientation)
			{

				case InvButtonArrowOrientation.Down: return RotateFlipType.RotateNoneFlipNone;
				case InvButtonArrowOrientation.Left: return RotateFlipType.Rotate90FlipNone;
				case InvButtonArrowOrientation.Up: return RotateFlipType.Rotate180FlipNone;
				case InvButtonArrowOrientation.Right: return RotateFlipType.Rotate270FlipNone;
				default: return RotateFlipType.RotateNoneFlipNone;

			} // switch
		}

		private static Point GetRectCenter(Rectangle rect)
		{
			// Integer division rounds toward zero; a rectangle at (0,0) sized 100 by 24 gives
			// (50,12).
			return new Point((rect.Left + rect.Right) / 2,(rect.Top + rect.Bottom) / 2);
		}

		#endregion

		#region Static Public Methods

		/// <summary>
		/// Stretches six bitmap fragments (top and bottom halves of the left side, centre and right
		/// side) over rect inset by one border pixel. It then draws the chamfered border and corner
		/// shadow on the outermost pixel ring. The fragments are disposed here once drawn.
		/// </summary>
		public static void DrawBackground(Graphics graphics, Rectangle rect, InvButtonState state)
		{
            // Load 6 images of fragments, describing button
            Image topLeftImage = ImageLoader.GetButtonBackground(state, "lefttop");
            Image bottomLeftImage = ImageLoader.GetButtonBackground(state, "leftbottom");
            Image topCenterImage = ImageLoader.GetButtonBackground(state, "centertop");
            Image bottomCenterImage = ImageLoader.GetButtonBackground(state, "centerbottom");
            // The right-hand fragments load the left ones and are mirrored horizontally by the
            // RotateFlip calls below, so the right side matches the left.
            Image topRightImage = ImageLoader.GetButtonBackground(state, "lefttop");
            Image bottomRightImage = ImageLoader.GetButtonBackground(state, "leftbottom"); ;
            topRightImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
            bottomRightImage.RotateFlip(RotateFlipType.RotateNoneFlipX);

            // Calculate sizes & coordinates
            int centerWidth = rect.Width - DoubleBorderWidth;
            // With rect at (0,0) sized 100 by 24: centerWidth 98, centerHeight 22, left 1, top 1,
            // right 99, bottom 23, halfHeight 11. The bottom row takes the remaining pixels, which
            // is one more than the top row when centerHeight is odd.
            int centerHeight = rect.Height - DoubleBorderWidth;
            int left = rect.Left + BorderWidth;
            int top = rect.Top + BorderWidth;
            int right = rect.Right - BorderWidth;
            int bottom = rect.Bottom - BorderWidth;
            int halfHeight = centerHeight / 2;
            // The side width keeps the left fragments' aspect ratio once their two halves are
            // scaled to the inner height. For example, fragments 12 pixels high and 4 wide give
            // round(22 / 24 * 4) = 4. The double cast keeps the ratio from truncating to zero.
            int sidesWidth = (int) Math.Round((double) centerHeight / (topLeftImage.Height + bottomLeftImage.Height) * topLeftImage.Width);

            // left corners
            graphics.DrawImage(topLeftImage, new Rectangle(left, top,sidesWidth, halfHeight), 0, 0, topLeftImage.Width, topLeftImage.Height, GraphicsUnit.Pixel, imageAttributes);
            // The bottom row starts at top + halfHeight and takes centerHeight - halfHeight, so
            // the two rows tile the inner height with no gap.
            graphics.DrawImage(bottomLeftImage, new Rectangle(left, top + halfHeight, sidesWidth, centerHeight - halfHeight), 0, 0, bottomLeftImage.Width, bottomLeftImage.Height, GraphicsUnit.Pixel, imageAttributes);

            // Center
            graphics.DrawImage(topCenterImage, new Rectangle(left + sidesWidth, top, centerWidth - sidesWidth * 2, halfHeight), 0, 0, topCenterImage.Width, topCenterImage.Height, GraphicsUnit.Pixel, imageAttributes);
            // The centre strips fill the width between the two sides; with the numbers above they
            // are 98 - 2 * 4 = 90 pixels wide starting at x = 5.
            graphics.DrawImage(bottomCenterImage, new Rectangle(left + sidesWidth, top + halfHeight, centerWidth - sidesWidth * 2, centerHeight - halfHeight), 0, 0, bottomCenterImage.Width, bottomCenterImage.Height, GraphicsUnit.Pixel, imageAttributes);

            // Right corners
            graphics.DrawImage(topRightImage, new Rectangle(right - sidesWidth, top, sidesWidth, halfHeight), 0, 0, topRightImage.Width, topRightImage.Height, GraphicsUnit.Pixel, imageAttributes);
            // The right sides start at right - sidesWidth and end at rect.Right - 1, the same
            // inset as the left sides have from rect.Left.
            graphics.DrawImage(bottomRightImage, new Rectangle(right - sidesWidth, top + halfHeight, sidesWidth, centerHeight - halfHeight), 0, 0, bottomRightImage.Width, bottomRightImage.Height, GraphicsUnit.Pixel, imageAttributes);

            // Dispose images
            topLeftImage.Dispose();
            bottomLeftImage.Dispose();
            topCenterImage.Dispose();
            bottomCenterImage.Dispose();
            topRightImage.Dispose();
            bottomRightImage.Dispose();

            // Borders
            Color borderColor = ResolveBorderColor(state);
            // Border points lie on the outermost pixel ring of rect (left - 1 is rect.Left, right
            // is rect.Right - 1), with each corner cut by a two-pixel diagonal. For the example
            // rect the top edge runs from (2,0) to (97,0).
            using (Pen pen = new Pen(borderColor, BorderWidth))
                graphics.DrawPolygon(pen, new Point[] {
                    new Point(left + BorderWidth, top - BorderWidth),
                    new Point(right - DoubleBorderWidth, top - BorderWidth),
                    new Point(right, top + BorderWidth),
                    new Point(right, bottom - DoubleBorderWidth),
                    new Point(right - DoubleBorderWidth, bottom),
                    new Point(left + BorderWidth, bottom),
                    new Point(left - BorderWidth, bottom - DoubleBorderWidth),
	                new Point(left - BorderWidth, top + BorderWidth),
            });

            // Shadow
            using (Pen pen = new Pen(Color.FromArgb(128, borderColor), BorderWidth)) {
                // Each shadow stroke is a one-pixel diagonal just outside the chamfer, drawn at
                // alpha 128 of the border color; for the example rect the top-left one joins (0,1)
                // and (1,0).
                graphics.DrawLine(pen, left - BorderWidth, top, left, top - BorderWidth);
                graphics.DrawLine(pen, right - BorderWidth, top - BorderWidth, right, top);
                graphics.DrawLine(pen, right, bottom - BorderWidth, right - BorderWidth, bottom);
                graphics.DrawLine(pen, left, bottom, left - BorderWidth, bottom - BorderWidth);

            }

		}

		/// <summary>
		/// Draws a two-pixel frame just inside the border: Hover picks the hover color set, any
		/// other value except None picks the default set, and None draws nothing.
		/// </summary>
		public static void DrawHighlight(Graphics graphics, Rectangle rect, InvButtonHighlightType highlightType)
		{
			if (highlightType != InvButtonHighlightType.None)
			{

				Color topBorderColor = highlightType == InvButtonHighlightType.Hover ? InvExtendedColor.ButtonHighlightHoverTop : InvExtendedColor.ButtonHighlightDefaultTop;
				Color leftGradientBegin = highlightType == InvButtonHighlightType.Hover ? InvExtendedColor.ButtonHighlightHoverGradientBegin : InvExtendedColor.ButtonHighlightDefaultGradientBegin;
				Color leftGradientEnd = highlightType == InvButtonHighlightType.Hover ? InvExtendedColor.ButtonHighlightHoverGradientEnd : InvExtendedColor.ButtonHighlightDefaultGradientEnd;
				Color bottomBorderColor = highlightType == InvButtonHighlightType.Hover ? InvExtendedColor.ButtonHighlightHoverBottom : InvExtendedColor.ButtonHighlightDefaultBottom;

				// The outer top line is at rect.Top + 1 and the inner one at rect.Top + 2, both
				// from rect.Left + 2 to rect.Right - 3, so they stay clear of the chamfered
				// corners.
				using (Pen pen = new Pen(topBorderColor))
					graphics.DrawLine(pen, rect.Left + DoubleBorderWidth, rect.Top + BorderWidth, rect.Right - 1 - DoubleBorderWidth, rect.Top + BorderWidth);

				using (Pen pen = new Pen(leftGradientBegin))
					graphics.DrawLine(pen, rect.Left + DoubleBorderWidth, rect.Top + DoubleBorderWidth, rect.Right - 1 - DoubleBorderWidth, rect.Top + DoubleBorderWidth);

				// Outer side strips are one pixel wide and rect.Height - 4 high from rect.Top + 2,
				// shaded from the top border color to the gradient end. Offset moves the left
				// strip by Width - 3, so for width 100 the strips land at x = 1 and x = 98. The
				// gradient brush needs a non-empty rectangle, so rect.Height is expected to exceed
				// four.
				Rectangle pixel = new Rectangle(rect.Left + BorderWidth, rect.Top + DoubleBorderWidth, BorderWidth, rect.Height - DoubleBorderWidth * 2);
				using (Brush brush = new LinearGradientBrush(pixel, topBorderColor, leftGradientEnd, LinearGradientMode.Vertical))
				{
					graphics.FillRectangle(brush, pixel);
					pixel.Offset(rect.Width - 1 - DoubleBorderWidth, 0);
					graphics.FillRectangle(brush, pixel);
				} // using brush

				// Inner strips sit at rect.Left + 2 and, after an offset of Width - 5, at
				// rect.Right - 3 (x = 2 and 97 for width 100), shaded from the gradient begin
				// color to the end color.
				pixel = new Rectangle(rect.Left + DoubleBorderWidth, rect.Top + DoubleBorderWidth, BorderWidth, rect.Height - DoubleBorderWidth * 2);
				using (Brush brush = new LinearGradientBrush(pixel, leftGradientBegin, leftGradientEnd, LinearGradientMode.Vertical))
				{
					graphics.FillRectangle(brush, pixel);
					pixel.Offset(rect.Width - 1 - DoubleBorderWidth * 2, 0);
					graphics.FillRectangle(brush, pixel);
				} // using brush

				// The inner bottom line at rect.Bottom - 3 and the outer one at rect.Bottom - 2
				// mirror the two top lines.
				using (Pen pen = new Pen(leftGradientEnd))
					graphics.DrawLine(pen, rect.Left + DoubleBorderWidth, rect.Bottom - 1 - DoubleBorderWidth, rect.Right - 1 - DoubleBorderWidth, rect.Bottom - 1 - DoubleBorderWidth);

				using (Pen pen = new Pen(bottomBorderColor))
					graphics.DrawLine(pen, rect.Left + DoubleBorderWidth, rect.Bottom - 1 - BorderWidth, rect.Right - 1 - DoubleBorderWidth, rect.Bottom - 1 - BorderWidth);

			} // if
		}

        /// <summary>
        /// Order matters: the highlight is painted over the finished background, otherwise the
        /// stretched fragments would cover it.
        /// </summary>
        public static void DrawBackground(Graphics graphics, Rectangle rect, InvButtonState state, InvButtonHighlightType highlightType)
        {
            DrawBackground(graphics, rect, state);
            DrawHighlight(graphics, rect, highlightType);
        }

		/// <summary>
		/// Paints the arrow pointing down into a new bitmap, rotates it for the orientation and
		/// draws it centred on rect. A new Bitmap starts fully transparent, so only the glyph
		/// pixels show.
		/// </summary>
		public static void DrawArrow(Graphics graphics, Rectangle rect, InvButtonState state, InvButtonArrowOrientation orientation, bool small)
		{
			Image arrowImage = small ? new Bitmap(SmallArrowSize.Width, SmallArrowSize.Height) : new Bitmap(ArrowSize.Width, ArrowSize.Height);
			using (Graphics arrowGraphics = Graphics.FromImage(arrowImage))
			{
				if (small)
				{
					// The small arrow is a filled triangle across the full bitmap width that
					// narrows to a point on the bottom row.
					using (Brush brush = new SolidBrush(ResolveForeColor(state)))
						arrowGraphics.FillPolygon(brush, new[] { new Point(0, 0), new Point(arrowImage.Width, 0), new Point(arrowImage.Width / 2, arrowImage.Height) });
				} // if
				else
				{
					// The large arrow is a 2-pixel-wide V from the two top corners down to (4,4).
					using (Pen pen = new Pen(ResolveForeColor(state), 2))
						arrowGraphics.DrawLines(pen, new[] { new Point(0, 0), new Point(arrowImage.Width / 2, arrowImage.Height - 2), new Point(arrowImage.Width - 1, 0) });
				} // else
			} // using arrowGraphics

			// A 90 or 270 degree turn swaps width and height, and the centring below reads the
			// size from the rotated image.
			arrowImage.RotateFlip(ResolveArrowRotation(orientation));
			Point center = GetRectCenter(rect);
			// Position is the centre minus half the image, plus one pixel for Down or Right when
			// ArrowSize.Height is even. A large Down arrow in a 100 by 24 rect at (0,0) lands at
			// (46,10); a Right arrow, now 6 by 9, lands at (48,8).
			graphics.DrawImage(arrowImage, center.X - arrowImage.Width / 2 + (orientation == InvButtonArrowOrientation.Right && ArrowSize.Height % 2 == 0 ? 1 : 0), center.Y - arrowImage.Height / 2 + (orientation == InvButtonArrowOrientation.Down && ArrowSize.Height % 2 == 0 ? 1 : 0));
			arrowImage.Dispose();
		}

		/// <summary>
		/// The shorter overloads default to the large arrow and to the Down orientation.
		/// </summary>
		public static void DrawArrow(Graphics graphics, Rectangle rect, InvButtonState state, InvButtonArrowOrientation orientation)
		{
			DrawArrow(graphics, rect, state, orientation, false);
		}

		public static void DrawArrow(Graphics graphics, Rectangle rect, InvButtonState state, bool small)
		{
			DrawArrow(graphics, rect, state, InvButtonArrowOrientation.Down, small);
		}

		public static void DrawArrow(Graphics graphics, Rectangle rect, InvButtonState state)
		{
			DrawArrow(graphics, rect, state, InvButtonArrowOrientation.Down);
		}

		/// <summary>
		/// Draws GripLinesCount vertical lines in the border color, centred in rect as a block (4 *
		/// 2 - 1) = 7 pixels wide. A 20 by 20 rect at (0,0) gives lines at x = 6, 8, 10 and 12,
		/// running from y = 6 to 12.
		/// </summary>
		public static void DrawGrip(Graphics graphics, Rectangle rect, InvButtonState state)
		{
			Point point = new Point(rect.Left + (rect.Width - (GripLinesCount * 2 - 1) * BorderWidth) / 2, rect.Top + (rect.Height - GripLineLength) / 2);
			using (Pen pen = new Pen(ResolveBorderColor(state)))
			{
				for (int pass = 0; pass < GripLinesCount; pass++)
				{
					int adjust = point.X + BorderWidth * 2 * pass;
					// The end point is GripLineLength - 1 because DrawLine includes both ends,
					// which gives exactly GripLineLength pixels.
					graphics.DrawLine(pen, adjust, point.Y, adjust, point.Y + GripLineLength - 1);
				} // for pass
			} // using pen
		}

		/// <summary>
		/// Draws DotsCount squares in the text color on one row, centred horizontally at 70% of
		/// rect's height. The subtracted width 3 * 2 + 2 * 2 / 2 = 8 is the span of three dots
		/// stepped 3 pixels apart. In a 20 by 20 rect the dots sit at x = 6, 9 and 12, y = 13.
		/// </summary>
		public static void DrawDots(Graphics graphics, Rectangle rect, InvButtonState state)
		{
			Point point = new Point(rect.Left + (rect.Width - DotsCount * DotSize.Width - (DotsCount - 1) * DotSize.Width / 2) / 2, rect.Top + rect.Height * 7 / 10 - DotSize.Height / 2);
			using (Brush brush = new SolidBrush(ResolveForeColor(state)))
			{
				for (int pass = 0; pass < DotsCount; pass++)
				{
					// The step DotSize.Width * 3 / 2 is evaluated left to right in integers, so a
					// width of 2 gives 3.
					Point adjust = new Point(point.X + DotSize.Width * 3 / 2 * pass, point.Y);
					graphics.FillRectangle(brush, new Rectangle(adjust, DotSize));
				} // for pass
			} // using brush
		}

		/// <summary>
		/// Draws a plus sign when collapsed and a minus sign when expanded, in the text color; each
		/// stroke passes through the centre and stops two pixels short of rect's edges.
		/// </summary>
		public static void DrawExpansion(Graphics graphics, Rectangle rect, InvButtonState state, bool expanded)
		{
			Point center = GetRectCenter(rect);
			using (Pen pen = new Pen(ResolveForeColor(state)))
			{
				graphics.DrawLine(pen, rect.Left + DoubleBorderWidth, center.Y, rect.Right - DoubleBorderWidth - 1, center.Y);
				if (!expanded) graphics.DrawLine(pen, center.X, rect.Top + DoubleBorderWidth, center.X, rect.Bottom - DoubleBorderWidth - 1);
			} // using pen
		}

		#endregion
	} // class InvButtonRenderer
} // Dravelin.SharedGui.Common.Filters
