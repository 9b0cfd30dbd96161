/*
 * Infragistics ToolTip bound to the control passed to the constructor.
 */
using Infragistics.Win;

namespace Dravelin.SharedGui.Forms
{
  public class InvToolTip : ToolTip
  {
	public InvToolTip(System.Windows.Forms.Control owningControl) : base(owningControl)
    {
    }
  }
}
