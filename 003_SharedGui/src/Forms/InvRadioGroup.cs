using System.ComponentModel.Design;
using System.ComponentModel;
using Dravelin.SharedCore.Application;
using Dravelin.SharedGui.Common;
using System.Security.Permissions;
using System.Drawing;
using Dravelin.SharedGui.Common.Drawing;
using Infragistics.Win.UltraWinEditors;
using Dravelin.SharedGui.Common.Filters;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms
{
	/// <summary>
	/// Defines customized option set (radiogroup) 
	/// </summary>
	public class InvRadioGroup : Infragistics.Win.UltraWinEditors.UltraOptionSet, IStyleSupport, IActiveControl
	{
		#region Constructors
		/// <summary>
		/// Creates new instance of class InvRadioGroup. This instance doen not support 
		/// UI culture interface translation.
		/// </summary>
		public InvRadioGroup() : base()
		{
			// Set up control's properties
			InitializeComponent();
			// Custom initialization
			CustomInitialization();
		}
		#endregion
		#region Overridden Dispose method
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Dispose self
			if(disposing && components != null ) components.Dispose();
			// Call base method
			base.Dispose(disposing);
		}
		#endregion

		#region Private control fields
		/// <summary>
		/// Nothing here assigns it, so it stays null unless set elsewhere; Dispose checks for null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion
		#region Private data members
		/// <summary>
		/// Both flags start true and are passed by reference to the shared helper that changes the
		/// active state.
		/// </summary>
		private bool
			fActive =true,
			fEnabled = true;
		#endregion
		#region Designer generated code
		/// <summary>
		/// Initialization of form components.
		/// This code doesn't support UI culture interafce translatiom (moved to code constructor)
		/// </summary>
		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// InvRadioGroup
			// 
			this.ItemSpacingVertical = 4;
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#region Private methods
		/// <summary>
		/// Additional deferred control initialization
		/// </summary>
		private void CustomInitialization()
		{
			// Apply runtime initializations
			if (GuiUtility.RuntimeMode)
			{
				// Runs only at run time, so the designer never applies these settings. The order
				// matters: ApplyStyle goes last so the style is set after tuning. All three are
				// virtual and called from the constructor, so overrides run before a derived
				// class's constructor body and must not rely on fields it sets.
				TuneControl();
				InitCustomFilters();
				ApplyStyle();
			}
		}
		#endregion
		#region Virtual methods
		/// <summary>
		/// Performs additional control setups
		/// </summary>
		protected virtual void TuneControl()
		{
			// Adjust control's properties right after control creation
			this.SupportThemes = false;
			this.FlatMode = true;
			this.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
		}
		/// <summary>
		/// Initializes the UI element drawing filters
		/// </summary>
		protected virtual void InitCustomFilters()
		{
			// apply custom draw filters
			this.DrawFilter = new InvRadioGroupDrawFilter();
		}
		#endregion
		#region Public control methods
		/// <summary>
		/// Applies control appearance setup according to the global application style set
		/// </summary>
		public virtual void ApplyStyle()
		{
			this.Font = InvFont.Regular;
			this.BackColor = Color.Transparent;
			this.Appearance.BackColor = Color.Transparent;
			// Disabled colors are set too, so a disabled control keeps the transparent look and
			// styled text color.
			this.Appearance.BackColorDisabled = Color.Transparent;
			this.Appearance.ForeColor = InvColor.ControlText;
			this.Appearance.ForeColorDisabled = InvColor.ControlTextDisabled;
		}
		/// <summary>
		/// Gets or sets value indicating that control is active or not
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public virtual bool Active
		{
			get { return fActive; }
			set { GuiUtility.SetControlActiveState(this, value, ref fActive, ref fEnabled); }
		}
		#endregion
	}
}
