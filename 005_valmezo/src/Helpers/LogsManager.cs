using System;
using System.IO;
using System.Text;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Protocols;
using Dravelin.Valmezo.Client.Common.Exceptions;
using ICSharpCode.SharpZipLib.Zip;

namespace Dravelin.Valmezo.Client.Helpers
{
    /// <summary>
    /// The logs of the client (Log.File) and of its tools (the vUtils log folder): where they are,
    /// packing them into one archive for support, and clearing them.
    /// </summary>
    internal static class LogsManager
    {
        /// <summary>
        /// Starts the tools' log tracer in the user's application data folder.
        /// </summary>
        public static void Init()
        {
            InvProtocol.InitializeLogTracer(InvProtocol.InvSharedLogPlacement.EvmcStyle, InvApplication.Company, InvApplication.Product, string.Empty);
        }

        /// <summary>
        /// Gets the folder of the tools' logs.
        /// </summary>
        public static string LogsFolderFullPath
        {
            get
            {
                // A 260-character buffer with its capacity passed. Every access queries the path
                // again.
                StringBuilder path = new StringBuilder(260);
                InvProtocol.GetLogFolderPath(path, path.Capacity);
                return path.ToString();
            }
        }

        /// <summary>
        /// Packs the client's log and the tools' logs into a zip archive.
        /// </summary>
        /// <returns>the full path of the archive</returns>
        public static string PrepareLogsToSend()
        {
            // The name uses local time to the second. Two calls in the same second produce the
            // same path, and File.Create overwrites the earlier archive.
            string archive = Path.Combine(InvApplication.LocalApplicationDataPath, string.Format("Logs_{0:yyyyMMdd_HHmmss}.zip", DateTime.Now));
            try
            {
                using (ZipOutputStream zip = new ZipOutputStream(File.Create(archive)))
                {
                    if (!string.IsNullOrEmpty(Log.File) && File.Exists(Log.File))
                    {
                        AddFile(zip, Log.File, Path.GetFileName(Log.File));
                    }
                    if (Directory.Exists(LogsFolderFullPath))
                    {
                        foreach (string file in Directory.GetFiles(LogsFolderFullPath))
                        {
                            // The tools' logs go under "Tools/", so their names cannot clash with
                            // the client log at the root. Only top-level files in the folder are
                            // packed.
                            AddFile(zip, file, "Tools/" + Path.GetFileName(file));
                        }
                    }
                }
            }
            catch (IOException e)
            {
                throw new HmbException("Failed to prepare the logs", e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new HmbException("Failed to prepare the logs", e);
            }
            Log.InfoFormat("Logs are packed into {0}", archive);
            return archive;
        }

        /// <summary>
        /// Deletes the tools' logs and empties the client's log.
        /// </summary>
        /// <returns>true when every log was cleared</returns>
        public static bool ClearLogs()
        {
            try
            {
                if (Directory.Exists(LogsFolderFullPath))
                {
                    // The first file that cannot be deleted ends the method with false, and the
                    // remaining files stay.
                    foreach (string file in Directory.GetFiles(LogsFolderFullPath))
                    {
                        File.Delete(file);
                    }
                }
                if (!string.IsNullOrEmpty(Log.File) && File.Exists(Log.File))
                {
                    // The client log is truncated in place rather than deleted. ReadWrite sharing
                    // lets this open coexist with another handle that allows writing.
                    using (new FileStream(Log.File, FileMode.Truncate, FileAccess.Write, FileShare.ReadWrite))
                    {
                    }
                }
            }
            catch (IOException e)
            {
                Log.Error("Failed to clear the logs", e);
                return false;
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Error("Failed to clear the logs", e);
                return false;
            }
            // Logged after truncation, so this line is written into the emptied log.
            Log.Info("Logs are cleared");
            return true;
        }

        private static void AddFile(ZipOutputStream zip, string file, string entryName)
        {
            // The entry keeps the file's last write time rather than the packing time.
            zip.PutNextEntry(new ZipEntry(entryName) { DateTime = File.GetLastWriteTime(file) });
            // Delete and ReadWrite sharing let files that another handle still holds open be read.
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                stream.CopyTo(zip);
            }
            zip.CloseEntry();
        }
    }
}
