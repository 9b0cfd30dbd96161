using System.Collections.Generic;
using System.ServiceProcess;

namespace Dravelin.SharedCore.Services
{
    /// <summary>
    /// Services of a computer, read from its service control manager.
    /// </summary>
    public class ServicesInfoList : List<ServiceInfo>
    {
        private readonly string computerName;

        /// <param name="computerName">Computer name; null for the local computer.</param>
        public ServicesInfoList(string computerName)
        {
            this.computerName = computerName;
        }

        /// <summary>
        /// Reads the services of the computer into the list.
        /// </summary>
        public void GetServicesInfo()
        {
            Clear();
            ServiceController[] services = string.IsNullOrEmpty(computerName) ?
                ServiceController.GetServices() : ServiceController.GetServices(computerName);
            foreach (ServiceController service in services)
            {
                Add(new ServiceInfo(service));
            }
        }

        /// <summary>
        /// Reads the current state of a service of the computer: "Running", "Paused" or "Stopped".
        /// </summary>
        /// <param name="serviceName">Name or display name of the service.</param>
        public string GetServiceCurrentStatus(string serviceName)
        {
            using (ServiceController service = string.IsNullOrEmpty(computerName) ?
                new ServiceController(serviceName) : new ServiceController(serviceName, computerName))
            {
                return new ServiceInfo(service).ServiceStateString();
            }
        }
    }
}
