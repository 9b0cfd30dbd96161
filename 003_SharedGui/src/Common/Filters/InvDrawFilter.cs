/*
 * Base draw filter that requests no draw phases and draws nothing, so subclasses override only the
 * elements they repaint.
 */
using Infragistics.Win;

namespace Dravelin.SharedGui.Common.Filters
{
  public abstract class InvDrawFilter: IUIElementDrawFilter
  {
    public virtual DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
    {
      return DrawPhase.None;
    }
 
    public virtual bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
    {
      return false;
    }
  }
}
