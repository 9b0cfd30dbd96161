/*
 * Checks DiskImage and VirtualDiskDriver: images mount read-only or writable, their mount info is
 * read back, one is unmounted while another stays mounted, a lookup works among twelve mounts, and
 * failures show as Win32Exception native codes or InvalidOperationException messages. Each test
 * loads the driver from libvcdisk.so beside the test assembly and unloads it in finally, so no
 * test leaves it loaded for the next. Every test instance gets its own temp folder, made in the
 * constructor and removed with its files in Dispose.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Dravelin.Shared.Tools.Mount;
using Xunit;

namespace Valmezo.Tests.Mount
{
	/// <summary>
	/// Mounts image files of the test's through the virtual-disk driver, whose stand-in (stubs/vcdisk, bin/libvcdisk.so)
	/// is also the driver file that it loads from.
	/// </summary>
	public class DiskImageTests : IDisposable
	{
		/// <summary>
		/// Win32 ERROR_FILE_NOT_FOUND, expected both for a missing image and for a missing driver
		/// file.
		/// </summary>
		private const int FileNotFound = 2;

		private readonly string folder = Path.Combine(Path.GetTempPath(), "vcmount-" + Guid.NewGuid().ToString("N"));

		private static string DriverFile { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libvcdisk.so"); } }

		public DiskImageTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		private string Image(string name)
		{
			string path = Path.Combine(folder, name);
			// The image content is never asserted on; the file only has to exist.
			File.WriteAllBytes(path, new byte[4096]);
			return path;
		}

		[Fact]
		public void MountsImagesListsThemAndUnmountsOne()
		{
			VirtualDiskDriver.Load(DriverFile);
			try
			{
				DiskImage first = DiskImage.Mount(Image("first.img"), true);
				DiskImage second = DiskImage.Mount(Image("second disk.vhd"), false);

				MountedDiskInfo info = first.GetMountInfo();
				Assert.Equal(Path.Combine(folder, "first.img"), info.ImagePath);
				Assert.True(info.ReadOnly);
				// Single fails unless exactly one volume GUID is reported for the image.
				Assert.NotEqual(Guid.Empty, Assert.Single(info.VolumeGuids));
				Assert.False(second.GetMountInfo().ReadOnly);

				first.Unmount(false);
				Assert.False(first.Mounted);
				Assert.Equal("image is not mounted", Assert.Throws<InvalidOperationException>(() => first.GetMountInfo()).Message);
				Assert.Equal(Path.Combine(folder, "second disk.vhd"), second.GetMountInfo().ImagePath);
			}
			finally
			{
				VirtualDiskDriver.Unload();
			}
		}

		[Fact]
		public void FindsAnImageInAListLongerThanTheFirstBuffer()
		{
			VirtualDiskDriver.Load(DriverFile);
			try
			{
				// Looking up image-0 must still succeed when the mount list holds twelve entries.
				DiskImage[] images = Enumerable.Range(0, 12).Select(n => DiskImage.Mount(Image("image-" + n + ".img"), true)).ToArray();

				Assert.Equal(Path.Combine(folder, "image-0.img"), images[0].GetMountInfo().ImagePath);
			}
			finally
			{
				VirtualDiskDriver.Unload();
			}
		}

		[Fact]
		public void MountingAMissingFileFails()
		{
			VirtualDiskDriver.Load(DriverFile);
			try
			{
				Win32Exception error = Assert.Throws<Win32Exception>(() => DiskImage.Mount(Path.Combine(folder, "missing.img"), true));

				Assert.Equal(FileNotFound, error.NativeErrorCode);
			}
			finally
			{
				VirtualDiskDriver.Unload();
			}
		}

		[Fact]
		public void NothingMountsUntilTheDriverIsLoaded()
		{
			// A failed Load leaves the driver not loaded, so mounting and unloading both throw
			// InvalidOperationException afterwards.
			Assert.Equal(FileNotFound, Assert.Throws<Win32Exception>(() => VirtualDiskDriver.Load(Path.Combine(folder, "missing.sys"))).NativeErrorCode);

			Assert.Equal("driver not loaded", Assert.Throws<InvalidOperationException>(() => DiskImage.Mount(Image("image.img"), true)).Message);
			Assert.Throws<InvalidOperationException>(() => VirtualDiskDriver.Unload());
		}
	}
}
