using Dravelin.SharedCore.Application;

namespace Dravelin.Valmezo.Client.Tools.Implements.License
{
    /// <summary>
    /// Reaches the product's activator.
    /// </summary>
    static class ActivatorTools
    {
        /// <summary>
        /// Gets the activator that the program has set at start-up.
        /// </summary>
        public static ValmezoActivator GetActivator()
        {
            // Throws InvalidCastException when the activator set at start-up is some other
            // ProductActivator; a null activator comes back as null.
            return (ValmezoActivator)InvApplication.ProductActivator;
        }
    }
}
