/*
 * Split container that paints its splitter bar with a bitmap from ImageLoader and gives both
 * panels the form background. At runtime only, the constructor turns on double buffering and
 * redraw on resize, takes the splitter width from InvSplitter, and applies the style. Each paint
 * draws the splitter image first, then lets the base paint.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms
{
  public class InvSplitContainer : SplitContainer, IStyleSupport
  {
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Created on the first paint and reused for every later one.
    /// </summary>
    private ImageAttributes drawBackgroundImageAttributes = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    #endregion

    public InvSplitContainer() : base()
    {
      InitializeComponent();
      SetRenderingOptions();
      CustomInitialization();
    }

    private void SetRenderingOptions()
    {
      if (GuiUtility.RuntimeMode)
        this.DoubleBuffered = true;
    }

    private void CustomInitialization()
    {
      if (GuiUtility.RuntimeMode)
      {
        TuneControl();
        ApplyStyle();
      }
    }

    protected virtual void TuneControl()
    {
      // Repaints the whole control on resize, so the splitter image is drawn again at the new
      // size.
      this.ResizeRedraw = true;
      this.SplitterWidth = InvSplitter.SplitterWidth;
    }

    public virtual void ApplyStyle()
    {
      this.Panel1.BackColor = InvColor.FormBackground;
      this.Panel2.BackColor = InvColor.FormBackground;

      this.Invalidate();
    }

    protected override void OnPaint(PaintEventArgs pe)
    {
      CustomDraw(pe);
      base.OnPaint(pe);
    }

    protected virtual void CustomDraw(PaintEventArgs e)
    {
      // Draw splitter
      Image splitterBackground = ImageLoader.GetSplitterBackground(this.Orientation == Orientation.Horizontal);

      if (drawBackgroundImageAttributes == null)
      {
        drawBackgroundImageAttributes = new ImageAttributes();
        // Tile wrap mode controls how pixels beyond the image edges are sampled while the whole
        // image is scaled into SplitterRectangle.
        drawBackgroundImageAttributes.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Tile);
      }
 
      e.Graphics.DrawImage(
        splitterBackground, 
        this.SplitterRectangle, 
        0, 0, 
        splitterBackground.Width, splitterBackground.Height, 
        GraphicsUnit.Pixel, 
        drawBackgroundImageAttributes);
    }
  }
}
