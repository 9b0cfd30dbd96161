using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Serialization;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.Valmezo.Client.Common.XmlStore;
using Xunit;

namespace Valmezo.Tests.Core
{
	/// <summary>
	/// The core of SharedCore as the client uses it: the migration task and its profiles, user settings,
	/// user profiles and the logins cache, each saved and read back, in the tests' application data folder.
	/// </summary>
	public class CoreTests
	{
		private static MigrationTask NewTask()
		{
			PhysicalDisk disk = new PhysicalDisk("PhysicalDrive0") { LogicalDisks = new LogicalDisksList() };
			LogicalDisk system = new LogicalDisk("C:") { FileSystem = "NTFS", Size = 40L << 30, Migrate = true, ContainsOs = true };
			system.OsInfo.Version = OsVersion.Win2K3;
			disk.LogicalDisks.Add(new LogicalDisk("D:") { FileSystem = "NTFS", Size = 100L << 30, Migrate = true, Index = 1 });
			disk.LogicalDisks.Add(system);
			disk.LogicalDisks.Sort();
			InvComputer source = new InvComputer("127.0.0.1") { PhysicalDisks = new PhysicalDisksList { disk } };

			TaskProfile profile = new TaskProfile(true) { ProfileName = "to ESX", RunVm = true };
			profile.VmOptions.RamCount = 1024;
			MigrationTask task = new MigrationTask(MigrationMode.Manual) { SourceServer = source, TaskProfile = profile, TargetVMName = "srv01" };
			task.RemoteUserName = "root";
			task.RemotePassword = "esx-pass";
			return task;
		}

		[Fact]
		public void MigrationTaskIsSavedAndLoadedWithItsDisksAndProfile()
		{
			MigrationTask task = NewTask();
			Assert.Equal(VmType.VMFS, task.X2VMigrationOptions.VmType);
			Assert.Equal("srv01/srv01.vmdk", task.GetTargetImageFileName(0, false).Replace('\\', '/'));

			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, new object[] { task });
			Assert.DoesNotContain("esx-pass", Encoding.UTF8.GetString(stream.ToArray()));
			stream.Position = 0;
			BinaryFormatter formatter = new BinaryFormatter { Binder = new ToSnowballDeserializationBinder() };
			MigrationTask loaded = (MigrationTask)((object[])formatter.Deserialize(stream))[0];

			Assert.Equal(new[] { "C:", "D:" }, loaded.DisksForMigration.ConvertAll(d => d.Name));
			Assert.Equal(OsVersion.Win2K3, loaded.DisksWithOs[0].OsInfo.Version);
			Assert.Equal("to ESX", loaded.TaskProfile.ProfileName);
			Assert.Equal(1024, loaded.VmOptions.RamCount);
			Assert.Equal("root", loaded.RemoteUserName);
			Assert.Equal("esx-pass", loaded.RemotePassword);
		}

		[Fact]
		public void AWindows2000SourceServerGetsTheBusLogicAdapter()
		{
			LogicalDisk system = new LogicalDisk("C:") { FileSystem = "NTFS", Migrate = true, ContainsOs = true };
			system.OsInfo.Version = OsVersion.Win2K;
			PhysicalDisk disk = new PhysicalDisk("PhysicalDrive0") { LogicalDisks = new LogicalDisksList { system } };
			MigrationTask task = new MigrationTask(MigrationMode.Manual) { TaskProfile = new TaskProfile(true) };

			task.SourceServer = new InvComputer("127.0.0.1") { PhysicalDisks = new PhysicalDisksList { disk } };
			Assert.Equal(AdapterType.Bus, task.X2VMigrationOptions.AdapterType);
		}

		[Fact]
		public void TaskProfilesAreStoredEncryptedAndReadBack()
		{
			string file = Path.Combine(TestApplication.Root, "taskprofiles.hmb");
			TaskProfilesStorage storage = new TaskProfilesStorage(file);
			storage.TaskProfiles.Add(NewTask().TaskProfile);
			storage.TaskProfiles.Add(new TaskProfile { ProfileName = "workstation", RemoteUserName = "u2", RemotePassword = "p2" });
			Assert.True(storage.SetDefault(1));
			storage.Save();
			Assert.DoesNotContain("esx-pass", File.ReadAllText(file));

			TaskProfilesStorage again = new TaskProfilesStorage(file);
			again.Load();
			Assert.Equal(2, again.TaskProfiles.Count);
			Assert.Equal("workstation", again.GetDefaultTaskProfile().ProfileName);
			Assert.Equal("esx-pass", again.TaskProfiles[0].RemotePassword);
			Assert.True(again.isContains(NewTask().TaskProfile));

			TaskProfilesStorage missing = new TaskProfilesStorage(Path.Combine(TestApplication.Root, "none.hmb"));
			missing.Load();
			Assert.Empty(missing.TaskProfiles);
		}

