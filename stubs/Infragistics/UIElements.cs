// Stand-in for Infragistics (NetAdvantage WinForms): the UI element model and the draw and creation
// filters. The plain WinForms carriers draw themselves, so controls keep the filters they are given
// without calling them; the element tree itself (parents, children, hit tests) works.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Infragistics.Win
{
    /// <summary>The drawing phases a draw filter can take over.</summary>
    [Flags]
    public enum DrawPhase
    {
        None = 0,
        BeforeDrawElement = 1,
        AfterDrawElement = 2,
        BeforeDrawBackColor = 4,
        BeforeDrawImageBackground = 8,
        BeforeDrawBorders = 16,
        BeforeDrawForeground = 32,
        BeforeDrawTheme = 64,
    }

    /// <summary>A rectangle of a control with its children.</summary>
    public class UIElement
    {
        private readonly UIElementsCollection childElements = new UIElementsCollection();

        public UIElement()
        {
            Enabled = true;
        }

        public UIElementsCollection ChildElements { get { return childElements; } }
        public UIElement Parent { get; private set; }
        public Rectangle Rect { get; set; }
        public bool Enabled { get; set; }
        public bool IsMouseDown { get; set; }
        public bool IsMouseOver { get; set; }
        /// <summary>The object the element stands for (a row, a column header, ...).</summary>
        public object Context { get; set; }

        private Control control;

        /// <summary>The control that shows the element (set on the topmost element).</summary>
        public Control Control
        {
            get { return control ?? (Parent != null ? Parent.Control : null); }
            internal set { control = value; }
        }

        /// <summary>Adds <paramref name="child"/> below this element.</summary>
        public void Add(UIElement child)
        {
            child.Parent = this;
            childElements.Add(child);
        }

        /// <summary>The deepest element under <paramref name="point"/>, or null when the point is outside.</summary>
        public UIElement ElementFromPoint(Point point)
        {
            if (!Rect.Contains(point))
                return null;
            foreach (UIElement child in childElements)
            {
                UIElement hit = child.ElementFromPoint(point);
                if (hit != null)
                    return hit;
            }
            return this;
        }

        public UIElement GetAncestor(Type type)
        {
            for (UIElement e = Parent; e != null; e = e.Parent)
                if (type.IsInstanceOfType(e))
                    return e;
            return null;
        }

        public UIElement GetDescendant(Type type)
        {
            foreach (UIElement child in childElements)
            {
                if (type.IsInstanceOfType(child))
                    return child;
                UIElement found = child.GetDescendant(type);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>The context of this element or of the nearest ancestor whose context is a <paramref name="type"/>.</summary>
        public object GetContext(Type type)
        {
            for (UIElement e = this; e != null; e = e.Parent)
                if (type.IsInstanceOfType(e.Context))
                    return e.Context;
            return null;
        }

        public void Invalidate()
        {
            Control control = Control;
            if (control != null)
                control.Invalidate(Rect);
        }
    }

    /// <summary>The child elements of a <see cref="UIElement"/>.</summary>
    public class UIElementsCollection : IEnumerable
    {
        private readonly List<UIElement> items = new List<UIElement>();

        public int Count { get { return items.Count; } }
        public UIElement this[int index] { get { return items[index]; } }
        internal void Add(UIElement element) { items.Add(element); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    /// <summary>What a draw filter is given: the element and the surface it is drawn on.</summary>
    public struct UIElementDrawParams
    {
        public UIElementDrawParams(UIElement element, Graphics graphics)
        {
            Element = element;
            Graphics = graphics;
        }

        public UIElement Element { get; }
        public Graphics Graphics { get; }

        public void DrawImage(Image image, Rectangle rect, bool preserveAspect, ImageAttributes attributes)
        {
            Rectangle target = rect;
            if (preserveAspect && image.Width > 0 && image.Height > 0)
            {
                float scale = Math.Min((float)rect.Width / image.Width, (float)rect.Height / image.Height);
                Size size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
                target = new Rectangle(rect.X + (rect.Width - size.Width) / 2, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
            }
            Graphics.DrawImage(image, target, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
        }
    }

    public interface IUIElementDrawFilter
    {
        DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams);
        bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams);
    }

    public interface IUIElementCreationFilter
    {
        bool BeforeCreateChildElements(UIElement parent);
        void AfterCreateChildElements(UIElement parent);
    }

    public class CheckBoxUIElement : UIElement
    {
        public CheckState CheckState { get; set; }
    }

    public class CheckIndicatorUIElement : UIElement { }
    public class EditButtonUIElement : UIElement { }
    public class DropDownButtonUIElement : UIElement { }
    public class SortIndicatorUIElement : UIElement { }
}

namespace Infragistics.Win.UltraWinScrollBar
{
    public class ScrollBarUIElement : UIElement
    {
        public Orientation Orientation { get; set; }
    }

    public class ScrollArrowUIElement : UIElement
    {
        public ScrollButton ScrollButtonType { get; set; }
    }

    public class ScrollThumbUIElement : UIElement { }
    public class ScrollTrackUIElement : UIElement { }
    public class ScrollTrackSubAreaUIElement : UIElement { }
}

namespace Infragistics.Win.Misc
{
    public class UltraButtonUIElement : UIElement { }
}
