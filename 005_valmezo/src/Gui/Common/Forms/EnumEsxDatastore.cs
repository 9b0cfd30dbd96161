/*
 * Runs in the background and asks the given ESX browser form to fetch its server's datastores.
 */
using Dravelin.SharedGui.Common.Background;
using Dravelin.SharedCore.Esx;

namespace Dravelin.Valmezo.Client.Gui.Common.Forms
{
	class EnumEsxDatastore : InvBackgroundTask
	{
		private HmbESXBrowserForm form;
		public EnumEsxDatastore(HmbESXBrowserForm browserForm)
		{
			this.form = browserForm;
		}
		public override void PerformTask()
		{
			form.GetServerDatastores();
		}
	}
}
