using Infragistics.Win;
using Infragistics.Win.Misc;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Forms.Design;
using Dravelin.SharedGui.Utils;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Dravelin.SharedGui.Forms
{
    /// <summary>
    /// Represents a button for execution specific tasks in a form.
    /// </summary>
    [Designer(typeof(InvTaskButtonDesigner))]
    public class InvTaskButton : UltraButton, IStyleSupport, IActiveControl
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Type of the button.
        /// </summary>
        private InvTaskButtonType buttonType;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // InvTaskButton
            // 
            this.Size = new System.Drawing.Size(24, 24);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Both fields start true. They are passed by reference to
        /// GuiUtility.SetControlActiveState, which decides how they change.
        /// </summary>
        private bool active = true;
        private bool enabled = true;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="InvTaskButton"/> class.
        /// </summary>
        public InvTaskButton()
        {
            this.InitializeComponent();
            this.CustomInitialization();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Performs additional initialization at runtime.
        /// </summary>
        private void CustomInitialization()
        {
            // Images are loaded and styles applied only when GuiUtility.RuntimeMode is true, so
            // the designer shows the library's default button.
            if (GuiUtility.RuntimeMode)
            {
                this.TuneControl();
                this.ApplyStyle();
            }
        }

        /// <summary>
        /// Applies the specific style for control.
        /// </summary>
        protected virtual void TuneControl()
        {
            this.SupportThemes = false;
            this.FlatMode = true;
            this.ButtonStyle = UIElementButtonStyle.ButtonSoft;
            this.ShowFocusRect = false;
            this.ShowOutline = false;
            this.WrapText = false;
            this.HotTracking = true;
        }

        #endregion

        #region IStyle Member

        public virtual void ApplyStyle()
        {
            // The back color is transparent so that only the state image set as ImageBackground is
            // drawn and the parent shows around it.
            BackColor = Color.Transparent;
            this.UpdateApearances();
        }

        protected virtual void UpdateEnabledAppearance()
        {
            this.Appearance.ImageBackground =
                            ImageLoader.GetTaskButtonImage(this.buttonType,
                            this.Enabled ? InvButtonState.Enabled : InvButtonState.Disabled);
        }

        protected virtual void UpdateHotTrackAppearance()
        {
            this.HotTrackAppearance.ImageBackground = ImageLoader.GetTaskButtonImage(this.buttonType, InvButtonState.Hover);
        }

        protected virtual void UpdatePressedAppearance()
        {
            this.PressedAppearance.ImageBackground = ImageLoader.GetTaskButtonImage(this.buttonType, InvButtonState.Pressed);
        }

        /// <summary>
        /// All three state images depend on buttonType, so this must run whenever the type changes.
        /// </summary>
        protected virtual void UpdateApearances()
        {
            this.UpdateEnabledAppearance();
            this.UpdateHotTrackAppearance();
            this.UpdatePressedAppearance();
        }

        #region Properties

        /// <summary>
        /// Gets or sets whether the control is in active state.
        /// </summary>
        /// <value>true if the control is in active state, otherwise false.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Active
        {
            get
            {
                return this.active;
            }
            set
            {
                // The setter never assigns active itself. GuiUtility.SetControlActiveState updates
                // both active and enabled through the references.
                GuiUtility.SetControlActiveState(this, value, ref this.active, ref this.enabled);
            }
        }

        /// <summary>
        /// Gets or sets type of the button.
        /// </summary>
        /// <value>One of the <see cref="InvTaskButtonType"/> values,</value>
        [Category("Appearance")]
        [DefaultValue(InvTaskButtonType.Start)]
        public InvTaskButtonType ButtonType
        {
            get
            {
                return this.buttonType;
            }
            set
            {
                this.buttonType = value;
                // At design time no images are loaded, which matches CustomInitialization skipping
                // styling there.
                if (!this.DesignMode)
                {
                    this.UpdateApearances();
                }
            }
        }

        protected override Size DefaultSize
        {
            get
            {
                // This matches the 24 x 24 size set in InitializeComponent, so a new button and
                // the designer default agree.
                return new Size(24, 24); 
            }
        }

        /// <summary>
        /// Has no effect. This text doesn't show in the control. Use <see cref="ToolTipInfo"/> instead.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            // The assigned value is discarded, so the button shows only its image and Text keeps
            // whatever the base holds.
            set { }
        }
        #endregion

        #endregion

        #region Event overrides

        /// <seealso cref="Dravelin.SharedGui.Forms.InvButton.OnEnabledChanged"/>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnEnabledChanged(System.EventArgs e)
        {
            // Only the enabled/disabled image depends on Enabled; the hover and pressed images are
            // left as they are.
            if (!this.DesignMode)
            {
                this.UpdateEnabledAppearance();
            }
            // The image is swapped before the base raises EnabledChanged, so handlers already see
            // the new appearance.
            base.OnEnabledChanged(e);
        }
        #endregion
    }
}
