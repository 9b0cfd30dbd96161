/*
 * Runs one migration task by overriding the lifecycle hooks of BaseMigrationTaskManager: pre-start
 * checks, license check-out and check-in, migration id creation, an optional cold-migration boot
 * of the source into a PE environment, and cleanup of target files and disks afterwards.
 * DoCheckOut creates the license managers, and DoCheckIn and DoUndoCheckOut later use them. All
 * three apply the same NeedLicenseCheck test, so check-in and undo only touch managers that
 * DoCheckOut created. For cold migration, StartConfigureSourceMachine tags the source with a fresh
 * GUID, reboots it and waits on Timer until PEHostDelegate sees a host reporting that id. The
 * delegate then swaps Task.SourceServer for a PE copy, and FinishConfigureSourceMachine later
 * restores the saved original. CleanupConversion chooses a path from the target type, appliance
 * use, recurrent step and final status, while the GUI enters through CanStartTaskManual and
 * StartManual.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;

using Dravelin.SharedCore;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Protocols;
using Dravelin.SharedCore.License.Containers;
using Dravelin.Transport.Sftp;
using Dravelin.SharedCore.Tools;
using Dravelin.SharedCore.Tools.Implementation.BootConfigurator;
using Dravelin.SharedCore.Tools.Implementation.Migration;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;
using Dravelin.SharedCore.Tools.Implementation.RemoteLaunch;
using Dravelin.SharedCore.Tools.Implementation.Shutdown;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Xen;
using Dravelin.Valmezo.Client.Helpers;
using Dravelin.Valmezo.Client.Common.Objects.PE;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.License;
using LicenseEnums = Dravelin.Valmezo.Client.Tools.Implements.License.LicenseEnums;
using Timer = Dravelin.SharedCore.Utils.Timer;
using Xen=Dravelin.SharedCore.Xen;


namespace Dravelin.Valmezo.Client.Tools.MigrationProcess
{
	/// <summary>
	/// Provides task control specific to Server Migration for Valmezo
	/// </summary>
	public class MigrationTaskManager : BaseMigrationTaskManager
	{
		#region Fields

		/// <summary>
		/// Per-machine license manager, created in DoCheckOut from migrationId and the source's
		/// UniqueId; DoCheckIn and DoUndoCheckOut use it when NeedLicenseCheck is true.
		/// </summary>
		private LicenseManager licenseManager = null;
		/// <summary>
		/// Per-socket license manager for the ESX host. It stays null unless per-socket licensing
		/// is enabled and the target is ESX, which is why check-in and undo test it for null.
		/// </summary>
		private LicenseManager licenseManagerPerSocket = null;
		/// <summary>
		/// Counter shared by all instances and passed to CreateSessionId so successive ids differ;
		/// it is read and incremented only under MigrationCountLock.
		/// </summary>
		private static int MigrationCount = 0;
		private static readonly object MigrationCountLock = new object();
		/// <summary>
		/// Set by PEHostDelegate when the rebooted source reports the expected id.
		/// StartConfigureSourceMachine and FinishConfigureSourceMachine read it to decide success
		/// or failure and whether to reboot back.
		/// </summary>
		private bool isPEMachineRebooting;
		/// <summary>
		/// The source computer as it was before PEHostDelegate replaced Task.SourceServer with its
		/// PE copy; FinishConfigureSourceMachine puts it back.
		/// </summary>
		private InvComputer realInvComputer;

		public delegate void EndMigrationDelegate(MigrationTaskManager taskManager);

		/// <summary>
		/// Raised by EndMigration with this manager as argument; SetOnlyOneEndMigrationEvent keeps
		/// a given handler from being attached more than once.
		/// </summary>
		public event EndMigrationDelegate EndMigrationEvent;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="MigrationTaskManager"/> class.
		/// </summary>
		/// <param name="task">The task.</param>
		public MigrationTaskManager(MigrationTask task) :
			this(task, null, null)
		{
		}

		/// <summary>
		/// Used during the cold-migration reboot: StartConfigureSourceMachine calls Wait with the
		/// configured timeout, and PEHostDelegate calls Set when the expected host appears.
		/// </summary>
		public readonly Timer Timer = new Timer();

		/// <summary>
		/// Initializes a new instance of the <see cref="MigrationTaskManager"/> class.
		/// </summary>
		/// <param name="task">The task.</param>
		/// <param name="migrationProgress">The migration progress.</param>
		/// <param name="migrationLog">The migration log.</param>
		public MigrationTaskManager(MigrationTask task, MigrationProgress migrationProgress, MigrationLog migrationLog) :
			base(task, migrationProgress, migrationLog)
		{
		}

		/// <summary>
		/// This method executes before migration is strarted.
		/// </summary>
		protected override void BeginMigration()
		{
			// A source that is already a PE computer can only be migrated when the activator
			// allows cold migration.
			var pePc = Task.SourceServer as InvComputerPE;
			if (pePc != null && !ActivatorTools.GetActivator().ColdMigrationEnabled)
			{
				throw new InvException(InvSharedCoreCommonStrings.ColdMigrationLicenseError);
			}

			// The started mail goes out for non-intermediate steps, and for intermediate ones only
			// when the user opted in. It is skipped only when the task tries a hot final and a
			// recurrent hot final has already failed.
			if (!Task.RecurrentIntermediateStep || UserSettings.Current.SendIntermediateMessages)
			{
				if (!Task.TryUseHotFinal || !Task.RecurrentHotFinalFailed )
				{
					EmailNotifier.NotifyOnConversionStarted(Task, this);
				}
			}

			// On the first step of a recurrent task to an ESX host through the virtual appliance,
			// no VM with the target name may exist yet.
			if ((Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer) && (Task.EsxServer != null) && Task.EsxServer.UseVa && Task.RecurrentInitialStep)
			{
				var esx = new EsxApi();

				// test vm exist
				if (esx.IsVmExists(Task.TargetVMName, Task.EsxServer))
				{
					throw new InvException(InvSharedCoreCommonStrings.SchedulerErrorVMExists);
				}
			}
		}

		/// <summary>
		/// This method executes after migration is finished.
		/// </summary>
		protected override void EndMigration()
		{
			// Does nothing when no handler is attached; attached handlers run synchronously on the
			// calling thread.
			if (EndMigrationEvent != null)
			{
				EndMigrationEvent(this);
			}
		}

		/// <summary>
		/// This method executes before task preoparing.
		/// </summary>
		protected override void DoCheckOut()
		{
			// Check-out is skipped for SingleCold and BootConfigure steps before the final
			// recurrent step, and for ConvertToVMware tasks that already succeeded.
			if (NeedLicenseCheck())
			{
				// check out per machine conversion license
				ValmezoActivator ap = (ValmezoActivator)InvApplication.ProductActivator;
				// Called before PerSocketEnabled is read below.
				ap.GetLicenseInfo();
				// Keyed by migrationId, which is set in CreateMigrationId, and by the source's
				// UniqueId.
				licenseManager = new LicenseManager(migrationId, Task.SourceServer.UniqueId);
				licenseManager.DoCheckOut();

				// check out per socket license, if neccessary
				if (ap.PerSocketEnabled &&
					Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
				{
					if (Task.EsxServer == null)
					{
						throw new NotImplementedException("EsxServer must not be null.");
					}

					// The per-socket license is keyed to the ESX host's UniqueId with an empty
					// migration id, and it carries the host's CPU count narrowed to a byte.
					licenseManagerPerSocket = new LicenseManager("", Task.EsxServer.UniqueId, LicenseEnums.LicenseOperation.CheckSocket);
					licenseManagerPerSocket.CpuCount = (byte)Task.EsxServer.CpuCount;
					licenseManagerPerSocket.DoCheckOut();
				}
			}
		}

		/// <summary>
		/// This method executes after task preparing if it was successful.
		/// </summary>
		protected override void DoCheckIn()
		{
			if (NeedLicenseCheck())
			{
				licenseManager.DoCheckIn();

				// Checkin per socket license
				if (licenseManagerPerSocket != null)
				{
					licenseManagerPerSocket.DoCheckIn();
				}
			}
		}

		/// <summary>
		/// This method executes after task preparing if it was failed.
		/// </summary>
		protected override void DoUndoCheckOut()
		{
			if (NeedLicenseCheck())
			{
				// Each undo has its own try block, so a failure on the per-machine license is
				// logged and the per-socket undo still runs.
				try
				{
					licenseManager.DoUndoCheckOut();
				}
				catch (Exception exception)
				{
					Log.Error(exception);
				}

				// Undo checkout per socket license
				if (licenseManagerPerSocket != null)
				{
					try
					{
						licenseManagerPerSocket.DoUndoCheckOut();
					}
					catch (Exception exception)
					{
						Log.Error(exception);
					}
				}
			}
		}

		/// <summary>
		/// Creates the migration id.
		/// </summary>
		protected override void CreateMigrationId()
		{
			string s;
			// The lock keeps two managers from building ids from the same counter value.
			lock (MigrationCountLock)
			{
				// One byte beyond the maximum id length leaves room for a terminating NUL.
				byte[] buffer = new byte[InvProtocol.SessionIdMaxLength + 1];
				// A zero return from CreateSessionId means failure. The counter is then left
				// unchanged, so the next attempt reuses the same value.
				if (InvProtocol.CreateSessionId(Encoding.ASCII.GetBytes(InvApplication.ProductActivator.SerialNumber),
					MigrationCount, buffer, InvProtocol.SessionIdMaxLength + 1) == 0)
				{
					var exception =
						new MigrationTaskException(Translator.GetString("ME_MigrationIdCreationFailed"));
					Log.Error(exception);
					throw exception;
				}
				// The whole buffer is decoded and then cut at the first NUL, so trailing padding
				// is dropped; for example, a 10-character id keeps only those 10 characters.
				migrationId = Encoding.ASCII.GetString(buffer, 0, InvProtocol.SessionIdMaxLength + 1);
				int pos = migrationId.IndexOf('\0');
				s = migrationId.Substring(0, pos);
				migrationId = s;

				// Incremented only after an id was created successfully, and still inside the
				// lock.
				++MigrationCount;
			}
		}

		// Test does task have an ESX server object and does this object reference to existing object from storage
		protected override void CheckTaskBeforeStart()
		{
			// Xen targets skip the storage lookup; every other target type needs a non-null
			// EsxServer here.
			if (Task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
				return;

			if (ServerStorageManager.ServerStorage.ContainServer(Task.EsxServer.Address))
			{
				// Replaces the task's server object with the first stored server at the same
				// address, so later steps use the stored instance.
				Task.EsxServer = ServerStorageManager.ServerStorage.GetFirstServerByAdress(Task.EsxServer.Address);
			}
			else
			{
				throw new InvException(Translator.GetString("MW_ServerDeleted").Replace(@"{server}", Task.EsxServer.Address));
			}
		}

		protected override void CheckMigrationRestrictions(ILicenseInfo info)
		{
			var lInfo = (ClientLicenseInformation)info;

			// Under the system-volumes-only restriction, every disk chosen for migration must
			// match one of the source's system disk names.
			if ((lInfo.RestrictionMask & LicenseEnums.LicenseRestrictionMask.MigrateOnlySystemVolumes) == LicenseEnums.LicenseRestrictionMask.MigrateOnlySystemVolumes)
			{
				foreach (var logicalDisk in Task.DisksForMigration)
				{
					string volumeName = "";

					// On a match, volumeName takes the disk's name and the scan stops. Otherwise
					// it holds the last system disk name scanned, which becomes the {disk} text in
					// the error; with no system disks it stays empty.
					foreach (var vname in Task.SourceServer.SystemDisks)
					{
						if (logicalDisk.Name == vname)
						{
							volumeName = logicalDisk.Name;
							break;
						}
						volumeName = vname;
					}
					if (volumeName != logicalDisk.Name)
					{
						throw new ProductActivationException(
							Translator.GetString("ME_MigrateOnlySystemVolumes").Replace(@"{disk}", volumeName));
					}
				}
			}
			// Sums the sizes of all selected disks and compares the total, in megabytes, with the
			// per-migration allowance. For example, disks totalling 60000 MB fail against an
			// allowance of 50000.
			if ((lInfo.RestrictionMask & LicenseEnums.LicenseRestrictionMask.RestrictMigrationCapacity) == LicenseEnums.LicenseRestrictionMask.RestrictMigrationCapacity)
			{
				long diskSizeTotal = 0L;
				foreach (var logicalDisk in Task.DisksForMigration)
				{
					diskSizeTotal += logicalDisk.Size;
				}
				if (VolumeSizeConverter.ConvertToMegabytes(diskSizeTotal) > lInfo.MegabytesPerMigration)
				{
					throw new ProductActivationException(
						Translator.GetString("ME_RestrictMigrationCapacity").Replace("{size}", lInfo.MegabytesPerMigration + Translator.GetString(VolumeSizeUnit.Megabyte)));
				}
			}
		}

		/// <summary>
		/// Configures the source machine.
		/// </summary>
		protected override bool StartConfigureSourceMachine()
		{
			// Stays false for warm migration, in which case the method does nothing and returns
			// false.
			bool rebooting = false;
			Exception bootConfigException = null;
			if (Task.UseColdMigration)
			{
				MigrationProgress.StartToolProgress(BootConfiguratorToolState.ConfigureBoot);

				if (Task.AutoLogonLogin == null)
				{
					// Default value for autologon login is the cached login.
					Task.AutoLogonLogin = Task.SourceServer.CachedLogin;
				}

				// RCCWaitInfinite waits with TimeSpan.MaxValue. Otherwise the wait is
				// RCCTimeoutValue minutes, so 15 shows as 00:15:00 in the timeout message.
				TimeSpan timeout;
				if (UserSettings.Current.RCCWaitInfinite)
				{
					timeout = TimeSpan.MaxValue;
				}
				else
				{
					timeout = TimeSpan.FromMinutes(UserSettings.Current.RCCTimeoutValue);
				}

				PEHostNotifier host = null;

				try
				{
					host = PEHostNotifier.Instance;

					// A fresh GUID of 32 hex digits without hyphens identifies this boot. It is
					// written into the source's UniqueId so PEHostDelegate can recognise the
					// machine when it comes back up.
					string pxeMachineId = Guid.NewGuid().ToString("N");
					BootConfiguratorTool bootConfigTool = new BootConfiguratorTool(migrationId, Task);
					bootConfigTool.BootConfigure(pxeMachineId);

					Task.SourceServer.UniqueId = pxeMachineId;

					MigrationProgress.CompleteToolProgress(BootConfiguratorToolState.ConfigureBoot, MigrationProgressItemStatus.Succeeded);
					MigrationProgress.StartToolProgress(BootConfiguratorToolState.Reboot);

					ShutdownTool shutdownTool = new ShutdownTool();
					// Reboot errors are ignored here; the outcome is judged by whether a matching
					// host appears during the wait.
					try{
					shutdownTool.Reboot(Task.SourceServer);
					}catch{}

					// The flag is cleared before the handler is attached and Refresh is called, so
					// a match during this wait is what sets it.
					isPEMachineRebooting = false;
					host.NewHostEvent += PEHostDelegate;
					host.Refresh();

					Timer.Wait(timeout);

					// Even after the wait returns, the finally block throws when no matching host
					// was seen, so true is returned only after a match.
					rebooting = true;
				}
				catch (InvToolException ex)
				{
					// Only a failed file copy gets a dedicated message; other tool error codes are
					// not recorded in bootConfigException.
					if (ex.Code == (int)RemoteLaunchToolExitCode.FailedToCopyFile)
					{
						bootConfigException = new MigrationTaskException(Translator.GetString("ME_BootConfiguratingCopyFilesFailed"), ex);
					}
				}
				catch (Exception ex)
				{
					bootConfigException = ex;
					Log.Error(bootConfigException);
				}
				finally
				{
					// Detaching the handler whenever the notifier was obtained means later host
					// events no longer reach this task.
					if (host != null)
					{
						host.NewHostEvent -= PEHostDelegate;
						MigrationProgress.CompleteToolProgress(BootConfiguratorToolState.Reboot, MigrationProgressItemStatus.Succeeded);
					}

					// Without a matching host the method throws: a timeout error when no exception
					// was recorded, otherwise a boot-configuration error that wraps it.
					if (!isPEMachineRebooting)
					{
						MigrationProgress.CompleteToolProgress(BootConfiguratorToolState.Reboot, MigrationProgressItemStatus.Failed);

						if (bootConfigException == null)
						{
							throw new MigrationTaskException(Translator.GetString("ME_BootConfiguratingTimeoutExpired") + timeout);
						}

						throw new MigrationTaskException(Translator.GetString("ME_BootConfiguratingFailed"), bootConfigException);
					}
				}
			}

			return rebooting;
		}

		/// <summary>
		/// Finishes the source machine configuration.
		/// </summary>
		protected override void FinishConfigureSourceMachine(bool rebooting)
		{
			// Only cold migration changed the boot setup, so only cold migration resets it.
			if (Task.UseColdMigration)
			{
				MigrationProgress.StartToolProgress(BootConfiguratorToolState.ResetToOriginalBoot);

				ShutdownTool shutdownTool = new ShutdownTool();
				try
				{
					// The reboot back is attempted only if the PE machine was found; its errors
					// are logged, not thrown.
					if (isPEMachineRebooting)
					{
						shutdownTool.Reboot(Task.SourceServer);
					}
				}
				catch (Exception ex)
				{
					Log.Error(ex);
				}
				finally
				{
					if (isPEMachineRebooting)
					{
						MigrationProgress.CompleteToolProgress(BootConfiguratorToolState.ResetToOriginalBoot, MigrationProgressItemStatus.Succeeded);
						// Restores the original computer that PEHostDelegate saved, replacing the
						// PE copy.
						Task.SourceServer = realInvComputer;
					}
					else
					{
						MigrationProgress.CompleteToolProgress(BootConfiguratorToolState.ResetToOriginalBoot, MigrationProgressItemStatus.Failed);
					}
				}
			}
		}

		// Cleanup destination machine by removing all files, that was created during conversion proccess
		protected override void CleanupConversion(MigrationTaskStatus status)
		{

			// Rescue targets only clear appliance files, and only for recurrent tasks, which then
			// need a non-null EsxServer. The method returns right after.
			if ((Task.TargetType == MigrationTask.TargetTypeCodes.RinohRescue) ||
				(Task.TargetType == MigrationTask.TargetTypeCodes.SDRescue)		
				)
			{
				if (Task.RecurrentTask && Task.EsxServer.UseVa)
				{
					CleanupConversionVa(status, true);
				}
				return;
			}


			// always cleanup appliance files
			if (Task.RecurrentTask && !Task.RecurrentFinalStep)
			{
				// Cleanup start
				// Task is recurrent task and intermediate step
				if (Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
				{
					if (Task.EsxServer.UseVa)
					{
						for (int i = 0; i < Task.DisksForMigration.Count; ++i)
						{
							// unplug disks
							// create ESX virtual appliance instance
							EsxVirtualAppliance esxVa = new EsxVirtualAppliance(Task.EsxServer);
							// Moves the task's current volume to index i before the image file
							// name is read for that disk.
							Task.CurrentVolume = i;
							try
							{
								// do steps in base
								esxVa.DoDiskWorkAfterCapture(Task.EsxServer.VaVmName, Path.GetFileName(Task.GetCurrentTargetImageFileName), Task.X2VMigrationOptions.AdapterType, Task.EsxServer.DisksCount, Task.TargetVMName);
							}
							catch (Exception)
							{
								Log.Info("Intermediate cutover step unplugging disks is not finished correctly.");
							}
						}
					}
					// Unplugging by name runs only when the block device list exists and is empty;
					// a null list skips it.
					if (Task.TargetBlockDevices!=null &&
						Task.TargetBlockDevices.Count == 0)
					{
						for (int i = 0; i < Task.DisksForMigration.Count; ++i)
						{
							// unplug disks
							// create ESX virtual appliance instance
							EsxVirtualAppliance esxVa = new EsxVirtualAppliance(Task.EsxServer);
							try
							{
								// do steps in base
								Task.CurrentVolume = i;
								esxVa.UnplugDiskByName(Task.EsxServer.VaVmName, Task.X2VMigrationOptions.AdapterType, Path.GetFileName(Task.GetCurrentTargetImageFileName), Task.EsxServer.DisksCount);
							}
							catch (Exception ex)
							{
								Log.Error(ex);
								Log.Info("Intermediate cutover step unplugging disks is not finished correctly.");
							}
						}
					}

					// On the first step, unless the task was stopped, each disk is unplugged from
					// the target VM and the appliance, the appliance is signalled and the disk is
					// deleted. After that the VM is overwritten and the appliance files are
					// removed.
					if (Task.RecurrentInitialStep )
					{
						if (status != MigrationTaskStatus.Stopped)
						{
							bool succeed = false;
							for (int i = 0; i < Task.DisksForMigration.Count; ++i)
							{
								Task.CurrentVolume = i;
								// TargetFolder must be non-empty. A trailing slash is dropped and
								// the last path segment kept, so "/vmfs/volumes/ds1/vm1/" gives
								// "vm1".
								string directory = (Task.TargetFolder[Task.TargetFolder.Length - 1] == '/') ?
												  Task.TargetFolder.Substring(0, Task.TargetFolder.Length - 1) : Task.TargetFolder;
								directory = directory.Substring(directory.LastIndexOf("/") + 1);

								succeed = new EsxApi().UnplugDiskByName(Task.TargetVMName, Path.GetFileName(Task.GetCurrentTargetImageFileName), Task.EsxServer, false);
								succeed = new EsxApi().UnplugDiskByName(Task.EsxServer.VaVmName, Path.GetFileName(Task.GetCurrentTargetImageFileName), Task.EsxServer, true);
								EsxVirtualAppliance.SendProcDeleteSignal(
									Task.EsxServer,
									Task.X2VMigrationOptions.AdapterType);
								succeed = new EsxApi().DeleteDisk(Task.TargetVMName, directory, Path.GetFileName(Task.GetCurrentTargetImageFileName), Task.EsxServer);
							}

							succeed = new EsxApi().OverwritingVM(Task.GetCurrentTargetImageFileName, Task.TargetVMName, Task.EsxServer);
							if (!succeed)
							{
								Log.Error("Cant't delete VM : " + Task.TargetVMName + " possible error in Recurrent task.");
							}
							CleanupConversionVa(status, true);
						}
					}

					if (Task.EsxServer != null && Task.EsxServer.UseVa && Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
					{
						try
						{
							if (status != MigrationTaskStatus.Stopped && Task.TaskType == MigrationTask.TaskScheduleType.ConvertToVMware)
							{
								EsxVirtualAppliance esxVa = new EsxVirtualAppliance(Task.EsxServer);
								// An empty VmUuid makes the VM be forgotten by its target name;
								// otherwise it is forgotten by UUID with the last argument true.
								esxVa.ForgetVm(Task.VmUuid == string.Empty ? Task.TargetVMName : Task.VmUuid, Task.GetCurrentTargetImageFileName, Task.VmUuid != string.Empty);
							}
						}
						catch (Exception ex)
						{
							Log.Error(ex);
						}
					}
				}

				if (Task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
				{
					if (Task.EsxServer.UseVa && Task.TargetBlockDevices != null)
					{
						XenVirtualAppliance va = new XenVirtualAppliance(Task.EsxServer as XenServerInfo);
						for (int i = 0; i < Task.TargetBlockDevices.Count; i++)
						{
							Task.CurrentVolume = i;
							va.DoDiskWorkAfterMount(Task.EsxServer.VaVmName, Task.TargetBlockDevice);
						}
					}
					// On the first Xen step, unless the task was stopped, each disk is unplugged
					// from the appliance. A failure on one disk is logged and the loop goes on.
					if (Task.RecurrentInitialStep)
					{
						if (status != MigrationTaskStatus.Stopped)
						{
							XenVirtualAppliance va = new XenVirtualAppliance(Task.EsxServer as XenServerInfo);
							for (int i = 0; i < Task.DisksForMigration.Count; ++i)
							{
								Task.CurrentVolume = i;
								string directory = (Task.TargetFolder[Task.TargetFolder.Length - 1] == '/') ?
												  Task.TargetFolder.Substring(0, Task.TargetFolder.Length - 1) : Task.TargetFolder;
								directory = directory.Substring(directory.LastIndexOf("/") + 1);
								try
                                {
                                    va.UnplugDiskByName(Task.EsxServer.VaVmName, Path.GetFileName(Task.GetCurrentTargetImageFileName),true);
                                }
                                catch (Exception ex)
                                {
                                    Log.Error("Error while cleaning up:", ex);
                                }
							}


							CleanupConversionVa(status, true);
						}
					}
				}
				Log.Info("Cleanup conversion don't need for this conversion type");
				return;
			}

			// Non-recurrent tasks and final recurrent steps reach this point; ESX, Xen and all
			// other targets each get their own cleanup.
			if (Task.TargetType == MigrationTask.TargetTypeCodes.ESXServer)
			{
				// With the appliance, its files are always removed and the disks detached. The
				// created disks and the VM are deleted only when the task failed.
				if (Task.EsxServer.UseVa)
				{
					Log.Info("ESX VA: Cleanup conversion through SFTP agent");
					CleanupConversionVa(status, false);
					for (int i = 0; i < Task.DisksForMigration.Count; ++i)
					{
						// unplug disks
						// create ESX virtual appliance instance
						EsxVirtualAppliance esxVa = new EsxVirtualAppliance(Task.EsxServer);
						Task.CurrentVolume = i;
						try
						{
							// do steps in base
							esxVa.DoDiskWorkAfterCapture(Task.EsxServer.VaVmName, Path.GetFileName(Task.GetCurrentTargetImageFileName), Task.X2VMigrationOptions.AdapterType, Task.EsxServer.DisksCount, Task.TargetVMName);
						}
						catch (Exception ex)
						{
							Log.Error(ex);
							Log.Info("Cleanup does not finished correctly.");
						}
					}
					if (status == MigrationTaskStatus.Failed)
					{
						bool succeed = false;
						for (int i = 0; i < Task.DisksForMigration.Count; ++i)
						{
							string directory = (Task.TargetFolder[Task.TargetFolder.Length - 1] == '/') ?
							                   	Task.TargetFolder.Substring(0, Task.TargetFolder.Length - 1) : Task.TargetFolder;
							directory = directory.Substring(directory.LastIndexOf("/") + 1);
							
							succeed = new EsxApi().UnplugDiskByName(Task.TargetVMName, Path.GetFileName(Task.GetCurrentTargetImageFileName), Task.EsxServer, false);
							succeed = new EsxApi().UnplugDiskByName(Task.EsxServer.VaVmName, Path.GetFileName(Task.GetCurrentTargetImageFileName), Task.EsxServer, true);
							EsxVirtualAppliance.SendProcDeleteSignal(
								Task.EsxServer,
								Task.X2VMigrationOptions.AdapterType);
							succeed = new EsxApi().DeleteDisk(Task.TargetVMName, directory, Path.GetFileName(Task.GetCurrentTargetImageFileName), Task.EsxServer);
						}

						succeed = new EsxApi().OverwritingVM(Task.GetCurrentTargetImageFileName, Task.TargetVMName, Task.EsxServer);
						if (!succeed)
						{
							Log.Error("Cant't delete VM : " + Task.TargetVMName + " possible error in Recurrent task.");
						}
						CleanupConversionVa(status, true);
					}
				}
				else
				{
					// Without the appliance, files in the target folders are removed over SFTP
					// only when the task failed.
					if (status == MigrationTaskStatus.Failed)
					{
						Log.Info("ESX: Cleanup conversion through SFTP agent");
						CleanupConversionEsx();
					}
				}
			}
			else if (Task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
			{
				// When the task was not stopped, Xen appliance file cleanup runs both before and
				// after the disks are unplugged.
				if (Task.EsxServer.UseVa)
				{
					Log.Info("XEN VA: Cleanup conversion through SFTP agent");
					CleanupConversionVa(status, true);
					if (status != MigrationTaskStatus.Stopped )
					{
						XenVirtualAppliance va = new XenVirtualAppliance(Task.EsxServer as XenServerInfo);
						for (int i = 0; i < Task.DisksForMigration.Count; ++i)
						{
							string directory = (Task.TargetFolder[Task.TargetFolder.Length - 1] == '/') ?
							                   	Task.TargetFolder.Substring(0, Task.TargetFolder.Length - 1) : Task.TargetFolder;
							directory = directory.Substring(directory.LastIndexOf("/") + 1);
							va.UnplugDiskByName(Task.EsxServer.VaVmName, Path.GetFileName(Task.GetCurrentTargetImageFileName), true);
						}
						CleanupConversionVa(status,true);
					}
				}
				else
				{
					// Non-appliance Xen cleanup runs for any status; inside it, VDI removal is
					// skipped when the task was stopped.
					Log.Info("XEN: Cleanup conversion through SFTP agent");
					CleanupConversionXen(status);
				}
			}
			else
			{
				// Other targets are cleaned only on failure. A remote connection is opened first
				// unless the target server is local, and errors are logged instead of thrown.
				if (status == MigrationTaskStatus.Failed)
				{
					Log.Info("Cleanup conversion through SMB (or local)");
					try
					{
						CleanupConversionThroughSmb(!Task.TargetServer.Local);
					}
					catch (Exception ex)
					{
						Log.Error("Error while cleaning up",ex);
					}
				}
			}

			Log.Info("Cleanup conversion done successfully");
		}

		private bool NeedLicenseCheck()
		{
			// SingleCold and BootConfigure tasks need no license check until their final recurrent
			// step.
			if ((Task.TaskType == MigrationTask.TaskScheduleType.SingleCold ||
				 Task.TaskType == MigrationTask.TaskScheduleType.BootConfigure) &&
				!Task.RecurrentFinalStep)
			{
				return false;
			}

			// A ConvertToVMware task whose recurrent run already succeeded needs no further
			// license check.
			if (Task.TaskType == MigrationTask.TaskScheduleType.ConvertToVMware &&
				Task.RecurrentSucceed)
			{
				return false;
			}

			return true;
		}

		private void CleanupConversionThroughSmb(bool connectionNeed)
		{
			RemoteConnection rConnection = null;

			// connectionNeed is true for non-local targets, and the connection stays open across
			// all the deletions.
			if (connectionNeed)
			{
				rConnection = new RemoteConnection(Task.TargetServer);
				rConnection.Open();
			}

			List<string> resources = Task.UsingResources();

			foreach (string resource in resources)
			{
				try
				{
					// Only files directly inside each resource directory are deleted and
					// subfolders are left. A failure on one resource is logged before moving to
					// the next.
					string[] targetVMFiles = Directory.GetFiles(resource, "*.*", SearchOption.TopDirectoryOnly);
					foreach (string fileName in targetVMFiles)
					{
						File.Delete(fileName);
					}
				}
				catch(Exception ex)
				{
					Log.Error(ex);
				}
			}

			if (connectionNeed)
			{
				rConnection.Close();
			}
		}

		private void CleanupConversionXen(MigrationTaskStatus status)
		{

			// remove files through SFTP agent
			SftpClient sftpClient = new SftpClient();

			// A failed connection is only logged; removal is still attempted for each resource,
			// and each failure is logged.
			if (!sftpClient.Connect(Task.EsxServer.Address, Task.EsxServer.AgentLogin, Task.EsxServer.AgentPassword, Task.EsxServer.Port))
			{
				Log.Error(Translator.GetString("ME_AgentConnectionFailed"));
			}

			List<string> resources = Task.UsingResources();

			foreach (string resource in resources)
			{
				// remove file
				if (!sftpClient.RemoveFile(resource))
				{
					// log error
					Log.Error(Translator.GetString("ME_FailedToDeleteFile") + " " + resource);
				}
			}

			// disconnect sftp agent
			sftpClient.Disconnect();
			// VDIs are destroyed for every target block device only when the task was not stopped
			// and the server is a XenServerInfo.
			if (status != MigrationTaskStatus.Stopped && Task.EsxServer is XenServerInfo && Task.TargetBlockDevices != null)
			{
				foreach (var blockDevice in Task.TargetBlockDevices)
				{
					XenSpecManager.DestroyVDI(blockDevice.ToString(),Task.EsxServer);
				}
			}
		}

		private void CleanupConversionVa(MigrationTaskStatus status, bool freeVdi)
		{
            
            SftpClient sftpClient = new SftpClient();
			// Connects to the appliance address, not the host. As in the Xen path, a failed
			// connect is logged and removal is still attempted.
			if (!sftpClient.Connect(Task.EsxServer.VaAddress, Task.EsxServer.AgentLogin, Task.EsxServer.AgentPassword, Task.EsxServer.Port))
			{
				Log.Error(Translator.GetString("ME_AgentConnectionFailed"));
			}

			List<string> resources = Task.UsingResources();

			foreach (string resource in resources)
			{
				// remove file
				if (!sftpClient.RemoveFile(resource))
				{
					// log error
					Log.Error(Translator.GetString("ME_FailedToDeleteFile") + " " + resource);
				}
			}

			// disconnect sftp agent
			sftpClient.Disconnect();
		}

		/// <summary>
		/// Cleans up destination machine by removing all files, that was created during conversion proccess
		/// </summary>
		private void CleanupConversionEsx()
		{
			// remove files through SFTP agent
			SftpClient sftpClient = new SftpClient();

			// if ESX VA -- connect to it
			if (!sftpClient.Connect(
				(Task.EsxServer.UseVa) ? Task.EsxServer.VaAddress : Task.EsxServer.Address,
				Task.EsxServer.AgentLogin, Task.EsxServer.AgentPassword, Task.EsxServer.Port))
			{
				// Unlike the Xen and appliance paths, a failed connect ends the ESX cleanup before
				// any removal.
				Log.Error(Translator.GetString("ME_AgentConnectionFailed"));
				return;
			}

			List<string> resources = Task.UsingResources();

			SftpDir dirs;
			string fileName;
			foreach (string resource in resources)
			{
				dirs = sftpClient.ListDir(resource, 1);
				if (dirs != null)
				{
					foreach (SftpDirEntry entry in dirs)
					{
						// Regular files and links whose target is a file are removed; directories
						// and other entries stay.
						if (entry.type == SftpDirEntryType.File
						    || (entry.type == SftpDirEntryType.Link && entry.extType == SftpDirEntryType.File))
						{
							// Directory entries carry only names, so the full path is rebuilt with
							// a forward slash.
							fileName = resource + "/" + entry.entry;
							if (!sftpClient.RemoveFile(fileName))
							{
								Log.Error(Translator.GetString("ME_FailedToDeleteFile") +
								          String.Format("({0})", fileName));
							}
						}
					}
				}
			}

			// disconnect sftp agent
			sftpClient.Disconnect();
		}

		/// <summary>
		/// Handles the Event of new host callback
		/// </summary>
		/// <param name="hostname">The hostname.</param>
		/// <param name="uniqueId">The unique id.</param>
		/// <param name="ipAddress">The ip address.</param>
		private void PEHostDelegate(string hostname, string uniqueId, System.Net.IPAddress ipAddress)
		{
			Log.InfoFormat("Comparing. Task Id:{0} VistaPE Id:{1} Ip:{2} Name:{3}",
				Task.SourceServer.UniqueId, uniqueId, ipAddress, hostname);

			// Compared case-insensitively with the GUID written into UniqueId before the reboot.
			if (Task.SourceServer.UniqueId.Equals(uniqueId, StringComparison.OrdinalIgnoreCase))
			{
				Log.Info("Rebooted with Vista PE machine found.");

				realInvComputer = Task.SourceServer;
				// The PE copy uses the address the host reported, so later steps reach the machine
				// as it runs in the PE environment.
				Task.SourceServer = InvComputerPE.CopyToComputerPE(Task.SourceServer, ipAddress.ToString());

				isPEMachineRebooting = true;
				// Called after the source swap and the flag are in place, so by the time Wait
				// returns both are already set.
				Timer.Set();
			}
		}

		/// <summary>
		/// Defines manual start rights
		/// </summary>
		/// <returns>true if can be started</returns>
		public bool CanStartTaskManual()
		{
			// Manual start is refused while the task runs, after a recurrent task has fully
			// succeeded, and when the final step of a recurrent task was stopped.
			if (Task.IsRunning)
			{
				return false;
			}

			if (Task.RecurrentTask &&
				Task.RecurrentSucceed &&
				Task.Status == MigrationTaskStatus.Succeeded)
			{
				return false;
			}

			if (Task.RecurrentTask &&
				Task.RecurrentFinalStep &&
				Task.Status == MigrationTaskStatus.Stopped)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Simplified method for starting conversions in the GUI.
		/// </summary>
		/// <param name="control">The control passed to the task checker</param>
		/// <returns>true if the task was started or scheduled</returns>
		public bool StartManual(UserControl control)
		{
			if (!CanStartTaskManual())
			{
				return false;
			}
			// License info is fetched before TaskChecker validates the task; a failed check
			// returns false and leaves the status untouched.
			InvApplication.ProductActivator.GetLicenseInfo();
			TaskChecker taskChecker = new TaskChecker(Task, control);
			if (!taskChecker.CheckTask())
				return false;

			// Manual tasks start immediately; all other schedule types only get a start time of
			// now, truncated to the whole minute.
			Task.Status = MigrationTaskStatus.Waiting;

			if (Task.TaskType == MigrationTask.TaskScheduleType.Manual)
			{
				Start();
			}
			else
			{
				DateTime t = DateTime.Now;
				long ticks;
				// DivRem gives the ticks below one millisecond, which is 10000 ticks. With seconds
				// and milliseconds also removed, 10:15:42.123 plus 4567 ticks becomes
				// 10:15:00.000.
				Math.DivRem(t.Ticks, 10000L, out ticks);

				t = t.AddSeconds(-t.Second);
				t = t.AddMilliseconds(-t.Millisecond);
				t = t.AddTicks(-ticks); // Truncate the last 4 digits

				Task.StartDateTime = t;
			}
			return true;
		}

		public void SetOnlyOneEndMigrationEvent(EndMigrationDelegate migrationDelegate)
		{
			if (EndMigrationEvent != null)
			{
				// Every existing copy of the handler is removed before it is added once, so
				// repeated calls leave exactly one copy. GetInvocationList returns an array, so
				// removing handlers while looping over it is allowed.
				Delegate[] actions = EndMigrationEvent.GetInvocationList();

				foreach (EndMigrationDelegate action in actions)
					if (action == migrationDelegate)
						EndMigrationEvent -= migrationDelegate;
			}
			EndMigrationEvent += migrationDelegate;
		}
	}
}
