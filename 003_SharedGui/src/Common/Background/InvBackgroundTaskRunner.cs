using System.Windows.Forms;
using Dravelin.SharedGui.Forms.Specialized;

namespace Dravelin.SharedGui.Common.Background
{
   /// <summary>
   /// Runs a background task to its end while a wait form is shown.
   /// </summary>
   public static class InvBackgroundTaskRunner
   {
      /// <summary>
      /// Runs the task and returns when it has ended.
      /// </summary>
      /// <param name="task">The task to run.</param>
      /// <param name="owner">The window that owns the wait form, or null.</param>
      /// <returns><see cref="DialogResult.OK"/> when the task ended without error, otherwise <see cref="DialogResult.Abort"/>.</returns>
      public static DialogResult Execute(InvBackgroundTask task, IWin32Window owner)
      {
         // The using block disposes the form only after ShowDialog has returned its result.
         using (InvBackgroundTaskForm form = new InvBackgroundTaskForm(task))
         {
            form.Initialize();
            // With no owner there is no window to centre on, so the wait form is centred on the
            // screen.
            if (owner == null)
            {
               form.StartPosition = FormStartPosition.CenterScreen;
            }
            return form.ShowDialog(owner);
         }
      }
   }
}
