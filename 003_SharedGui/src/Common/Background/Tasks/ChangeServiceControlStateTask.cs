using System;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Services;

namespace Dravelin.SharedGui.Common.Background.Tasks
{
   /// <summary>
   /// Starts, pauses or stops a service of a computer as background task.
   /// </summary>
   public class ChangeServiceControlStateTask : InvBackgroundTask
   {
      private static readonly TimeSpan timeout = TimeSpan.FromSeconds(30);
      private readonly ServicesInfoList services;
      private readonly ServiceInfo service;
      /// <summary>
      /// Stays false when ChangeServiceState throws, so Execute reports failure. It is never reset,
      /// so a later run that fails still returns true after an earlier success.
      /// </summary>
      private bool succeeded;

      /// <summary>
      /// Creates the task.
      /// </summary>
      /// <param name="services">Services of the computer that runs the service.</param>
      /// <param name="service">The service, holding the state wanted.</param>
      public ChangeServiceControlStateTask(ServicesInfoList services, ServiceInfo service)
      {
         this.services = services;
         this.service = service;
      }

      /// <summary>
      /// Entry method for changing the state of the service.
      /// </summary>
      public override void PerformTask()
      {
         try
         {
            services.ChangeServiceState(service, timeout);
            succeeded = true;
         }
         catch (Exception ex)
         {
            // The error is logged, not rethrown; the caller learns of it only through succeeded.
            Log.Error("Failed to change the state of service " + service.ServiceName, ex);
         }
      }

      /// <summary>
      /// Runs the task and tells whether the service reached the state wanted.
      /// </summary>
      public bool Execute()
      {
         // The dialog result is ignored; success is read from the flag that PerformTask sets.
         InvBackgroundTaskRunner.Execute(this, null);
         return succeeded;
      }
   }
}
