using Dravelin.SharedCore.Services;

namespace Dravelin.SharedGui.Common.Background.Tasks
{
   /// <summary>
   /// Reads the services of a computer as background task.
   /// </summary>
   public class GettingServicesTask : InvBackgroundTask
   {
      private readonly ServiceManager serviceManager;
      private ServicesInfoList services;

      /// <summary>
      /// Creates the task for the computer of <paramref name="serviceManager"/>.
      /// </summary>
      /// <param name="serviceManager">Services of the computer and their migration settings.</param>
      public GettingServicesTask(ServiceManager serviceManager)
      {
         this.serviceManager = serviceManager;
      }

      /// <summary>
      /// Entry method for reading the services.
      /// </summary>
      public override void PerformTask()
      {
         // Reading Services happens here, off the UI thread. If it throws, the field is not
         // assigned.
         services = serviceManager.Services;
      }

      /// <summary>
      /// Runs the task and returns the services read, or null when they could not be read.
      /// </summary>
      public ServicesInfoList Execute()
      {
         InvBackgroundTaskRunner.Execute(this, null);
         // On a first run this is null when Services threw, because the field is only assigned
         // after Services returns.
         return services;
      }
   }
}
