using System.Windows.Forms.Design;

namespace Dravelin.SharedGui.Forms.Design
{
    /// <summary>
    /// Designer of <see cref="InvGrid"/>: the grid keeps its styled look at design time.
    /// </summary>
    internal class InvGridDesigner : ControlDesigner
    {
    }
}
