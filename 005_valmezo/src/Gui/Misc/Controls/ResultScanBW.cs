/*
 * Pairs a tree node with an untyped resources object, both set in the constructor and publicly
 * writable.
 */
using Infragistics.Win.UltraWinTree;

namespace Dravelin.Valmezo.Client.Gui.Misc.Controls
{
    internal class ResultScanBW
    {
        public UltraTreeNode NodeToRefresh;
        public object Resources;

        public ResultScanBW(UltraTreeNode nodeToRefresh, object resources)
        {
            NodeToRefresh = nodeToRefresh;
            Resources = resources;
        }
    }
}
