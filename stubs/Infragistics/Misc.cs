// Stand-in for Infragistics (NetAdvantage WinForms): the Misc controls (button, drop-down button,
// label, group box) and the formatted link label, each on the WinForms control that fits.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>A push button (<see cref="Button"/>).</summary>
    public class UltraButton : Button
    {
        private Appearance appearance, hotTrackAppearance, pressedAppearance;

        public new Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public Appearance HotTrackAppearance { get { return hotTrackAppearance ?? (hotTrackAppearance = new Appearance()); } }
        public Appearance PressedAppearance { get { return pressedAppearance ?? (pressedAppearance = new Appearance()); } }
        public UIElementButtonStyle ButtonStyle { get; set; }
        public bool FlatMode { get; set; }
        public bool HotTracking { get; set; }
        public Size ImageSize { get; set; }
        public Color ImageTransparentColor { get; set; }
        public bool ShowFocusRect { get; set; }
        public bool ShowOutline { get; set; }
        public bool SupportThemes { get; set; }
        public bool WrapText { get; set; }
    }

    /// <summary>A button that drops down a menu; shown as a <see cref="Button"/>.</summary>
    public class UltraDropDownButton : Button
    {
        private Appearance appearance;

        public new Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public bool HotTracking { get; set; }
        public Size ImageSize { get; set; }
        public Color ImageTransparentColor { get; set; }
    }

    /// <summary>The base of the label controls (<see cref="Label"/>).</summary>
    public class ControlBase : Label
    {
        private Appearance appearance;

        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
    }

    /// <summary>A text label.</summary>
    public class UltraLabel : ControlBase
    {
        public bool FlatMode { get; set; }
        public bool SupportThemes { get; set; }
        public bool WrapText { get; set; }

        /// <summary>The space left and right (<see cref="Size.Width"/>) and above and below (<see cref="Size.Height"/>) the text.</summary>
        public new Size Padding
        {
            get { return new Size(base.Padding.Left, base.Padding.Top); }
            set { base.Padding = new Padding(value.Width, value.Height, value.Width, value.Height); }
        }
    }

    /// <summary>A group box (<see cref="GroupBox"/>).</summary>
    public class UltraGroupBox : GroupBox, ISupportInitialize
    {
        private Appearance appearance, contentAreaAppearance, headerAppearance;

        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public Appearance ContentAreaAppearance { get { return contentAreaAppearance ?? (contentAreaAppearance = new Appearance()); } }
        public Appearance HeaderAppearance { get { return headerAppearance ?? (headerAppearance = new Appearance()); } }
        public bool FlatMode { get; set; }
        public bool SupportThemes { get; set; }

        void ISupportInitialize.BeginInit() { SuspendLayout(); }
        void ISupportInitialize.EndInit() { ResumeLayout(false); }
    }
}

namespace Infragistics.Win.FormattedLinkLabel
{
    public enum TreatValueAs { Text, FormattedText, URL }

    /// <summary>
    /// A label whose value may be a link (<see cref="LinkLabel"/>): a value that is a web address or a
    /// rooted file path is shown as a link and opened when clicked; any other value is plain text.
    /// </summary>
    public class UltraFormattedLinkLabel : LinkLabel
    {
        private Appearance appearance;
        private object value;

        public UltraFormattedLinkLabel()
        {
            LinkArea = new LinkArea(0, 0);
        }

        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public Appearance ActiveLinkAppearance { get; set; }
        public Appearance HotTrackLinkAppearance { get; set; }
        public Appearance LinkAppearance { get; set; }
        public Appearance VisitedLinkAppearance { get; set; }
        public TreatValueAs TreatValueAs { get; set; }

        /// <summary>The space left and right (<see cref="Size.Width"/>) and above and below (<see cref="Size.Height"/>) the text.</summary>
        public new Size Padding
        {
            get { return new Size(base.Padding.Left, base.Padding.Top); }
            set { base.Padding = new Padding(value.Width, value.Height, value.Width, value.Height); }
        }

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                string text = value != null ? value.ToString() : string.Empty;
                Text = text;
                bool isLink = Uri.IsWellFormedUriString(text, UriKind.Absolute) || (text.IndexOfAny(Path.GetInvalidPathChars()) < 0 && Path.IsPathRooted(text));
                LinkArea = new LinkArea(0, isLink ? text.Length : 0);
            }
        }

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            Process.Start(Text);
        }
    }
}
