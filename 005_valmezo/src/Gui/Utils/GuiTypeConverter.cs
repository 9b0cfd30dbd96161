using System.Drawing;
using Infragistics.Win;

namespace Dravelin.Valmezo.Client.Gui.Utils
{
    /// <summary>
    /// Utils for conversion user defined types to Infragistics types.
    /// </summary>
    class GuiTypeConverter
    {
        /// <summary>
        /// Get "DefaultableBoolean" from bool
        /// </summary>
        /// <param name="value">
        /// True or false
        /// </param>
        /// <returns>
        /// "DefaultableBoolean" that corresponds to value parameter
        /// </returns>
        public static DefaultableBoolean GetDefaultableBoolean(bool value)
        {
            // Only True or False is ever returned, so callers never get DefaultableBoolean.Default
            // from here.
            if (value == false)
            {
                return DefaultableBoolean.False;
            }

            return DefaultableBoolean.True;
        }


        /// <summary>
        /// Build Infragistics Font from .NET Font.
        /// </summary>
        /// <param name="fontData">
        /// Infragistic Font.
        /// </param>
        /// <param name="font">
        /// CLR Font.
        /// </param>
        public static void GetFontData(Infragistics.Win.FontData fontData, Font font)
        {
            // Overwrites six properties of the passed fontData in place and returns nothing. Both
            // arguments are dereferenced, so neither may be null. Each style flag becomes an
            // explicit True or False.
            fontData.Name = font.Name;
            fontData.Bold = GetDefaultableBoolean(font.Bold);
            fontData.Italic = GetDefaultableBoolean(font.Italic);
            fontData.Underline = GetDefaultableBoolean(font.Underline);
            fontData.SizeInPoints = font.SizeInPoints;
            fontData.Strikeout = GetDefaultableBoolean(font.Strikeout);
        }
    }
}
