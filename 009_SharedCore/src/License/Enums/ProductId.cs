/*
 * Product identifiers numbered implicitly from 0, so reordering the members changes their stored
 * values.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Dravelin.SharedCore.License.Enums
{
    public enum ProductId
    {
        Valmezo1_0,
        Valmezo1_1,
        Libra,
        vOptimizer,
        QuickChange
    }
}
