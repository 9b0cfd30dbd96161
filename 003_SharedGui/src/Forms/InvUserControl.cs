using System.ComponentModel;
using System.Windows.Forms;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Common.Translation;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms
{
    /// <summary>
    /// Base class of all user controls of the application: tunes, styles and translates the control in <see cref="Initialize"/>.
    /// </summary>
    public class InvUserControl : UserControl, IStyleSupport, ITranslatable, IActiveControl
    {
        #region Fields

        private bool active = true;
        private bool waitCursor;
        private bool blockInput;
        private InvToolTipManager toolTipManager;

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the control: initializes its child controls, tunes it (child controls included), initializes
        /// its context menu and event handlers, applies the style and translates it.
        /// </summary>
        public void Initialize()
        {
            // Child controls are created first because tuning, handlers, style and translation use
            // them; translation runs last. This class never calls Initialize itself, so derived
            // controls call it.
            this.InitChildControls();
            this.TuneControl();
            this.InitContextMenu();
            this.InitEventHandlers();
            this.ApplyStyle();
            this.Translate();
        }

        /// <summary>
        /// Performs minor adjustments of the control.
        /// </summary>
        protected virtual void TuneControl()
        {
        }

        /// <summary>
        /// Initializes child controls of the control.
        /// </summary>
        protected virtual void InitChildControls()
        {
        }

        /// <summary>
        /// Initializes event handlers of the control.
        /// </summary>
        protected virtual void InitEventHandlers()
        {
        }

        /// <summary>
        /// Initializes the context menu of the control.
        /// </summary>
        protected virtual void InitContextMenu()
        {
        }

        /// <seealso cref="IStyleSupport.ApplyStyle"/>
        public virtual void ApplyStyle()
        {
            this.BackColor = InvColor.FormBackground;
            this.Font = InvFont.Default;
        }

        /// <seealso cref="ITranslatable.Translate"/>
        public virtual void Translate()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the child controls are in active state.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Active
        {
            get { return this.active; }
            set { GuiUtility.SetControlActiveState(this, value, ref this.active); }
        }

        /// <summary>
        /// Gets or sets whether the control (or the <see cref="InvForm"/> that holds it) shows the wait cursor.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool WaitCursor
        {
            get { return this.waitCursor; }
            set
            {
                // The field keeps the value even when it is forwarded, so the getter reports this
                // control's last setting, not the form's.
                this.waitCursor = value;
                InvForm form = this.FindForm() as InvForm;
                if (form != null)
                {
                    // Inside an InvForm the form owns the wait cursor; elsewhere only this control
                    // uses it.
                    form.WaitCursor = value;
                }
                else
                {
                    this.UseWaitCursor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the input of the <see cref="InvForm"/> that holds the control is blocked.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool BlockInput
        {
            get { return this.blockInput; }
            set
            {
                // Without a holding InvForm, only the flag is stored and input is not blocked.
                this.blockInput = value;
                InvForm form = this.FindForm() as InvForm;
                if (form != null)
                {
                    form.BlockInput = value;
                }
            }
        }

        /// <summary>
        /// Gets the manager of the tool tips of the control's children.
        /// </summary>
        [Browsable(false)]
        public InvToolTipManager ToolTipManager
        {
            get
            {
                // The manager is created lazily on first access and is not disposed by this class.
                if (this.toolTipManager == null)
                {
                    this.toolTipManager = new InvToolTipManager();
                }
                return this.toolTipManager;
            }
        }

        #endregion
    }
}
