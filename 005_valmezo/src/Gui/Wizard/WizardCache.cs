/*
 * Static storage shared by the wizard steps: the Back, Next and Cancel buttons and the task being
 * built. Steps read and write these fields directly. Clear resets all four fields to null.
 */
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;

namespace Dravelin.Valmezo.Client.Gui.Wizard
{
	/// <summary>
	/// Wizard cache
	/// </summary>
	class WizardCache
	{
		public static class Buttons
		{
			static InvButton back;
			static InvButton next;
			static InvButton cancel;

			public static InvButton Back { get { return back; } set { back = value; } }
			public static InvButton Next { get { return next; } set { next = value; } }
			public static InvButton Cancel { get { return cancel; } set { cancel = value; } }
		}

		static MigrationTask task;
		public static MigrationTask Task { get { return task; } set { task = value; } }
		/// <summary>
		/// Falls back to Manual when no task is cached, so the mode can be read before any task
		/// exists.
		/// </summary>
		public static MigrationMode Mode { get { return Task == null ? MigrationMode.Manual : Task.Mode; } }

		public static void Clear()
		{
			Buttons.Back = null;
			Buttons.Next = null;
			Buttons.Cancel = null;
			task = null;
		}
	}
}
