/*
 * Holds a NetworkEntityType fixed at construction and exposes it through a read-only Type
 * property.
 */
namespace Dravelin.Valmezo.Client.Gui.Misc.Controls
{
    internal class InvNetworkEntity
    {
        private readonly NetworkEntityType type;

        public InvNetworkEntity(NetworkEntityType type)
        {
            this.type = type;
        }

        public NetworkEntityType Type
        {
            get { return type; }
        }
    }
}
