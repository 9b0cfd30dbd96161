/*
 * Gets the result of EsxApi.GetVSwitches for one server. PerformTask stores that list in nets.
 * Reading Nets first shows a modal InvBackgroundTaskForm built around this task and then returns
 * whatever nets holds, which stays null if PerformTask never ran.
 */
using System.Collections;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedGui.Common.Background;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Forms.Specialized;

namespace Dravelin.Valmezo.Client.Common.Objects.ESX
{
	class EsxNetTask : InvBackgroundTask
	{
		ServerInfo si;
		ArrayList nets;

		public EsxNetTask(ServerInfo si)
		{
			this.si = si;
		}

		public override void PerformTask()
		{
			EsxApi ea = new EsxApi();
			nets = ea.GetVSwitches(si);
		}

		public ArrayList Nets
		{
			get
			{
				InvBackgroundTaskForm frm = new InvBackgroundTaskForm(this);
				frm.Initialize();
				frm.ShowDialog();
				return nets;
			}
		}
	}
}
