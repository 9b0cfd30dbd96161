/*
 * Converts plain .NET values into Infragistics appearance types: a bool becomes a
 * DefaultableBoolean, and a Font's properties are copied into an existing FontData.
 */
using Infragistics.Win;
using System.Drawing;

namespace Dravelin.SharedGui.Utils
{
	internal static class GuiTypeConverter
	{
		/// <summary>
		/// Never yields DefaultableBoolean.Default, so every copied flag is set explicitly.
		/// </summary>
		public static DefaultableBoolean GetDefaultableBoolean(bool value)
		{
			return value ? DefaultableBoolean.True : DefaultableBoolean.False;
		}

		public static void GetFontData(FontData fontData, Font font)
		{
			fontData.Name = font.Name;
			fontData.Bold = GetDefaultableBoolean(font.Bold);
			fontData.Italic = GetDefaultableBoolean(font.Italic);
			fontData.Underline = GetDefaultableBoolean(font.Underline);
			fontData.SizeInPoints = font.SizeInPoints;
			fontData.Strikeout = GetDefaultableBoolean(font.Strikeout);
		}
	}
}
