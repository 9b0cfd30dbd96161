/*
 * Builds a virtual machine configuration from a MigrationTask and writes it to the task's
 * descriptor file. CreateVm maps the task's VM type and the first OS disk's version to
 * configuration values. It then installs adapters: either one SCSI adapter, or one IDE adapter per
 * pair of disks, plus optional CD-ROM, network and floppy adapters. Disks are attached to the
 * adapters collected in a local list, in order of their virtual drive index. For XEN the image
 * names take a "-flat.img" suffix and block device ids are taken from the task. A writer from
 * StoreFactory persists the result.
 */
using System;
using System.Collections.Generic;

using System.IO;
using Dravelin.SharedCore.VirtualMachineConfiguration;
using Dravelin.SharedCore.VirtualMachineConfiguration.Devices;
using Dravelin.SharedCore.VirtualMachineConfiguration.Enums;
using Dravelin.SharedCore.VirtualMachineConfiguration.Store;
using Dravelin.SharedCore.Computer;

using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.VirtualMachineConfiguration.Adapters;
using System.Collections;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedCore.Esx
{
	/// <summary>
	/// Summary description for Creator.
	/// </summary>
	public static class VmCreator 
	{
		/// <summary>
		/// Any VmType not listed here yields VmKind.Uncknown, so the configuration is still
		/// created.
		/// </summary>
		private static VmKind ConvertVmTypeFormat(VmType hmbType)
		{
			switch (hmbType)
			{
				case VmType.Vmware:
					return VmKind.VMWare;
				case VmType.VServer:
					return VmKind.VirtualServer;
				case VmType.Vpc:
					return VmKind.VirtualPC;
				case VmType.VIron:
					return VmKind.VirtualIron;
				case VmType.LegacyVmware:
					return VmKind.LegacyVMWare;
				case VmType.XEN:
					return VmKind.Xen;
				default:
					return VmKind.Uncknown;
			}
		}
		
		/// <summary>
		/// Returns the name of a VMware GuestOS enum value, for example "winXPPro" for WinXP;
		/// unlisted versions give "other".
		/// </summary>
		private static string ConvertOsVersionFormat(OsVersion version)
		{
			switch (version)
			{
				case OsVersion.Win2K:
					return VMwareConfigFormat.GuestOS.win2000Serv.ToString();
				case OsVersion.WinXP:
					return VMwareConfigFormat.GuestOS.winXPPro.ToString();
				case OsVersion.Win2K3:
					return VMwareConfigFormat.GuestOS.winNetStandard.ToString();
				case OsVersion.WinVista:
					return VMwareConfigFormat.GuestOS.winVista.ToString();
				case OsVersion.Win2K8:
					return VMwareConfigFormat.GuestOS.win2008Serv.ToString();
				default:
					return VMwareConfigFormat.GuestOS.other.ToString();
			}
		}

		/// <summary>
		/// Builds the virtual machine configuration for the given task and stores it.
		/// </summary>
		/// <param name="task"></param>
		/// <returns></returns>
		public static bool CreateVm(MigrationTask task)
		{
			//VmWare, Esx, Xen Server etc for this app the same
			VirtualMachineConfiguration.VirtualMachineConfiguration vm = new VirtualMachineConfiguration.VirtualMachineConfiguration(ConvertVmTypeFormat(task.X2VMigrationOptions.VmType));
			vm.DisplayName = task.TargetVMName;
            // Only the first OS-migration disk decides the guest OS; with no such disk, or a null
            // first entry, the type falls back to "other".
            if (task.DisksForOsMigration != null && task.DisksForOsMigration.Count > 0 && task.DisksForOsMigration[0] != null)
			    vm.GuestOsType = ConvertOsVersionFormat(task.DisksForOsMigration[0].OsInfo.Version);
            else
                vm.GuestOsType = VMwareConfigFormat.GuestOS.other.ToString();

			vm.MemorySize = task.VmOptions.RamCount;
			vm.CpuCount = task.VmOptions.CpuCount;
			
			List<VirtualAdapter> adapters = new List<VirtualAdapter>();
			
			//Work with scsi
			bool useScsiAdapter = false;
			
			// Bus and Lsi both use a single SCSI adapter for every disk, told apart only by the
			// linked adapter name.
			if (task.X2VMigrationOptions.AdapterType == Computer.AdapterType.Bus || task.X2VMigrationOptions.AdapterType == Computer.AdapterType.Lsi)
			{
				ScsiAdapter scsiAdapter = new ScsiAdapter(-1);
				scsiAdapter.Present = true;
				scsiAdapter.LinkedVirtualAdapterName = task.X2VMigrationOptions.AdapterType == Computer.AdapterType.Bus ? "buslogic" : "lsilogic";
				vm.InstallAdapter(scsiAdapter);
				adapters.Add(scsiAdapter);
				useScsiAdapter = true;
			}
			else
			{
				// Each IDE adapter holds two disks, so the count is rounded up: 3 disks give
				// (3+1)>>1 = 2 adapters, 4 disks also give 2.
				int ideAdapters = (task.DisksForMigration.Count + 1)>>1;

				for (int i = 0; i < ideAdapters; i++)
				{
					IdeAdapter ideAdapter = new IdeAdapter(-1);
					ideAdapter.Present = true;
				
					vm.InstallAdapter(ideAdapter);
					adapters.Add(ideAdapter);
				}
			}
			
			//work with cd rom if needed
			if (task.VmOptions.CreateCD)
			{
				// The CD-ROM gets its own IDE adapter that is not added to the adapters list, so
				// disks are never attached to it.
				IdeAdapter cdrom = new IdeAdapter(-1);
				cdrom.Present = true;
			
				CdRom dev = new CdRom();
				dev.Present = true;
				cdrom.InstallDevice(dev);
				
				vm.InstallAdapter(cdrom);
			}
			
			
			Log.Info("Processing Separate Image Files");
			//Work with Hard drives
			if (task.SeparateImageFiles)
			{
                // The outer loop walks drive indexes 0..Count-1 and the inner loop finds the disks
                // with that index. This installs disks in drive-index order whatever their list
                // order. A disk whose index is outside that range is skipped, and a repeated index
                // is installed once per match.
                for (int i = 0; i < task.DisksForMigration.Count; i++)
                {
                    for (int j = 0; j < task.DisksForMigration.Count; j++)
                    {
                        if (task.DisksForMigration[j].VirtualPhysicalDriveIndex == i)
                        {
                            VirtualDisk vd = new VirtualDisk();
                            // For XEN the non-absolute target name with ".img" turned into
                            // "-flat.img" serves as both absolute and relative path; other types
                            // get a path relative to the descriptor file.
                            vd.AbsoluteFilePath = task.X2VMigrationOptions.VmType == VmType.XEN
                                                      ? task.GetTargetImageFileName(j, false).Replace(".img", "-flat.img")
                                                      : task.GetTargetImageFileName(j, true);
                            vd.RelativeFilePath = task.X2VMigrationOptions.VmType == VmType.XEN
                                                      ? task.GetTargetImageFileName(j, false).Replace(".img", "-flat.img")
                                                      : GetRelativePath(task.VmDescriptorFile, vd.AbsoluteFilePath);
                            if (task.X2VMigrationOptions.VmType == VmType.XEN && task.TargetBlockDevices != null)
                                vd.BlockDevice = ((string)task.TargetBlockDevices[j]).Substring(task.TargetBlockDevice.Length - 36);
                            vd.Present = true;

                            if (!useScsiAdapter)
                            {
                                // Drive index i goes to IDE adapter i>>1: indexes 0 and 1 share
                                // adapter 0, indexes 2 and 3 share adapter 1, matching the adapter
                                // count computed above.
                                adapters[i >> 1].InstallDevice(vd);
                            }
                            else
                            {
                                adapters[0].InstallDevice(vd);
                            }
                        }
                    }

                    
                }
			}
			else
			{
				// Single-image mode builds one disk from image 0 on the first adapter; for non-XEN
				// types its relative path is only the file name.
				VirtualDisk vd = new VirtualDisk();
				vd.AbsoluteFilePath = task.X2VMigrationOptions.VmType == VmType.XEN ? task.GetTargetImageFileName(0, false).Replace(".img", "-flat.img") : task.GetTargetImageFileName(0, true);
                vd.RelativeFilePath = task.X2VMigrationOptions.VmType == VmType.XEN ? task.GetTargetImageFileName(0, false).Replace(".img", "-flat.img") : Path.GetFileName(task.GetTargetImageFileName(0, false));


                // A block device is set only when the count is exactly one.
                if (GetTaskBlockDevicesCount(task.TargetBlockDevices) == 1)
                    vd.BlockDevice = ((string)task.TargetBlockDevices[0]).Substring(task.TargetBlockDevice.Length - 36);
				vd.Present = true;
				
				adapters[0].InstallDevice(vd);
			}

			//Add Network Adapters			
			if (task.VmOptions.Nics != null && task.VmOptions.Nics.Count > 0)
			{
				for (int i = 0; i < task.VmOptions.Nics.Count; i++)
				{
					// Only NICs flagged CreateNet get an adapter, so Nics entries and ethernet
					// adapters need not match one to one.
					if (task.VmOptions.Nics[i].CreateNet)
					{
						EthernetAdapter ea = new EthernetAdapter(-1);
						ea.Present = true;
						ea.NetworkName = task.VmOptions.Nics[i].NetworkName;
						vm.InstallAdapter(ea);
					}
				}
			}
			
			//work with Floppy if needed
			if (task.VmOptions.CreateFloppy)
			{
				FloppyAdapter floppyAdapter = new FloppyAdapter(-1);
				floppyAdapter.Present = true;
				vm.InstallAdapter(floppyAdapter);
			}

			// For XEN Server targets the task's EsxServer is also passed to Store.
			VirtualStoreWriter writer = StoreFactory.CreateStoreWriter(task.VmDescriptorFile);
			if (task.TargetType == MigrationTask.TargetTypeCodes.XENServer)
			{
				writer.Store(vm, true, task.EsxServer);
			}
			else
			{
				writer.Store(vm, true);
			}

			// Every path that reaches the end returns true.
			return true;
		}

		/// <summary>
		/// Returns 0 for a null list. Because the test inside the loop checks the list itself
		/// rather than each entry, the result equals blockDevices.Count.
		/// </summary>
		private static int GetTaskBlockDevicesCount(ArrayList blockDevices)
		{
			if (blockDevices == null)
			{
				return 0;
			}

			int count = 0;
			for(int i = 0; i < blockDevices.Count; ++i)
			{
				if (!string.IsNullOrEmpty(blockDevices.ToString()))
				{
					++count;
				}
			}

			return count;
		}

		/// <summary>
		/// Returns an empty string when the two paths share no leading component. Otherwise it adds
		/// one ".." per descriptor directory below the common part, then appends the rest of the
		/// disk path.
		/// </summary>
		private static string GetRelativePath(string vmDescriptorPath, string virtualDiskPath)
		{
			string relative = string.Empty;
			string[] vmDescriptorDirs = vmDescriptorPath.Trim(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar);
			string[] virtualDiskDirs = virtualDiskPath.Trim(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar);

			//calculate how many dirs match
			int depth = 0;
			// Counts the leading components that match, ignoring case. For C:\vm\x\a.vmx and
			// C:\vm\d.vmdk the depth is 2.
			for(int i = 0; i < vmDescriptorDirs.Length; i++)
			{
				if (vmDescriptorDirs[i].ToLower() != virtualDiskDirs[i].ToLower())
				{
					break;
				}

				depth++;
			}

			if (depth != 0)
			{
				// we already know the dirs are equal, so just go to the last dir
				for (int i = depth; i < vmDescriptorDirs.Length - 1; i++)
				{
					// In the example only "x" lies below the common part (the descriptor's file
					// name is excluded), so a single ".." is added.
					if (i > depth) 
					{
						relative +=  Path.DirectorySeparatorChar;
					}
					relative += "..";
				}

				// Appends the disk's remaining components, giving "..\d.vmdk" in the example. For
				// C:\vm\a.vmx and C:\vm\disks\d.vmdk no ".." is added and the result is
				// "disks\d.vmdk".
				for (int i = depth; i < virtualDiskDirs.Length; i++)
				{
					if (relative.Length != 0)
					{
						relative +=  Path.DirectorySeparatorChar;
					}
                    relative += virtualDiskDirs[i];
				}
			}

			return relative;
		}
	}
}
