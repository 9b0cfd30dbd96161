namespace Dravelin.SharedGui.Forms
{
    #region References

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Dravelin.SharedGui.Common;
    using Dravelin.SharedGui.Common.Drawing;
    using Dravelin.SharedGui.Utils;

    #endregion

    /// <summary>
    /// Provides an enhanced <see cref="Splitter"/> control that
    /// handles <see cref="InvFont"/> and <see cref="InvColor"/> values.
    /// </summary>
    public partial class InvSplitter : Splitter, IStyleSupport
    {
        #region Initialization

        /// <summary>
        /// Thickness in pixels, applied on every dock change: it is the height when horizontal and
        /// the width when vertical.
        /// </summary>
        internal static readonly int SplitterWidth = 6;

        public InvSplitter()
        {
            InitializeComponent();

            SetRenderingOptions();

            CustomInitialization();
        }

        private void SetRenderingOptions()
        {
            if (GuiUtility.RuntimeMode)
            {
                // Double buffering is enabled only at run time, together with the custom paint in
                // CustomDraw.
                DoubleBuffered = true;
            }
        }

        private void CustomInitialization()
        {
            if (GuiUtility.RuntimeMode)
            {
                TuneControl();

                ApplyStyle();
            }
        }

        /// <summary>
        /// Called from <see cref="CustomInitialization"/> in order to tune default settings.
        /// </summary>
        protected virtual void TuneControl()
        {
            // Avoid flickering
            ResizeRedraw = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get or set the <see cref="Splitter"/> orientation.
        /// </summary>
        [DefaultValue(false)]
        [Category("Layout")]
        public bool Horizontal
        {
            get
            {
                // Any dock other than Top or Bottom, including Fill and None, counts as vertical.
                return Dock == DockStyle.Top || Dock == DockStyle.Bottom;
            }
            set
            {
                if (value && !Horizontal)
                {
                    // Left maps to Top; Right, Fill and None all map to Bottom.
                    Dock = (Dock == DockStyle.Left) ? DockStyle.Top : DockStyle.Bottom;
                }
                else if (!value && Horizontal)
                {
                    // Top maps to Left and Bottom maps to Right.
                    Dock = (Dock == DockStyle.Top) ? DockStyle.Left : DockStyle.Right;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Overloaded. Applies the control <see cref="InvFont"/> 
        /// and <see cref="InvColor"/> values.
        /// </summary>
        public virtual void ApplyStyle()
        {
            // Redraw for to the changing properties
            Invalidate();
        }

        #endregion

        #region Overrides

        protected override void OnDockChanged(EventArgs e)
        {
            // NOTE: Size update has to be made manually
            if (Horizontal)
            {
                // The size is set before base.OnDockChanged, so DockChanged handlers already see
                // the 6 px thickness. The length along the docked edge is kept.
                Size = new Size(Size.Width, SplitterWidth);
            }
            else
            {
                Size = new Size(SplitterWidth, Size.Height);
            }

            base.OnDockChanged(e);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // The background is drawn first, so anything the base paints lands on top of it.
            CustomDraw(pe);

            base.OnPaint(pe);
        }

        protected virtual void CustomDraw(PaintEventArgs e)
        {
            Image backgroundImage = ImageLoader.GetSplitterBackground(Horizontal);

            // NOTE: This image attribute avoids background missalignment 
            //       when moving the splitter.
            if (drawBackgroundImageAttributes == null)
            {
                // Created once and then reused on every paint.
                drawBackgroundImageAttributes = new System.Drawing.Imaging.ImageAttributes();
                drawBackgroundImageAttributes.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Tile);
            }

            // The whole source image is scaled into the clip rectangle only. Tile wrap mode
            // controls how its edges are sampled.
            e.Graphics.DrawImage(backgroundImage, e.ClipRectangle, 0, 0, backgroundImage.Width, backgroundImage.Height,
                                 GraphicsUnit.Pixel, drawBackgroundImageAttributes);
        }

        #endregion

        private System.Drawing.Imaging.ImageAttributes drawBackgroundImageAttributes;
    }
}
