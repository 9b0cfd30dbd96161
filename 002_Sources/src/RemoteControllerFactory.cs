namespace RemoteControllUtils
{
    /// <summary>
    /// Makes the remote controllers of one kind; <see cref="RemoteControllerManager"/> keeps the factories by their type name.
    /// </summary>
    public abstract class RemoteControllerFactory
    {
        /// <summary>
        /// Name of the kind of controller that this factory makes.
        /// </summary>
        public abstract string getTypeName();
    }
}
