using Dravelin.SharedCore.Common;

namespace Dravelin.SharedGui.Common.Background
{
   /// <summary>
   /// A task that runs out of the UI thread while an <see cref="Forms.Specialized.InvBackgroundTaskForm"/> waits for it.
   /// </summary>
   public abstract class InvBackgroundTask
   {
      /// <summary>
      /// Performs the task; runs out of the UI thread.
      /// </summary>
      public abstract void PerformTask();

      /// <summary>
      /// Gets the text shown while the task runs.
      /// </summary>
      public virtual string Description
      {
         get
         {
            // Looked up by the base type, so a subclass that does not override this shows the same
            // general text.
            return Translator.GetString(typeof(InvBackgroundTask), "Description");
         }
      }
   }
}
