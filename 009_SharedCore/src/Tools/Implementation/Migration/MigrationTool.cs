/*
 * Prepares a Windows installation for migration and then migrates it, by building command lines
 * for a local helper tool; a per-machine cache of prepared files avoids repeating preparation. A
 * typical run goes as follows. CreateTaskTempFolder sets Task.TempFolder. PrepareHal and
 * PrepareAdapter call Prepare, which copies a cached folder into the per-disk temp folder if the
 * cache validates, and otherwise runs the tool with up to three setup folders and then stores the
 * result in the cache. MigrateHal and MigrateAdapter run the tool against the mounted disk,
 * pointing it at that temp folder. DeleteTaskTempFolder removes the temp folder. Task.TempFolder
 * must be set before any prepare or migrate call, because every temp path is built under it.
 */
using System;
using System.IO;
using System.Text;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.Implementation.Mount.Protocol;

namespace Dravelin.SharedCore.Tools.Implementation.Migration
{
	public class MigrationTool : InvTool
	{
		/// <summary>
		/// The numeric values are passed as an int to ValidateInstallFolder as the kind of folder
		/// to validate; the adapter members are found by name from the adapter type, so those names
		/// must match, or Enum.Parse throws.
		/// </summary>
		private enum ValidateMigrationType
		{ 
			Kernel = 0, 
			Ide = 1, 
			Adaptec = 2, 
			Bus = 3 
		}

		/// <summary>
		/// Passed as the setup folder for adapter migrations that need no preparation, except on
		/// WinNT.
		/// </summary>
		private static readonly string DiskFilesFolder = Path.Combine(InvApplication.ExecutableDirectory, @"migration support\VMware");
		/// <summary>
		/// Root of the prepared-file cache, shared by all tasks in the process; GetCacheFolder
		/// names its subfolders.
		/// </summary>
		private static readonly string CacheFolder = Path.Combine(InvApplication.LocalApplicationDataPath, "Cache");

		/// <summary>
		/// Cache folders locks
		/// </summary>
		private static readonly System.Collections.Hashtable CacheFoldersLocks = new System.Collections.Hashtable();

		/// <summary>
		/// Parent of the per-task "vc-" folders created by CreateTaskTempFolder.
		/// </summary>
		private static readonly string HmbTempFolder = Path.GetTempPath();

		/// <summary>
		/// Passed to the tool as "mid" on every command line and also used in the base tool
		/// settings.
		/// </summary>
		private string migrationId;
		/// <summary>
		/// Gets the migration id.
		/// </summary>
		/// <value>The migration id.</value>
		protected string MigrationId
		{
			get { return migrationId; }
		}

