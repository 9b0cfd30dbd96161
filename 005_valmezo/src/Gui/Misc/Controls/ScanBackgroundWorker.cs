/*
 * A BackgroundWorker that also holds an UltraTreeNode in ScannedNode, so a tree node can be kept
 * on the worker instance.
 */
using System.ComponentModel;
using Infragistics.Win.UltraWinTree;

namespace Dravelin.Valmezo.Client.Gui.Misc.Controls
{
    internal class ScanBackgroundWorker : BackgroundWorker
    {
        private UltraTreeNode scannedNode;

        public UltraTreeNode ScannedNode
        {
            get { return scannedNode; }
            set { scannedNode = value; }
        }
    }
}
