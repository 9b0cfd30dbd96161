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
            // Cleared first so that calling again replaces the list instead of adding duplicates.
            Clear();
            // A null or empty computer name means the local computer.
            ServiceController[] services = string.IsNullOrEmpty(computerName) ?
                ServiceController.GetServices() : ServiceController.GetServices(computerName);
            foreach (ServiceController service in services)
            {
                Add(new ServiceInfo(service));
            }
        }

        /// <summary>
        /// Brings a service of the computer into the state that <paramref name="service"/> wants
        /// (<see cref="ServiceInfo.ServiceState"/>) and waits until it is there.
        /// </summary>
        /// <param name="service">The service and the state wanted.</param>
        /// <param name="timeout">How long to wait for the state.</param>
        public void ChangeServiceState(ServiceInfo service, System.TimeSpan timeout)
        {
            using (ServiceController controller = string.IsNullOrEmpty(computerName) ?
                new ServiceController(service.ServiceName) : new ServiceController(service.ServiceName, computerName))
            {
                switch (service.ServiceState)
                {
                    case SERVICE_STATE.START:
                        // A paused service needs Continue to reach Running; a running one gets no
                        // call and the wait returns at once.
                        if (controller.Status == ServiceControllerStatus.Paused)
                            controller.Continue();
                        else if (controller.Status != ServiceControllerStatus.Running)
                            controller.Start();
                        // WaitForStatus throws System.ServiceProcess.TimeoutException if the state
                        // is not reached within timeout.
                        controller.WaitForStatus(ServiceControllerStatus.Running, timeout);
                        break;
                    case SERVICE_STATE.PAUSE:
                        controller.Pause();
                        controller.WaitForStatus(ServiceControllerStatus.Paused, timeout);
                        break;
                    // Any wanted state other than START or PAUSE means stopped; a stopped service
                    // gets no Stop call.
                    default:
                        if (controller.Status != ServiceControllerStatus.Stopped)
                            controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                        break;
                }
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
                // Read through ServiceInfo so pending states map the same way, StartPending
                // reading as "Running".
                return new ServiceInfo(service).ServiceStateString();
            }
        }
    }
}
