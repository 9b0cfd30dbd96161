namespace Dravelin.Valmezo.Client.Gui.Misc.Controls
{
    /// <summary>
    /// The networks shown at the top of the network tree.
    /// </summary>
    internal enum NetworkEntityType
    {
        /// <summary>Windows network: domains and their computers.</summary>
        WindowsNetwork,
        /// <summary>Computers booted from the Vista-PE media that announce themselves.</summary>
        WindowsPE
    }
}
