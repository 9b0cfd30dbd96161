// Stand-in for Infragistics (NetAdvantage WinForms): Appearance, FontData and the shared enums of
// Infragistics.Win. An Appearance that belongs to a control hands its colours, font and background
// image on to that control; every other Appearance only keeps its values.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    #region Enums

    public enum DefaultableBoolean { Default, True, False }
    public enum HAlign { Default, Left, Center, Right }
    public enum VAlign { Default, Top, Middle, Bottom }
    public enum ImageBackgroundStyle { Default, Centered, Stretched, Tiled }
    public enum GradientStyle { Default, None, Vertical, Horizontal }
    public enum GradientAlignment { Default, Element, Client, Form }
    public enum UIElementBorderStyle { Default, None, Solid, Inset, Raised }
    public enum UIElementButtonStyle { Default, Flat, Button, Button3D, ButtonSoft, FlatBorderless, Borderless, PopupBorderless, VisualStudio2005Button }
    public enum HeaderStyle { Default, Standard, XPThemed }
    public enum EmbeddableElementDisplayStyle { Default, Standard, Office2000, OfficeXP }
    public enum DropDownStyle { Default, DropDown, DropDownList }
    public enum DropDownListAlignment { Default, Left, Right, Center }
    public enum SpinButtonDisplayStyle { None, OnLeft, OnRight }

    #endregion

    /// <summary>An integer that may be left at its default.</summary>
    public class DefaultableInteger
    {
        public DefaultableInteger(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    /// <summary>
    /// The look of an element. An appearance owned by a control applies <see cref="BackColor"/>,
    /// <see cref="ForeColor"/>, <see cref="ImageBackground"/> and <see cref="FontData"/> to it.
    /// </summary>
    public class Appearance
    {
        private Color backColor, foreColor;
        private Image imageBackground;
        private object image;
        private ImageBackgroundStyle imageBackgroundStyle;
        private Control owner;

        public Appearance()
        {
            FontData = new FontData(this);
        }

        public Color BackColor { get { return backColor; } set { backColor = value; Apply(); } }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; Apply(); } }
        public Image ImageBackground { get { return imageBackground; } set { imageBackground = value; Apply(); } }
        public ImageBackgroundStyle ImageBackgroundStyle { get { return imageBackgroundStyle; } set { imageBackgroundStyle = value; Apply(); } }
        public FontData FontData { get; }

        /// <summary>
        /// In this stub these properties are only stored and never reach the control or any
        /// drawing, unlike Infragistics, which paints gradients, borders, disabled colours and
        /// image and text alignment from them.
        /// </summary>
        public Color BackColor2 { get; set; }
        public Color BackColorDisabled { get; set; }
        public GradientAlignment BackGradientAlignment { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public Color BorderColor { get; set; }
        public Color BorderColor3DBase { get; set; }
        public Color ForeColorDisabled { get; set; }
        /// <summary>The image shown beside the text: an <see cref="System.Drawing.Image"/> or an image list index.</summary>
        public object Image { get { return image; } set { image = value; Apply(); } }
        public HAlign ImageHAlign { get; set; }
        public VAlign ImageVAlign { get; set; }
        public HAlign TextHAlign { get; set; }
        public VAlign TextVAlign { get; set; }

        /// <summary>Sets every property back to its default.</summary>
        public void Reset()
        {
            // This stub's Reset does not call Apply, so an owning control keeps the colours, image
            // and font already handed to it, whereas an Infragistics element is redrawn with the
            // defaults.
            backColor = foreColor = BackColor2 = BackColorDisabled = BorderColor = BorderColor3DBase = ForeColorDisabled = Color.Empty;
            imageBackground = null;
            image = null;
            imageBackgroundStyle = ImageBackgroundStyle.Default;
            BackGradientAlignment = GradientAlignment.Default;
            BackGradientStyle = GradientStyle.Default;
            ImageHAlign = TextHAlign = HAlign.Default;
            ImageVAlign = TextVAlign = VAlign.Default;
            FontData.Reset();
        }

        /// <summary>Returns the appearance in <paramref name="field"/>, creating it for <paramref name="owner"/> on first use.</summary>
        internal static Appearance Of(ref Appearance field, Control owner)
        {
            if (field == null)
                field = Own(new Appearance(), owner);
            return field;
        }

        /// <summary>Makes <paramref name="appearance"/> the look of <paramref name="owner"/>.</summary>
        internal static Appearance Own(Appearance appearance, Control owner)
        {
            if (appearance != null)
            {
                appearance.owner = owner;
                appearance.Apply();
            }
            return appearance;
        }

        /// <summary>Raised when a value that is handed on changes.</summary>
        internal event EventHandler Changed;

        internal void Apply()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
            if (owner == null)
                return;
            if (!foreColor.IsEmpty)
                owner.ForeColor = foreColor;
            // Only opaque colours: most WinForms controls refuse a transparent back colour.
            if (!backColor.IsEmpty && backColor.A == 255)
                owner.BackColor = backColor;
            if (imageBackground != null)
            {
                owner.BackgroundImage = imageBackground;
                owner.BackgroundImageLayout = imageBackgroundStyle == ImageBackgroundStyle.Stretched ? ImageLayout.Stretch
                    : imageBackgroundStyle == ImageBackgroundStyle.Centered ? ImageLayout.Center : ImageLayout.Tile;
            }
            // An image list index is ignored in this stub, and an Image is shown only on buttons
            // and labels, unlike Infragistics, which also resolves an index against the control's
            // image list.
            Image shown = image as Image;
            if (shown != null && owner is ButtonBase)
                ((ButtonBase)owner).Image = shown;
            else if (shown != null && owner is Label)
                ((Label)owner).Image = shown;
            Font font = FontData.ToFont(owner.Font);
            if (font != null)
                owner.Font = font;
        }
    }

    /// <summary>The font part of an <see cref="Appearance"/>; names a change of the owner's font.</summary>
    public class FontData
    {
        private readonly Appearance appearance;
        private DefaultableBoolean bold, italic, strikeout, underline;
        private string name;
        private float sizeInPoints;

        internal FontData(Appearance appearance)
        {
            this.appearance = appearance;
        }

        public DefaultableBoolean Bold { get { return bold; } set { bold = value; appearance.Apply(); } }
        public DefaultableBoolean Italic { get { return italic; } set { italic = value; appearance.Apply(); } }
        public DefaultableBoolean Strikeout { get { return strikeout; } set { strikeout = value; appearance.Apply(); } }
        public DefaultableBoolean Underline { get { return underline; } set { underline = value; appearance.Apply(); } }
        public string Name { get { return name; } set { name = value; appearance.Apply(); } }
        public float SizeInPoints { get { return sizeInPoints; } set { sizeInPoints = value; appearance.Apply(); } }

        public string BoldAsString { get { return bold.ToString(); } set { Bold = Parse(value); } }
        public string ItalicAsString { get { return italic.ToString(); } set { Italic = Parse(value); } }
        public string StrikeoutAsString { get { return strikeout.ToString(); } set { Strikeout = Parse(value); } }
        public string UnderlineAsString { get { return underline.ToString(); } set { Underline = Parse(value); } }

        private static DefaultableBoolean Parse(string value)
        {
            return string.IsNullOrEmpty(value) ? DefaultableBoolean.Default
                : (DefaultableBoolean)Enum.Parse(typeof(DefaultableBoolean), value, true);
        }

        internal void Reset()
        {
            bold = italic = strikeout = underline = DefaultableBoolean.Default;
            name = null;
            sizeInPoints = 0;
        }

        /// <summary>The font that <paramref name="font"/> becomes under this data, or null when nothing is set.</summary>
        internal Font ToFont(Font font)
        {
            if (name == null && sizeInPoints <= 0 && bold == DefaultableBoolean.Default && italic == DefaultableBoolean.Default
                && strikeout == DefaultableBoolean.Default && underline == DefaultableBoolean.Default)
                return null;
            FontStyle style = font.Style;
            style = With(style, FontStyle.Bold, bold);
            style = With(style, FontStyle.Italic, italic);
            style = With(style, FontStyle.Strikeout, strikeout);
            style = With(style, FontStyle.Underline, underline);
            return new Font(name ?? font.FontFamily.Name, sizeInPoints > 0 ? sizeInPoints : font.SizeInPoints, style, GraphicsUnit.Point);
        }

        private static FontStyle With(FontStyle style, FontStyle flag, DefaultableBoolean value)
        {
            return value == DefaultableBoolean.True ? style | flag : value == DefaultableBoolean.False ? style & ~flag : style;
        }
    }
}
