namespace Dravelin.Valmezo.Client.Gui.Utils
{
    /// <summary>
    /// Kind of a target path: a local path (a share is made for it) or a UNC path of a network share.
    /// </summary>
    enum FileType
    {
        /// <summary>
        /// Not a \\server\share path. A share is created for it when allowed.
        /// </summary>
        Local,
        /// <summary>
        /// The path begins with \\server\share.
        /// </summary>
        Network
    }
}
