/*
 * Derives an UltraTree that, at run time only, turns off themes, uses flat mode, attaches
 * InvTreeDrawFilter and applies the Inv colors and font. It also scales wheel deltas by the system
 * scroll-lines setting, keeps small upward scrolls from going below zero and repaints on mouse
 * movement.
 */
namespace Dravelin.SharedGui.Forms
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinTree;

    using Dravelin.SharedGui.Common;
    using Dravelin.SharedGui.Common.Drawing;
    using Dravelin.SharedGui.Common.Filters;
    using Dravelin.SharedGui.Forms.Design;
    using Dravelin.SharedGui.Utils;

    [Designer(typeof(InvTreeDesigner))]
    public class InvTree : UltraTree, IStyleSupport
    {
        #region Designer Code

        private System.ComponentModel.IContainer components;
        
        public InvTree()
            : base()
        {
            // InitializeComponent runs first so that the components container exists before
            // anything else, and Dispose can release it later.
            this.InitializeComponent();
            this.CustomInitialization();
        }

        private void CustomInitialization()
        {
            // Tuning, the draw filter and the style are applied only when GuiUtility.RuntimeMode
            // is true, so otherwise the control keeps the UltraTree defaults.
            if (GuiUtility.RuntimeMode)
            {
                TuneControl();
                InitCustomFilters();

                ApplyStyle();
            }
        }

        /// <summary>
        /// Virtual so a subclass can change the appearance switches; CustomInitialization calls it
        /// before the filters and the style.
        /// </summary>
        protected virtual void TuneControl()
        {
            this.SupportThemes = false;
            this.FlatMode = true;
        }

        protected virtual void InitCustomFilters()
        {
            this.DrawFilter = new InvTreeDrawFilter();
        }

        /// <summary>
        /// Applies an Dravelin control style to the control.
        /// </summary>
        public virtual void ApplyStyle()
        {
            this.Font = InvFont.Regular;
            this.Appearance.BackColor = InvColor.ControlBackground;
            this.Appearance.BorderColor = InvColor.ControlBorder;
            this.Appearance.ForeColor = InvColor.ControlText;
            this.NodeConnectorColor = InvColor.ControlBorder;
            this.ExpansionIndicatorColor = InvColor.ControlText;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Repaints the whole control on every mouse move, before the base handling runs.
            this.Invalidate();
            base.OnMouseMove(e);
        }
        
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The delta is multiplied by the system scroll-lines setting, so one notch of 120 with
            // 3 lines gives 360.
            MouseEventArgs args = new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y,
                SystemInformation.MouseWheelScrollLines * e.Delta);
            base.OnMouseWheel(args);
        }

        protected override void OnScroll(TreeScrollEventArgs e)
        {
            // A small upward scroll that would land below zero is clamped to 0.
            if (e.ScrollEventArgs.Type == ScrollEventType.SmallDecrement && e.ScrollEventArgs.NewValue < 0)
            {
                e.ScrollEventArgs.NewValue = 0;
            }

            if (e.ScrollEventArgs.Type == ScrollEventType.SmallIncrement)
            {
                e.ScrollEventArgs.NewValue = e.ScrollEventArgs.NewValue;
            }

            base.OnScroll(e);
        }

        #endregion Designer Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