		private MigrationTask task;
		/// <summary>
		/// Gets the task.
		/// </summary>
		/// <value>The task.</value>
		protected MigrationTask Task
		{
			get { return task; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MigrationTool"/> class.
		/// </summary>
		/// <param name="migrationId">The migration id.</param>
		/// <param name="task">The task.</param>
		public MigrationTool(string migrationId, MigrationTask task) : 
			base(new InvToolSettings(InvUtility.MigrationTool, migrationId, task.SourceServer), InvApplication.ProductActivator)
		{
			this.migrationId = migrationId;
			this.task = task;
		}
		
		/// <summary>
		/// Gets the type of the tool status enum.
		/// </summary>
		/// <returns></returns>
		public override Type GetToolStatesType()
		{
			return typeof(MigrationToolState);
		}

		/// <summary>
		/// Gets the status of the tool.
		/// </summary>
		/// <returns></returns>
		public override InvToolContainers.ResponseToolStatus GetToolStatus()
		{
			InvToolContainers.ResponseToolStatus status = base.GetToolStatus();

			// A null status or empty operation text is returned unchanged; otherwise the text is
			// treated as a folder name and placed into the translated message.
			if (status != null && !string.IsNullOrEmpty(status.CurrentOperationString))
				status.CurrentOperationString =
					Translator.GetString("MI_SearchingIn").Replace("{folder}", status.CurrentOperationString);
			
			return status;
		}
		
		/// <summary>
		/// The first positional value is "prepare" followed by "kernel" or the lowercase adapter
		/// name. The Windows folder is read from the source server as a remote path. "setup" is
		/// omitted when setupFolder is null or empty, which Prepare does for its first attempt. The
		/// tool writes its output to destfolder, the same temp folder that later feeds the cache
		/// and the migration step.
		/// </summary>
		private string GetCommandLineForPreparing(LogicalDisk logicalDisk, bool hal, string setupFolder)
		{
			CommandLineBuilder builder = new CommandLineBuilder();

            builder.AppendParamValue("prepare" + (hal ? "kernel" : Task.X2VMigrationOptions.AdapterType.ToString().ToLower()));

			builder.AppendParam("winfolder", PathHelper.ResolveRemotePath(Task.SourceServer, PathHelper.CombineDiskNameAndPath(logicalDisk.Name, logicalDisk.OsInfo.WindowsFolder)));
			if (!String.IsNullOrEmpty(setupFolder))
				builder.AppendParam("setup", setupFolder);
			
			builder.AppendParam("destfolder", GetTempFolder(logicalDisk, hal));
			if (hal)
				builder.AppendParam("hal", logicalDisk.OsInfo.HalType);

			builder.AppendParam("mid", MigrationId);
			if (Task.UninstallHotFixes)
				builder.AppendParamKey("uninstHfx");
			
			return builder.ToString();
		}

		/// <summary>
		/// Builds one of two shapes. For HAL, or for an adapter that needs preparing, it uses "do"
		/// plus the kind, with setup set to the temp folder that Prepare filled, so Prepare must
		/// run first for the same disk and kind. Otherwise it uses "disk" with an explicit adapter.
		/// </summary>
		private string GetCommandLineForMigration(LogicalDisk logicalDisk, bool hal)
		{
			CommandLineBuilder builder = new CommandLineBuilder();

			if (hal || MigrationOptions.GetNeedsPreparingFlag(Task.X2VMigrationOptions.AdapterType))
			{
				builder.AppendParamValue("do" + (hal ? "kernel" : Task.X2VMigrationOptions.AdapterType.ToString().ToLower()));

				// Unlike preparation, migration works on the disk as mounted locally, under
				// MountedPath.
				builder.AppendParam("winfolder", Path.Combine(logicalDisk.MountedPath, logicalDisk.OsInfo.WindowsFolder));
				string setupFolder = GetTempFolder(logicalDisk, hal);

				builder.AppendParam("setup", setupFolder);
			}
			else
			{
				builder.AppendParamValue("disk");
				builder.AppendParam("winfolder", Path.Combine(logicalDisk.MountedPath, logicalDisk.OsInfo.WindowsFolder));

				if (UserSettings.Current.SetupFolders != null)
					//Find setup folder in the user settings, where user can redefine default setup folder 
					UserSettings.Current.SetupFolders.Get(logicalDisk.OsInfo.Version, 
						logicalDisk.OsInfo.OsArchitecture, logicalDisk.OsInfo.ServicePack);
				// WinNT disks take their setup files from the adapter temp folder, which
				// PrepareAdapter always fills for WinNT.
				if (logicalDisk.OsInfo != null && logicalDisk.OsInfo.Version == OsVersion.WinNT)
				{
					builder.AppendParam("setup", GetTempFolder(logicalDisk, false));
				}
				else
				{
					builder.AppendParam("setup", DiskFilesFolder);
				}
				builder.AppendParam("adapter", Task.X2VMigrationOptions.AdapterType);
			}
			if (Task.UninstallHotFixes)
				builder.AppendParamKey("uninstHfx");

			if (hal)
			{
				builder.AppendParam("hal", logicalDisk.OsInfo.HalType);
			}
			else
			{

				// The "mdupd" key may be appended once per disk in the task; for example, a disk
				// named "D:" adds "D:" followed by a space and its MountedDeviceInfo text.
				foreach (LogicalDisk disk in Task.DisksForMigration)
				{
                    if (disk.MountedDeviceInfo != null)
					{
                        builder.AppendParam("mdupd", string.Format("{0} {1}", disk.Name, disk.MountedDeviceInfo));
					}
				}
			}

			builder.AppendParam("volletter", logicalDisk.Name);
			builder.AppendParam("mid", MigrationId);

			// These options go only on the first migration command line built for the task,
			// whether it comes from MigrateHal or MigrateAdapter. Building the string sets the
			// flag, so a command line that is built but never launched still uses up these
			// options.
			if (!Task.OneTimeMigrationJobDone)
			{
				// Install Xen tools option
				if(Task.InstallVmwareTools && Task.X2VMigrationOptions.VmType == VmType.XEN)
					builder.AppendParamKey("installXenTools");

				// Contains auto-logon settings
				if(Task.AutoLogon)
				{
					builder.AppendParamKey("autoLogon");
					builder.AppendParam("d", Task.AutoLogonDomain);
					builder.AppendParam("u", Task.AutoLogonUser);
					builder.AppendParam("p", Task.AutoLogonPassword);
				}
					
				// Pass config file, which declared options
				if(File.Exists(Task.MigrationConfigFilePath))
				{
					builder.AppendParam("config", Task.MigrationConfigFilePath);
				}

				Task.OneTimeMigrationJobDone = true;
			}
			
			return builder.ToString();
		}

		/// <summary>
		/// Example: with TempFolder "T\vc-abc" and disk "C:", a HAL call gives "T\vc-abc\C\hal" and
		/// an adapter call gives "T\vc-abc\C\adapter"; the colon is trimmed so that the disk name
		/// can be a folder name.
		/// </summary>
		private string GetTempFolder(LogicalDisk logicalDisk, bool hal)
		{
			return Path.Combine(Path.Combine(Task.TempFolder, logicalDisk.Name.TrimEnd(':')),
				(hal ? "hal" : "adapter"));
		}

		/// <summary>
		/// Disks that share OS version, architecture, service pack, kind and HAL or adapter type
		/// get the same folder, so they share cached results. The whole name is lowercased, which
		/// keeps the lock key from GetCacheFolderLock consistent.
		/// </summary>
		private string GetCacheFolder(LogicalDisk logicalDisk, bool hal)
		{
			const string CacheFolderNameFormat = @"{0}-{1}-{2}-{3}-{4}";
			return Path.Combine(CacheFolder, string.Format(CacheFolderNameFormat,
						logicalDisk.OsInfo.Version, logicalDisk.OsInfo.OsArchitecture,
						"sp" + logicalDisk.OsInfo.ServicePack, hal ? "hal" : "adapter",
						hal ? logicalDisk.OsInfo.HalType.ToString() : Task.X2VMigrationOptions.AdapterType.ToString()).ToLower());
		}

		/// <summary>
		/// Copies all files of the folder. If exception occurs, it will save log and will 
		/// return false.
		/// </summary>
		/// <param name="sourceFolder"></param>
		/// <param name="targetFolder"></param>
		/// <returns></returns>
		private bool CopyFolder(string sourceFolder, string targetFolder)
		{
			try
			{
				// Copies only top-level files, overwriting any existing ones. Each copy is set to
				// Normal attributes so that it can later be overwritten or deleted. Exceptions
				// that are not an IOException, such as UnauthorizedAccessException, propagate to
				// the caller.
				foreach (string file in Directory.GetFiles(sourceFolder))
				{
					File.Copy(file, Path.Combine(targetFolder, Path.GetFileName(file)), true);
					File.SetAttributes(Path.Combine(targetFolder, Path.GetFileName(file)),
						FileAttributes.Normal);

				}
			}
			catch (System.IO.IOException ex)
			{
				Log.Error(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// The key is the last path segment, including its leading backslash, in lowercase. Each
		/// key gets one lock object, created when first asked for under the table's own lock, so
		/// every MigrationTool instance in the process serialises on the same object for a given
		/// cache folder.
		/// </summary>
		private object GetCacheFolderLock(string cacheFolder)
		{
			string match = cacheFolder.Substring(cacheFolder.LastIndexOf('\\')).ToLower();
			lock(CacheFoldersLocks)
			{
				if(!CacheFoldersLocks.Contains(match))
				{
					CacheFoldersLocks[match] = new object();
				}
				return CacheFoldersLocks[match];
			}
		}

		/// <summary>
		/// Returns true only if the cache folder exists, the protocol accepts it for the source
		/// Windows folder, and every file copies. Both paths are sent as UTF-16 bytes ending in a
		/// NUL character. Adapter checks pass HalType.Any instead of the disk's HAL type.
		/// </summary>
		private bool CopyCacheToTemp(LogicalDisk logicalDisk, bool hal)
		{
			ValidateMigrationType migrationType =
				hal ? ValidateMigrationType.Kernel :
				(ValidateMigrationType)Enum.Parse(typeof(ValidateMigrationType), Task.X2VMigrationOptions.AdapterType.ToString());
			string destFolder = GetTempFolder(logicalDisk, hal);
			string cacheFolder = GetCacheFolder(logicalDisk, hal);
			lock(GetCacheFolderLock(cacheFolder))
			{
				if (Directory.Exists(cacheFolder))
				{
					string winFolder = PathHelper.ResolveRemotePath(Task.SourceServer, PathHelper.CombineDiskNameAndPath(logicalDisk.Name, logicalDisk.OsInfo.WindowsFolder));
					if (InvMountProtocol.ValidateInstallFolder(
						Encoding.Unicode.GetBytes((winFolder + "\0").ToCharArray()),
						Encoding.Unicode.GetBytes((cacheFolder + "\0").ToCharArray()),
						(int)migrationType,
						migrationType == ValidateMigrationType.Kernel ? logicalDisk.OsInfo.HalType : HalType.Any))
					{
						return CopyFolder(cacheFolder, destFolder);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Replaces the whole cache folder. If the delete fails, the error is logged and the new
		/// files are copied over the old ones with overwrite. The method returns false only if
		/// creating the folder or copying fails.
		/// </summary>
		private bool CopyTempToCache(string tempFolder, string cacheFolder)
		{
			lock(GetCacheFolderLock(cacheFolder))
			{
				if (Directory.Exists(cacheFolder))
				{
					try
					{
						Directory.Delete(cacheFolder, true);
					}
					catch (System.IO.IOException ex)
					{
						Log.Error(ex);
					}
				}
				if (!Directory.Exists(cacheFolder))
				{
					try
					{
						Directory.CreateDirectory(cacheFolder);
					}
					catch (System.IO.IOException ex)
					{
						Log.Error(ex);
						return false;
					}
				}
				return CopyFolder(tempFolder, cacheFolder);
			}
		}

		/// <summary>
		/// Adds the disk's setup folder only when no entry exists yet for its version, architecture
		/// and service pack, so an existing entry is never replaced. The settings are saved at
		/// once, inside the lock.
		/// </summary>
		private void SaveSetupFolderToSettings(LogicalDisk logicalDisk)
		{
			lock(UserSettings.Current.SetupFoldersLock)
			{
				if (UserSettings.Current.SetupFolders == null)
					UserSettings.Current.SetupFolders = new SetupFoldersList();
				if (UserSettings.Current.SetupFolders.Get(logicalDisk.OsInfo.Version,
					logicalDisk.OsInfo.OsArchitecture, logicalDisk.OsInfo.ServicePack) == null)
				{
					SetupFolder folder = new SetupFolder();
					folder.OperatingSystem = logicalDisk.OsInfo.Version;
					folder.ServicePack = logicalDisk.OsInfo.ServicePack;
					folder.Name = logicalDisk.OsInfo.SetupFolder;
					UserSettings.Current.SetupFolders.Add(folder);
					UserSettings.Current.Save();
				}
			}
		}

		/// <summary>
		/// Prepares the specified logical disk.
		/// </summary>
		/// <param name="logicalDisk">The logical disk.</param>
		/// <param name="hal">if set to <c>true</c>, prepare for kernel and hal.</param>
		private void Prepare(LogicalDisk logicalDisk, bool hal)
		{
			Log.Info("Entering Prepare");

			string destFolder = GetTempFolder(logicalDisk, hal);
			Directory.CreateDirectory(destFolder);
			string cacheFolder = GetCacheFolder(logicalDisk, hal);
			
			// A validated cache hit skips the tool entirely and leaves the cache as it is.
			if (CopyCacheToTemp(logicalDisk, hal))
			{
				Log.Info("Prepare: Copy from cache not needed");
				return;
			}

			string currentSetupFolder = logicalDisk.OsInfo.SetupFolder;
			string savedSetupFolder = UserSettings.Current.SetupFolders != null ? UserSettings.Current.SetupFolders.Get(logicalDisk.OsInfo.Version, logicalDisk.OsInfo.OsArchitecture, logicalDisk.OsInfo.ServicePack) : null;
			
			// Step 1: Prepare on a default setup folder (if exists)
			// Step 2: Prepare on a setup folder which is fixed by app (if exists)
			// Step 3: Prepare on a setup folder which was saved in app settings
			// Preparing stops on the first step that succeeds, otherwise an error is reported.

			bool firstLaunchWithCurrent = !string.IsNullOrEmpty(currentSetupFolder);
			// The saved folder is tried only when it differs from the current one, ignoring case,
			// so the same folder never runs twice.
			bool onlyOneLaunchWithSaved = !string.IsNullOrEmpty(savedSetupFolder)
				&& (!firstLaunchWithCurrent || savedSetupFolder.ToLower() != currentSetupFolder.ToLower());

			// A launch that returns normally reaches the break after the switch and ends the loop.
			// The catch block continues only when a later step has a folder to try, so step 3 is
			// reached only with a saved folder. Example: with current folder "X" and none saved,
			// step 1 fails with BadInstallFolder and the loop continues; step 2 runs with "X"; if
			// that also fails, BadSetupFolder is thrown.
			for (int i = 1; i <= 3; i++)
			{
				try
				{
					switch (i)
					{
						case 1:
							LaunchLocalTool(GetCommandLineForPreparing(logicalDisk, hal, null));
							break;
						case 2:
							if (firstLaunchWithCurrent)
							{
								LaunchLocalTool(GetCommandLineForPreparing(logicalDisk, hal, currentSetupFolder));
								// Runs only after the launch returned without an exception, so
								// only a folder that worked is stored.
								SaveSetupFolderToSettings(logicalDisk);
							}
							else
								continue;
							break;
						case 3:
							if (onlyOneLaunchWithSaved)
							{
								LaunchLocalTool(GetCommandLineForPreparing(logicalDisk, hal, savedSetupFolder));
							}
							break;
					}
				}
				catch (InvToolException ex)
				{
					if (ex.Code == (int)InvToolExitCode.BadInstallFolder)
					{
						Log.Error(ex);							// Try launch only if setup folder is wrong
					}
					// Any exit code other than BadInstallFolder ends preparation at once. The
					// message key is SetupFolderNotSpecified when the failure happens at step 1,
					// and BadSetupFolder at later steps.
					if (ex.Code != (int)InvToolExitCode.BadInstallFolder ||
						(i == 1 && !firstLaunchWithCurrent && !onlyOneLaunchWithSaved) ||
						(i == 2 && !onlyOneLaunchWithSaved) ||
						(i == 3))
					{
						throw new InvToolException(InvToolExitCode.BadInstallFolder, 
							Translator.GetString("ME_BadInstallFolder_" + (i == 1 ? "SetupFolderNotSpecified" : "BadSetupFolder")));
					}
					continue;
				}
				break;
			}

			Log.Info("Preparing succeeded");
			// Refreshes the cache from the new temp output; a failure here is logged inside
			// CopyTempToCache and is not reported to the caller.
			CopyTempToCache(destFolder, cacheFolder);
		}
		
		/// <summary>
		/// Prepares the hal.
		/// </summary>
		/// <param name="logicalDisk">The logical disk.</param>
		public void PrepareHal(LogicalDisk logicalDisk)
		{
			// Does nothing when the disk's HAL type needs no preparing.
			if(MigrationOptions.GetNeedsPreparingFlag(logicalDisk.OsInfo.HalType))
				Prepare(logicalDisk, true);
		}

		/// <summary>
		/// Prepares the adapter.
		/// </summary>
		/// <param name="logicalDisk">The logical disk.</param>
		public void PrepareAdapter(LogicalDisk logicalDisk)
		{
			Log.InfoFormat("Prepare Adapter: Adapter Type {0}, OsVersion: {1}", Task.X2VMigrationOptions.AdapterType.ToString(), 
				task.SourceServer.CurrentOs != null ? task.SourceServer.CurrentOs.Version.ToString() : "");
			// WinNT is always prepared, whatever the adapter, because the WinNT migration command
			// line reads its setup files from the adapter temp folder.
			if (MigrationOptions.GetNeedsPreparingFlag(Task.X2VMigrationOptions.AdapterType) || 
				(logicalDisk.OsInfo != null && logicalDisk.OsInfo.Version == OsVersion.WinNT))
				Prepare(logicalDisk, false);
		}

		/// <summary>
		/// Migrates the hal.
		/// </summary>
		/// <param name="logicalDisk">The logical disk.</param>
		public void MigrateHal(LogicalDisk logicalDisk)
		{
			// Points the tool at the HAL temp folder, so PrepareHal should come first for the same
			// disk.
			LaunchLocalTool(GetCommandLineForMigration(logicalDisk, true));
		}

		/// <summary>
		/// Migrates the adapter.
		/// </summary>
		/// <param name="logicalDisk">The logical disk.</param>
		public void MigrateAdapter(LogicalDisk logicalDisk)
		{
			LaunchLocalTool(GetCommandLineForMigration(logicalDisk, false));
		}

		/// <summary>
		/// Creates the hmb task temp folder.
		/// </summary>
		/// <param name="task">The task.</param>
		/// <param name="migrationId">The migration id.</param>
		public static void CreateTaskTempFolder(MigrationTask task, string migrationId)
		{
			// Does nothing when a temp folder is already set, so repeated calls keep the same
			// folder.
			if (string.IsNullOrEmpty(task.TempFolder))
			{
				// Only the part of the migration id before "--" is used as the temp folder name.
				int idx = migrationId.IndexOf("--");
				// Example: migration id "abc--2" gives folder "vc-abc" under the system temp path,
				// so ids that share the part before "--" share one folder.
				task.TempFolder = Path.Combine(HmbTempFolder, string.Format("vc-{0}",
					idx != -1 ? migrationId.Substring(0, idx) : migrationId));

				Directory.CreateDirectory(task.TempFolder);
			}
		}

		/// <summary>
		/// Deletes the hmb task temp folder.
		/// </summary>
		/// <param name="task">The task.</param>
		public static void DeleteTaskTempFolder(MigrationTask task)
		{
			// Any error is logged and swallowed. TempFolder is cleared in finally, so the next
			// CreateTaskTempFolder call builds the path again even if the delete failed.
			try
			{
				if (!string.IsNullOrEmpty(task.TempFolder) && Directory.Exists(task.TempFolder))
				{
					Directory.Delete(task.TempFolder, true);
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
			finally
			{
				task.TempFolder = string.Empty;	
			}
		}
		
	}
}
