/*
 * Shows a balloon-style tooltip over a control. The title and text are either looked up by key or
 * passed in directly. Show records the location and starts a one-shot timer, whose handler moves
 * to the control's UI thread to place the balloon. A static field keeps the latest tip so a new
 * one hides it first. Unless forced, nothing is shown when the user's balloon-tip setting is off.
 */
using System.Drawing;
using Infragistics.Win;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedGui.Common.Drawing;

namespace Dravelin.SharedGui.Forms.Specialized.Tips {
	public class BalloonTip {
		
		public enum BalloonPlacement {
			AboveLocation,	// x, y
			BelowLocation,
		}
		
		private InvToolTip toolTip;
		private System.Timers.Timer timer;
		private int maxWidth;
		private BalloonPlacement placement;

		/// <summary>
		/// Set by the first instance constructed and replaced on each Show that passes the settings
		/// check.
		/// </summary>
		private static BalloonTip lastTips;
		
		private static Image image;
		private static Image Image {
			get { return BalloonTip.image; }
		}
		
		private Point location = Point.Empty;
		
		public BalloonTip(System.Windows.Forms.Control owningControl, string key) {
			if(lastTips == null) {
				lastTips = this;
			}
			this.toolTip = new InvToolTip(owningControl);
			this.toolTip.AutoPopDelay = 0;
			this.toolTip.InitialDelay = 0;
			this.toolTip.DisplayStyle = ToolTipDisplayStyle.BalloonTip;
			// The resource keys are the key plus "_Title" or "_Text", resolved against this type.
			this.toolTip.ToolTipTitle = Translator.GetString(this.GetType(),key + "_Title");
			this.toolTip.ToolTipText = Translator.GetString(this.GetType(),key + "_Text");
			this.toolTip.TitleFont = InvFont.BoldMedium;
			this.toolTip.Font = InvFont.Regular;
			this.toolTip.CustomToolTipImage = Image;
			
			// AutoReset false makes each Start fire Elapsed only once, after 1 ms.
			this.timer = new System.Timers.Timer(1D);
			this.timer.AutoReset = false;
			this.timer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimer);
		}

		public BalloonTip(System.Windows.Forms.Control owningControl, string title, string message) {
			if(lastTips == null) {
				lastTips = this;
			}
			this.toolTip = new InvToolTip(owningControl);
			this.toolTip.AutoPopDelay = 0;
			this.toolTip.InitialDelay = 0;
			this.toolTip.DisplayStyle = ToolTipDisplayStyle.BalloonTip;
			this.toolTip.ToolTipTitle = title;
			this.toolTip.ToolTipText = message;
			this.toolTip.TitleFont = InvFont.BoldMedium;
			this.toolTip.Font = InvFont.Regular;
			this.toolTip.CustomToolTipImage = Image;
			
			this.timer = new System.Timers.Timer(1D);
			this.timer.AutoReset = false;
			this.timer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimer);
		}

		delegate void ShowTipDelegate();
		
		private void ShowTip() {
			if(this.placement == BalloonPlacement.AboveLocation) {
				this.toolTip.Show(this.toolTip.OwningControl.PointToScreen(location),this.maxWidth,true,true,true,System.Drawing.Rectangle.Empty,false,false);
			}
			else {
				Point p = this.toolTip.OwningControl.PointToScreen(location);
				// The anchor is MaxWidth wide and 20 high, one pixel left of and below the screen
				// point. For example, (100, 200) with MaxWidth 300 gives (99, 201, 300, 20).
				Rectangle r = new Rectangle(p.X - 1, p.Y + 1, maxWidth, 20);
				this.toolTip.Show(r,this.maxWidth,true,true,true,System.Drawing.Rectangle.Empty,false,false,p,false);
			}
		}

		private void OnTimer(object sender,System.Timers.ElapsedEventArgs e) {
			// Elapsed is raised off the UI thread, so Invoke runs ShowTip on the control's thread.
			this.toolTip.OwningControl.Invoke(new ShowTipDelegate(this.ShowTip));
		}
		
		public void Show() {
			this.Show(false);
		}
		
		public void Show(Point displayLocation) {
			this.Show(displayLocation,false);
		}
		
		public void Show(bool always) {
			// Uses the centre of the owning control in client coordinates, e.g. a 200x100 control
			// gives (100, 50).
			this.Show(new Point(this.toolTip.OwningControl.Width / 2,this.toolTip.OwningControl.Height / 2),always);
		}
		
		public void Show(Point displayLocation,bool always) {
			if(always || InvApplication.UserSettings.ShowBalloonTips) {
				if(BalloonTip.lastTips != null) {
					lastTips.Hide();
					lastTips = this;
				}
				this.location  = displayLocation;
				this.timer.Start();
			}
		}
		
		public void Hide() {
			this.toolTip.Hide();
		}
		
		public int MaxWidth {
			get { return this.maxWidth;}
			set { this.maxWidth = value;}
			
		}
		
		public BalloonPlacement Placement {
			get { return this.placement;}
			set { this.placement = value;}
		}
	}
}
