using System.Collections;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Xen;

namespace Dravelin.SharedGui.Common.Background.Tasks
{
   /// <summary>
   /// Runs net retrieve as background task.
   /// </summary>
   public class XenNetTask : InvBackgroundTask
   {
      private ServerInfo si;
      private ArrayList nets;

      /// <summary>
      /// Create new XenNetTask using <see cref="ServerInfo"/> to specify connection
      /// information.
      /// </summary>
      /// <param name="si"> Connection parameters to server.</param>
      public XenNetTask(ServerInfo si)
      {
         this.si = si;
      }

      /// <summary>
      /// Entry method for executing the retrieve of nets.
      /// </summary>
      public override void PerformTask()
      {
         // Every run replaces the previous list rather than adding to it.
         nets = XenSpecManager.GetVSwitches(si);
      }

      /// <summary>
      /// Retrive nets and run task.
      /// </summary>
      public ArrayList Nets
      {
         get
         {
            // Each read runs the task again and then returns the field as it is once Execute
            // returns; it stays null until PerformTask has stored a result.
            InvBackgroundTaskRunner.Execute(this, null);
            return nets;
         }
      }
   }

}
