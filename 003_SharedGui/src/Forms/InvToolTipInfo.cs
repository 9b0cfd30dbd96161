namespace Dravelin.SharedGui.Forms
{
    #region References

    using Infragistics.Win;
    using Infragistics.Win.UltraWinToolTip;
    using Dravelin.SharedGui.Utils;

    #endregion

    /// <summary>
    /// Wraps a set of properties that can be used individually to 
    /// define a tooltip for an Infragistics control or <see cref="System.Windows.Forms.Control"/>.
    /// </summary>
    public class InvToolTipInfo : UltraToolTipInfo
    {
        public InvToolTipInfo()
        { }

        /// <summary>
        /// By default the tooltip has the Info image, no title, and is enabled.
        /// </summary>
        public InvToolTipInfo(string toolTipText)
            : this(toolTipText, ToolTipImage.Info)
        { }

        public InvToolTipInfo(string toolTipText, ToolTipImage toolTipImage)
            : this(toolTipText, toolTipImage, null)
        { }

        public InvToolTipInfo(string toolTipText, ToolTipImage toolTipImage, string toolTipTitle)
            : this(toolTipText, toolTipImage, toolTipTitle, true)
        { }

        /// <summary>
        /// The base expects a DefaultableBoolean, so the bool is converted before it is passed on.
        /// </summary>
        public InvToolTipInfo(string toolTipText, ToolTipImage toolTipImage, string toolTipTitle, bool enabled)
            : base(toolTipText, toolTipImage, toolTipTitle, GuiTypeConverter.GetDefaultableBoolean(enabled))
        { }
    }
}
