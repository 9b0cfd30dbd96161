/*
 * Lazily creates one shared TaskProfilesStorage bound to taskprofiles.hmb in the Settings folder
 * under the local application data path. The setter can replace it, and after null is assigned the
 * next read creates a fresh one.
 */
using System.IO;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Application;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
	public static class TaskProfilesStorageManager
	{
		private static TaskProfilesStorage taskProfilesStorage;

		public static TaskProfilesStorage TaskProfilesStorage
		{
			get
			{
                if (taskProfilesStorage == null)
                {
                    string path = Path.Combine(InvApplication.LocalApplicationDataPath , "Settings", "taskprofiles.hmb");
                    taskProfilesStorage = new TaskProfilesStorage(path);
                }
				return taskProfilesStorage;
			}
			set { taskProfilesStorage = value; }
		}
	}
}
