namespace Dravelin.SharedCore.Services
{
    /// <summary>
    /// A service of a computer.
    /// </summary>
    public class ServiceInfo
    {
        private readonly string serviceName;
        private readonly string serviceDescription;

        public ServiceInfo(string serviceName, string serviceDescription)
        {
            this.serviceName = serviceName;
            this.serviceDescription = serviceDescription;
        }

        public string ServiceName
        {
            get { return serviceName; }
        }

        /// <summary>
        /// Gets the display name of the service.
        /// </summary>
        public string ServiceDescription
        {
            get { return serviceDescription; }
        }
    }
}
