using Dravelin.SharedGui.Utils;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Dravelin.SharedGui.Forms
{
    /// <summary>
    /// Provides customizable working with control's tooltips.
    /// </summary>
    public class InvToolTipManager : Infragistics.Win.UltraWinToolTip.UltraToolTipManager
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose; base.Dispose runs in both
            // cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InvToolTipManager"/> class.
        /// </summary>
        public InvToolTipManager()
        {
            // Without a container, the manager has to be disposed by whoever creates it.
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="InvToolTipManager"/> class.
        /// </summary>
        /// <param name="container">An <see cref="IContainer"/> that represents the container of <see cref="InvToolTipManager"/>.</param>
        /// <exception cref="ArgumentNullException">occurs when <b>null</b> is passed into <paramref name="container"/>.</exception>
        public InvToolTipManager(IContainer container)
        {
            //+Required for Windows.Forms Class Composition Designer support
            container.Add(this);

            // This runs after the manager is added to the container, so the container owns and
            // disposes it.
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the tooltip information associated with a given control.
        /// </summary>
        /// <param name="control">The control whose tooltip information is required.</param>
        /// <returns><see cref="InvToolTipInfo"/> containing the tooltip information.</returns>
        public InvToolTipInfo GetToolTip(Control control)
        {
            // This is an explicit cast. A tooltip stored as a plain UltraToolTipInfo through the
            // base API makes it throw InvalidCastException; a null result stays null.
            return (InvToolTipInfo)this.GetUltraToolTip(control);
        }

        /// <summary>
        /// Sets the tooltip information for a given control.
        /// </summary>
        /// <param name="control">The control for which the tooltip is being set.</param>
        /// <param name="toolTipInfo">An <see cref="InvToolTipInfo"/> instance containing the settings associated with the current control only.</param>
        public void SetToolTip(Control control,InvToolTipInfo toolTipInfo)
        {
            // Only InvToolTipInfo is accepted here, so tooltips set through this method always
            // satisfy the cast in GetToolTip.
            this.SetUltraToolTip(control, toolTipInfo);
        }

        /// <summary>
        /// Resets the tooltip information for the given control.
        /// </summary>
        /// <param name="control">The control for which you want to reset the tooltip information.</param>
        public void ResetToolTip(Control control)
        {
            // The stored tooltip settings for this control are cleared through the base manager.
            this.ResetUltraToolTip(control);
        }
    }
}
