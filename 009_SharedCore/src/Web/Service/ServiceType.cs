using Dravelin.SharedCore.License;

namespace Dravelin.SharedCore.Web.Service
{
    /// <summary>
    /// Kinds of license service that ProductActivator.ActivationServiceType holds.
    /// </summary>
    public static class ServiceType
    {
        /// <summary>
        /// No remote service: the license service of this machine
        /// </summary>
        public const int None = (int)ProductActivator.ServiceLocation.Default;
    }
}
