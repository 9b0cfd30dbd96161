/*
 * Designer that keeps only the Locked selection rule, so the control cannot be moved or resized at
 * design time.
 */
using System.Windows.Forms.Design;

namespace Dravelin.SharedGui.Forms.Design
{
  class InvToolbarDesigner : ParentControlDesigner
  {
    public override SelectionRules SelectionRules
    {
      get
      {
        return base.SelectionRules & SelectionRules.Locked;
      }
    }
  }
}
