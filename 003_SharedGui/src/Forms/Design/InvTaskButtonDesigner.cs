/*
 * Designer for the task button: the four sizing flags are masked out of the base selection rules,
 * so the control shows no resize handles while other rules, such as moving, are kept.
 */
using System.Windows.Forms.Design;

namespace Dravelin.SharedGui.Forms.Design
{
	class InvTaskButtonDesigner : ControlDesigner
	{
		public override SelectionRules SelectionRules
		{
			get
			{
				return base.SelectionRules & ~(SelectionRules.RightSizeable | SelectionRules.LeftSizeable | SelectionRules.TopSizeable | SelectionRules.BottomSizeable);
			}
		}
	}
}
