/*
 * Background task that, when run, asks the given XEN browser form to fetch its server's
 * datastores.
 */
using Dravelin.SharedGui.Common.Background;

namespace Dravelin.Valmezo.Client.Gui.Common.Forms
{
	/// <summary>
	/// Summary description for EnumXenDatastore.
	/// </summary>
	class EnumXenDatastore : InvBackgroundTask
	{
		private HmbXENBrowserForm form;

		public EnumXenDatastore(HmbXENBrowserForm browserForm)
		{
			form = browserForm;
		}

		public override void PerformTask()
		{
			form.GetServerDatastores();
		}
	}
}
