// Stand-in for Infragistics (NetAdvantage WinForms): tool tips. The tool tip manager of
// Infragistics.Win.UltraWinToolTip and the free tool tip Infragistics.Win.ToolTip both show through a
// System.Windows.Forms.ToolTip.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum ToolTipImage { Default, None, Error, Info, Warning, Custom }
    public enum ToolTipDisplayStyle { Default, Standard, BalloonTip, Office2007 }

    /// <summary>A tool tip that its owner shows at a place of its choosing (as a balloon for <see cref="ToolTipDisplayStyle.BalloonTip"/>).</summary>
    public class ToolTip : IDisposable
    {
        private readonly System.Windows.Forms.ToolTip tip = new System.Windows.Forms.ToolTip();

        public ToolTip(Control owningControl)
        {
            OwningControl = owningControl;
        }

        public Control OwningControl { get; }
        public int AutoPopDelay { get; set; }
        public int InitialDelay { get; set; }
        public Image CustomToolTipImage { get; set; }
        public ToolTipDisplayStyle DisplayStyle { get; set; }
        public Font Font { get; set; }
        public Font TitleFont { get; set; }
        public string ToolTipText { get; set; }
        public string ToolTipTitle { get; set; }

        /// <summary>Shows the tip at <paramref name="location"/> (screen coordinates).</summary>
        public void Show(Point location, int maxWidth, bool autoPosition, bool keepOnScreen, bool autoHide, Rectangle exclusionRect, bool showAtLocation, bool reserved)
        {
            tip.IsBalloon = DisplayStyle == ToolTipDisplayStyle.BalloonTip;
            tip.ToolTipTitle = ToolTipTitle ?? string.Empty;
            tip.ToolTipIcon = ToolTipTitle != null ? ToolTipIcon.Info : ToolTipIcon.None;
            Point client = OwningControl.PointToClient(location);
            if (AutoPopDelay > 0)
                tip.Show(ToolTipText ?? string.Empty, OwningControl, client, AutoPopDelay);
            else
                tip.Show(ToolTipText ?? string.Empty, OwningControl, client);
        }

        /// <summary>Shows the tip for the tool in <paramref name="toolRect"/> at <paramref name="location"/> (screen coordinates).</summary>
        public void Show(Rectangle toolRect, int maxWidth, bool autoPosition, bool keepOnScreen, bool autoHide, Rectangle exclusionRect, bool showAtLocation, bool reserved, Point location, bool reserved2)
        {
            Show(location, maxWidth, autoPosition, keepOnScreen, autoHide, exclusionRect, showAtLocation, reserved);
        }

        public void Hide()
        {
            tip.Hide(OwningControl);
        }

        public void Dispose()
        {
            tip.Dispose();
        }
    }
}

namespace Infragistics.Win.UltraWinToolTip
{
    /// <summary>The tool tip of one control: text, title, image and whether it shows.</summary>
    public class UltraToolTipInfo
    {
        public UltraToolTipInfo()
        {
        }

        public UltraToolTipInfo(string toolTipText, ToolTipImage toolTipImage, string toolTipTitle, DefaultableBoolean enabled)
        {
            ToolTipText = toolTipText;
            ToolTipImage = toolTipImage;
            ToolTipTitle = toolTipTitle;
            Enabled = enabled;
        }

        public string ToolTipText { get; set; }
        public ToolTipImage ToolTipImage { get; set; }
        public string ToolTipTitle { get; set; }
        public DefaultableBoolean Enabled { get; set; }
    }

    /// <summary>Shows each control's <see cref="UltraToolTipInfo"/> when the mouse rests on it.</summary>
    public class UltraToolTipManager : Component
    {
        private readonly System.Windows.Forms.ToolTip tip = new System.Windows.Forms.ToolTip();
        private readonly Dictionary<Control, UltraToolTipInfo> infos = new Dictionary<Control, UltraToolTipInfo>();

        public UltraToolTipManager()
        {
            tip.Popup += OnPopup;
        }

        public UltraToolTipManager(IContainer container) : this()
        {
            container.Add(this);
        }

        public UltraToolTipInfo GetUltraToolTip(Control control)
        {
            UltraToolTipInfo info;
            if (!infos.TryGetValue(control, out info))
                infos[control] = info = new UltraToolTipInfo();
            return info;
        }

        public void SetUltraToolTip(Control control, UltraToolTipInfo info)
        {
            infos[control] = info;
            tip.SetToolTip(control, info.ToolTipText);
        }

        public void ResetUltraToolTip(Control control)
        {
            infos.Remove(control);
            tip.SetToolTip(control, null);
        }

        /// <summary>Gives the tip the title and image of the control it is about to show for, or keeps it hidden when disabled.</summary>
        private void OnPopup(object sender, PopupEventArgs e)
        {
            UltraToolTipInfo info;
            if (e.AssociatedControl == null || !infos.TryGetValue(e.AssociatedControl, out info))
                return;
            if (info.Enabled == DefaultableBoolean.False)
            {
                e.Cancel = true;
                return;
            }
            tip.ToolTipTitle = info.ToolTipTitle ?? string.Empty;
            tip.ToolTipIcon = info.ToolTipImage == ToolTipImage.Info ? ToolTipIcon.Info : info.ToolTipImage == ToolTipImage.Warning ? ToolTipIcon.Warning
                : info.ToolTipImage == ToolTipImage.Error ? ToolTipIcon.Error : ToolTipIcon.None;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                tip.Dispose();
            base.Dispose(disposing);
        }
    }
}
