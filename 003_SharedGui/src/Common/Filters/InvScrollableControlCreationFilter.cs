/*
 * Scroll-control filter that adds no members and keeps the inherited do-nothing hooks.
 */
using Infragistics.Shared;
using Infragistics.Win;

namespace Dravelin.SharedGui.Common.Filters
{
    public class InvScrollableControlCreationFilter : InvCreationFilter
    {
    }
}
