namespace Dravelin.SharedGui.Common.Filters
{
    /// <summary>
    /// Draws the tree with the application's style: its scroll bars as the other scrollable controls.
    /// </summary>
    public class InvTreeDrawFilter : InvScrollableControlDrawFilter
    {
    }
}
