using System;
using System.ServiceProcess;

namespace Dravelin.SharedCore.Services
{
    /// <summary>
    /// A service of a computer.
    /// </summary>
    public class ServiceInfo : IComparable<ServiceInfo>
    {
        private readonly string serviceName;
        private readonly string serviceDescription;
        /// <summary>
        /// Defaults kept by the public constructor: stopped, no accepted controls, manual start.
        /// </summary>
        private SERVICE_STATE serviceState = SERVICE_STATE.STOP;
        private SERVICE_ACCEPT serviceAccept;
        private SERVICE_START_TYPE startType = SERVICE_START_TYPE.SERVICE_DEMAND_START;

        public ServiceInfo(string serviceName, string serviceDescription)
        {
            this.serviceName = serviceName;
            this.serviceDescription = serviceDescription;
        }

        /// <summary>
        /// Takes the state, accepted controls and start type of a service from its controller.
        /// </summary>
        internal ServiceInfo(ServiceController service) : this(service.ServiceName, service.DisplayName)
        {
            // Pending states fold into the state they move to; Stopped, StopPending and any other
            // status keep STOP.
            switch (service.Status)
            {
                case ServiceControllerStatus.Running:
                case ServiceControllerStatus.StartPending:
                case ServiceControllerStatus.ContinuePending:
                    serviceState = SERVICE_STATE.START;
                    break;
                case ServiceControllerStatus.Paused:
                case ServiceControllerStatus.PausePending:
                    serviceState = SERVICE_STATE.PAUSE;
                    break;
            }
            if (service.CanStop) serviceAccept |= SERVICE_ACCEPT.STOP;
            if (service.CanPauseAndContinue) serviceAccept |= SERVICE_ACCEPT.PAUSE_CONTINUE;
            if (service.CanShutdown) serviceAccept |= SERVICE_ACCEPT.SHUTDOWN;
            // The cast keeps the number, and ServiceStartMode uses the Win32 start type codes:
            // Boot 0, System 1, Automatic 2, Manual 3, Disabled 4.
            startType = (SERVICE_START_TYPE)service.StartType;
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

        /// <summary>
        /// Gets or sets the state of the service (the state wanted, before it is applied).
        /// </summary>
        public SERVICE_STATE ServiceState
        {
            get { return serviceState; }
            // Setting only records the wanted state; the service itself changes only through
            // ServicesInfoList.ChangeServiceState.
            set { serviceState = value; }
        }

        /// <summary>
        /// Gets the controls that the service accepts (stop, pause and continue...).
        /// </summary>
        public SERVICE_ACCEPT ServiceAccept
        {
            get { return serviceAccept; }
        }

        /// <summary>
        /// Gets the state as shown and stored in the services plan: "Running", "Paused" or "Stopped".
        /// </summary>
        public string ServiceStateString()
        {
            switch (serviceState)
            {
                case SERVICE_STATE.START: return "Running";
                case SERVICE_STATE.PAUSE: return "Paused";
                // STOP and any other value read "Stopped", so each result reads back through
                // SetServiceStateByString.
                default: return "Stopped";
            }
        }

        /// <summary>
        /// Sets the state from its string ("Running", "Paused" or "Stopped").
        /// </summary>
        public void SetServiceStateByString(string state)
        {
            // An unknown string, null included, leaves the state unchanged.
            switch (state)
            {
                case "Running": serviceState = SERVICE_STATE.START; break;
                case "Paused": serviceState = SERVICE_STATE.PAUSE; break;
                case "Stopped": serviceState = SERVICE_STATE.STOP; break;
            }
        }

        /// <summary>
        /// Gets the start type as shown and stored in the services plan: "Auto", "Manual", "Disabled", "Boot" or "System".
        /// </summary>
        public string ServiceStartTypeString()
        {
            switch (startType)
            {
                case SERVICE_START_TYPE.SERVICE_AUTO_START: return "Auto";
                case SERVICE_START_TYPE.SERVICE_DISABLED: return "Disabled";
                case SERVICE_START_TYPE.SERVICE_BOOT_START: return "Boot";
                case SERVICE_START_TYPE.SERVICE_SYSTEM_START: return "System";
                // SERVICE_DEMAND_START and any unlisted value show as "Manual".
                default: return "Manual";
            }
        }

        /// <summary>
        /// Services sort by their display name.
        /// </summary>
        public int CompareTo(ServiceInfo other)
        {
            // Order ignores case and follows the current culture, so it can differ between
            // locales; a null other throws NullReferenceException.
            return string.Compare(serviceDescription, other.serviceDescription, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
