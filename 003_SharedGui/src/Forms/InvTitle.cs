/*
 * A title strip built on UltraLabel. It is always non-autosizing and docked to the top, and its
 * background image is chosen by TitleType. The constructor sets AutoSize and Dock through base
 * members because the public overrides of both properties ignore assigned values, so neither
 * callers nor the designer can change them. At runtime, TuneControl sets flat drawing, middle
 * vertical alignment, 10 pixels of horizontal padding and no wrapping. ApplyStyle then sets a bold
 * font, the text color and the background that ImageLoader returns for the current titleType.
 * Setting TitleType outside design mode reruns ApplyStyle, so the background follows the new
 * value.
 */
using Infragistics.Win;
using Infragistics.Win.Misc;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Forms.Design;
using Dravelin.SharedGui.Utils;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Dravelin.SharedGui.Forms
{
    /// <summary>
    /// Represents a title control.
    /// </summary>
    [Designer(typeof(InvTitleDesigner))]
    public class InvTitle : UltraLabel, IStyleSupport
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Type of the title.
        /// </summary>
        private InvTitleType titleType;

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
            // InvTitle
            // 
            this.ResumeLayout(false);

        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="InvTitle"/> class.
        /// </summary>
        public InvTitle()
        {
            this.InitializeComponent();
            // These must go through base, because this.AutoSize and this.Dock have empty setters
            // below and assigning them here would change nothing.
            base.AutoSize = false;
            base.Dock = DockStyle.Top;
            this.CustomInitialization();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Performs additional initialization at runtime.
        /// </summary>
        private void CustomInitialization()
        {
            if (GuiUtility.RuntimeMode)
            {
                this.TuneControl();
                this.ApplyStyle();
            }
        }

        /// <summary>
        /// Applies the specific styles for title.
        /// </summary>
        protected virtual void TuneControl()
        {
            this.SupportThemes = false;
            this.FlatMode = true;
            this.Appearance.TextVAlign = VAlign.Middle;
            this.Padding = new Size(10, 0);
            this.WrapText = false;
        }

        #endregion

        #region IStyle Member

        public virtual void ApplyStyle()
        {
            this.Font = InvFont.Bold;
            this.Appearance.ForeColor = InvColor.ControlBackground;
            // The image depends on titleType, so this line is the reason ApplyStyle is rerun when
            // TitleType changes.
            this.Appearance.ImageBackground = ImageLoader.GetTitleBackground(this.titleType);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets type of the title.
        /// </summary>
        /// <value>One of the <see cref="InvTitleType"/> values,</value>
        [Category("Appearance")]
        [DefaultValue(InvTitleType.Green)]
        public InvTitleType TitleType
        {
            get
            {
                return this.titleType;
            }
            set
            {
                this.titleType = value;
                if (!this.DesignMode)
                {
                    // This reapplies Font and ForeColor as well as the background image, so
                    // changes to those made elsewhere are overwritten.
                    this.ApplyStyle();
                }
            }
        }

        protected override Size DefaultSize
        {
            // A size of 100 x 22 is used when none is given. Docked to the top, only the 22-pixel
            // height holds, because docking stretches the width to the parent.
            get { return new Size(100, 22); }
        }

        /// <summary>
        /// Has no effect
        /// </summary>
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            // Assignments are dropped, so AutoSize stays false as set in the constructor.
            set { }
        }

        /// <summary>
        /// Has no effect
        /// </summary>
        [DefaultValue(DockStyle.Top)]
        public override DockStyle Dock
        {
            // The default matches the constructor's DockStyle.Top, so the designer treats Top as
            // unchanged.
            get { return base.Dock; }
            set { }
        }

        #endregion
    }
}
