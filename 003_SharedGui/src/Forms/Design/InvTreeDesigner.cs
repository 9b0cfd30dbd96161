using System.Windows.Forms.Design;

namespace Dravelin.SharedGui.Forms.Design
{
    /// <summary>
    /// Designer of <see cref="InvTree"/>: the tree keeps its styled look at design time.
    /// </summary>
    internal class InvTreeDesigner : ControlDesigner
    {
    }
}
