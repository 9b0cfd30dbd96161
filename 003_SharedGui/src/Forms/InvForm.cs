using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Common.Translation;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms
{
    /// <summary>
    /// Base class of all forms of the application: tunes, styles and translates the form in <see cref="Initialize"/>.
    /// </summary>
    public class InvForm : Form, IStyleSupport, ITranslatable, IActiveControl
    {
        #region Fields

        private bool active = true;
        private bool waitCursor;
        private bool blockInput;
        private InvToolTipManager toolTipManager;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the <see cref="WaitCursor"/> property changes.
        /// </summary>
        public event EventHandler WaitCursorChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the form: tunes it, initializes its child controls, context menu and event handlers,
        /// applies the style and translates it.
        /// </summary>
        public void Initialize()
        {
            // Initialize is not called by the form itself, so the caller must call it once.
            // Styling comes after the child controls exist so it reaches them, and translation
            // comes last.
            this.TuneForm();
            this.InitChildControls();
            this.InitContextMenu();
            this.InitEventHandlers();
            this.ApplyStyle();
            this.Translate();
        }

        /// <summary>
        /// Performs minor adjustments of the form.
        /// </summary>
        protected virtual void TuneForm()
        {
            // The form font is set first so that child controls created afterwards can inherit it.
            this.Font = InvFont.Default;
        }

        /// <summary>
        /// Initializes child controls of the form.
        /// </summary>
        protected virtual void InitChildControls()
        {
        }

        /// <summary>
        /// Initializes event handlers of the form.
        /// </summary>
        protected virtual void InitEventHandlers()
        {
        }

        /// <summary>
        /// Initializes the context menu of the form.
        /// </summary>
        protected virtual void InitContextMenu()
        {
        }

        /// <seealso cref="IStyleSupport.ApplyStyle"/>
        public virtual void ApplyStyle()
        {
            this.BackColor = InvColor.FormBackground;
        }

        /// <seealso cref="ITranslatable.Translate"/>
        public virtual void Translate()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the child controls of the form are in active state.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Active
        {
            get { return this.active; }
            // Unlike the controls, a form passes only its active flag to the helper.
            set { GuiUtility.SetControlActiveState(this, value, ref this.active); }
        }

        /// <summary>
        /// Gets or sets whether the form shows the wait cursor.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool WaitCursor
        {
            get { return this.waitCursor; }
            set
            {
                // Nothing changes and no event is raised when the value is the same.
                if (this.waitCursor != value)
                {
                    this.waitCursor = value;
                    // UseWaitCursor reaches the child controls, and Cursor sets the form's own
                    // cursor.
                    this.UseWaitCursor = value;
                    this.Cursor = value ? Cursors.WaitCursor : Cursors.Default;
                    // The event is raised only after both cursors are updated.
                    if (this.WaitCursorChanged != null)
                    {
                        this.WaitCursorChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the keyboard and mouse input of the form is blocked.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool BlockInput
        {
            get { return this.blockInput; }
            set
            {
                this.blockInput = value;
                if (value)
                {
                    InputBlocker.BlockInput = true;
                }
            }
        }

        /// <summary>
        /// Gets the manager of the tool tips of the form's controls.
        /// </summary>
        [Browsable(false)]
        public InvToolTipManager ToolTipManager
        {
            get
            {
                // Created on first access and then reused for the life of the form.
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