		[Fact]
		public void ACloneOfATaskProfileHasItsOwnAdapterSettingsAndAScriptFolderTakesItsOnlyScript()
		{
			TaskProfile profile = NewTask().TaskProfile;
			TaskProfile clone = (TaskProfile)profile.Clone();
			clone.VmOptions.Nics[0].TcpIpOptions.IpAddress = "10.0.0.5";
			Assert.Null(profile.VmOptions.Nics[0].TcpIpOptions.IpAddress);

			// as Scripts > Add folder makes the package
			string folder = Directory.CreateDirectory(Path.Combine(TestApplication.Root, "scripts")).FullName;
			File.WriteAllText(Path.Combine(folder, "setup.bat"), "echo setup");
			File.WriteAllText(Path.Combine(folder, "readme.txt"), "notes");
			Assert.Equal(Path.Combine(folder, "setup.bat"), new ScriptPackage("scripts", folder).Executable);
		}

		[Fact]
		public void AStartTimeComesBackFromTheXmlSettingsWithItsMillisecondsAndKind()
		{
			MigrationTask task = new MigrationTask(MigrationMode.Manual);
			task.StartDateTime = new DateTime(2026, 12, 17, 17, 0, 0, 123, DateTimeKind.Local);
			MemoryStream stream = new MemoryStream();
			new XmlSerializer(stream, new SettingsObjectsFactory()).Serialize(task);
			stream.Position = 0;
			MigrationTask loaded = (MigrationTask)new XmlSerializer(stream, new SettingsObjectsFactory()).Deserialize();
			Assert.Equal(task.StartDateTime, loaded.StartDateTime);
			Assert.Equal(DateTimeKind.Local, loaded.StartDateTime.Kind);
		}

		[Fact]
		public void UserProfilesAreStoredEncryptedAndReadBack()
		{
			string file = Path.Combine(TestApplication.Root, "userProfiles.dat");
			InvUserProfileStorage storage = new InvUserProfileStorage(file);
			storage.Profiles.Add(new InvUserProfile("admin", @"DOMAIN\admin", "s3cret!"));
			storage.Profiles.Add(new InvUserProfile("backup", "backup", "pa55"));
			storage.Save(true);
			Assert.DoesNotContain("s3cret!", Encoding.Unicode.GetString(File.ReadAllBytes(file)));

			InvUserProfileStorage again = new InvUserProfileStorage(file);
			again.Load();
			Assert.Equal(new[] { @"DOMAIN\admin", "backup" }, again.Profiles.ConvertAll(p => p.Login));
			Assert.Equal(new[] { "s3cret!", "pa55" }, again.Profiles.ConvertAll(p => p.Password));
		}

		[Fact]
		public void UserSettingsAreSavedAndReloaded()
		{
			UserSettings settings = UserSettings.Current;
			settings.AlwaysAskCredentials = false;
			settings.DefaultUserProfile = "admin";
			settings.InvisibleTips = new ArrayList { "tip1" };
			settings.Save();

			settings.DefaultUserProfile = null;
			settings.InvisibleTips = null;
			settings.Load();
			Assert.False(settings.AlwaysAskCredentials);
			Assert.Equal("admin", settings.DefaultUserProfile);
			Assert.Equal(new ArrayList { "tip1" }, settings.InvisibleTips);

			string file = Path.Combine(InvApplication.LocalApplicationDataPath, @"Settings/userconfig.hmb");
			File.WriteAllText(file, "not a settings table");
			settings.Load();
			Assert.False(File.Exists(file));
		}

		[Fact]
		public void LoginsCacheIsSavedAndACorruptOneIsDropped()
		{
			InvComputer computer = new InvComputer("127.0.0.1");
			computer.CachedLogin = new InvLogin("root", "pw");
			string file = Path.Combine(InvApplication.LocalApplicationDataPath, @"Saves\cache.login");
			Assert.DoesNotContain("pw", Encoding.Unicode.GetString(File.ReadAllBytes(file)));

			LoginsCache.Current.Cache.Clear();
			LoginsCache.Current.Load();
			Assert.Equal(new InvLogin("root", "pw"), computer.CachedLogin);

			File.WriteAllText(file, "not a logins cache");
			InvException error = Assert.Throws<InvException>(() => LoginsCache.Current.Load());
			Assert.Equal("Failed to load the login cache.", error.Message);
			Assert.False(File.Exists(file));
		}
	}
}
