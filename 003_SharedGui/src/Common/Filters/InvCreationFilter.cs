/*
 * Base creation filter whose two hooks do nothing. Returning false from BeforeCreateChildElements
 * lets Infragistics build an element's children as usual, and subclasses override only the hook
 * they need.
 */
using Infragistics.Win;

namespace Dravelin.SharedGui.Common.Filters
{
    public abstract class InvCreationFilter : IUIElementCreationFilter
    {
        #region IUIElementCreationFilter Members

        public virtual bool BeforeCreateChildElements(UIElement parent)
        {
            return false;
        }

        public virtual void AfterCreateChildElements(UIElement parent)
        {
        }

        #endregion
    }
}
