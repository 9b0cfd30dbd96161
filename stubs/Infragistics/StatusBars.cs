// Stand-in for Infragistics (NetAdvantage WinForms): the status bar of
// Infragistics.Win.UltraWinStatusBar on a StatusStrip and the progress bar of
// Infragistics.Win.UltraWinProgressBar on a ProgressBar.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinStatusBar
{
    /// <summary>A status bar (<see cref="StatusStrip"/>).</summary>
    public class UltraStatusBar : StatusStrip
    {
        private Appearance appearance;

        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public bool FlatMode { get; set; }
        public bool SupportThemes { get; set; }
    }
}

namespace Infragistics.Win.UltraWinProgressBar
{
    /// <summary>A progress bar (<see cref="ProgressBar"/>); the fill appearance is kept only.</summary>
    public class UltraProgressBar : ProgressBar
    {
        private Appearance appearance, fillAppearance;

        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public Appearance FillAppearance { get { return fillAppearance ?? (fillAppearance = new Appearance()); } }
        public bool FlatMode { get; set; }
        public bool SupportThemes { get; set; }
    }
}
