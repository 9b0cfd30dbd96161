/*
 * Keeps a client executable running: every 30 seconds it checks whether the client is running and,
 * if not, starts it in batch mode when a recorded start time falls inside the current check window
 * and that entry's save file exists. Main either handles the /stop switch or enters an endless
 * loop that advances the window, then calls ClientRunning, NeedStartClient and StartClient in that
 * order. The window fields carry state from the loop into those methods. Exceptions escaping the
 * loop are appended to a log beside the executable, and the process ends.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;

namespace Dravelin.Valmezo.Scheduler
{
    class Program
    {
        #region private static readonly fields
        
        private static readonly string SaveFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zalvitec", "vConverter", "Saves");
        private static readonly string StartInfoFile = Path.Combine(SaveFolder, "start.hmb");
        private static readonly string ClientProcessName = "vcclient.exe";
        /// <summary>
        /// Milliseconds; used both as the sleep between checks and as the width of each check
        /// window.
        /// </summary>
        private static readonly int CheckInterval = 30000;

        #endregion

        #region private fields

        private DateTime beginCheckDateTime = DateTime.MinValue;
        private DateTime endCheckDateTime = DateTime.MinValue;
        
        #endregion

        #region public properties

        public DateTime BeginCheckDateTime
        {
            get { return this.beginCheckDateTime; }
            set { this.beginCheckDateTime = value; }
        }

        public DateTime EndCheckDateTime
        {
            get { return this.endCheckDateTime; }
            set { this.endCheckDateTime = value; }
        }

        #endregion

        private static void Main(string[] args)
        {
            Program p = new Program();

            // Only the first argument is examined, case-insensitively; anything else falls through
            // to the watch loop.
            if (args != null && args.Length > 0 && args[0].ToLower() == "/stop")
            {
                // delete machine registry key
                try
                {
                    // If a key is missing, OpenSubKey returns null and the resulting exception is
                    // swallowed, so the kill step still runs.
                    Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software").OpenSubKey("Dravelin", true).DeleteSubKeyTree("Valmezo");
                }
                catch (Exception)
                {
                    // don't care
                }

                // kill all scheduler processes
                Process[] processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
                foreach (Process process in processes)
                {
                    // Skips the current process so the stop command does not kill itself.
                    if (process.Id != Process.GetCurrentProcess().Id)
                        process.Kill();
                }
                return;
            }

            try
            {
                // If not Running check each 30 seconds if client is not running and try to start him
                if (!p.Running)
                {
                    // Seeds the window so the first pass covers the interval from now to 30
                    // seconds later.
                    p.EndCheckDateTime = DateTime.Now;

                    while (true)
                    {
                        // Each window starts where the previous one ended, so consecutive windows
                        // meet without gaps even when sleep and work add drift.
                        p.BeginCheckDateTime = p.EndCheckDateTime;
                        p.EndCheckDateTime = DateTime.Now.AddMilliseconds(CheckInterval);
                        if (!p.ClientRunning)
                            if (p.NeedStartClient())
                                p.StartClient();

                        System.Threading.Thread.Sleep(CheckInterval);
                    }
                }
            }
            catch (Exception ex)
            {                
                using (StreamWriter w = File.AppendText(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "vcscheduler.log")))
                {
                    w.WriteLine("[{0}] {1}", DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss"), ex);
                    if (ex is Win32Exception)
                        w.WriteLine("Win32 error code: {0}", ((Win32Exception)ex).NativeErrorCode);
                }
            }
        }

        #region private properties

        /// <summary>
        /// The lookup includes this process, so more than one match means another instance exists;
        /// a second launch then skips the loop and exits.
        /// </summary>
        private bool Running
        {
            get
            {
                Process[] pr = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
                return (pr != null && pr.Length > 1);
            }
        }

        private bool ClientRunning
        {
            get
            {
                // Process names carry no extension, so it is stripped before the lookup.
                Process[] pr = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(ClientProcessName));
                return (pr != null && pr.Length > 0);
            }
        }

        #endregion private properties

        #region private methods

        private void StartClient()
        {
            // The window start is passed as yyyyMMddHHmm, so seconds are dropped.
            Process.Start(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), ClientProcessName), "/batch " + this.beginCheckDateTime.ToString("yyyyMMddHHmm"));
        }

        private bool NeedStartClient()
        {
            if (File.Exists(StartInfoFile))
            {
                try
                {
                    // FileShare.ReadWrite allows reading while another process holds the file open
                    // for writing.
                    using (FileStream sr = File.Open(StartInfoFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        BinaryFormatter bf = new BinaryFormatter();
                        bf.Binder = new Dravelin.SharedCore.Serialization.ToSnowballDeserializationBinder();
                        // Keys are cast to int and values to DateTime; an InvalidCastException is
                        // not caught here and reaches Main's handler.
                        Hashtable migStartedTimes = (Hashtable)bf.Deserialize(sr);
                        foreach (DictionaryEntry de in migStartedTimes)
                        {
                            int index = (int)de.Key;
                            DateTime ttimestamp = (DateTime)de.Value;
                            // The window is open at its start and closed at its end, so a
                            // timestamp equal to the boundary counts only once.
                            if (ttimestamp > this.beginCheckDateTime && ttimestamp <= this.endCheckDateTime)
                            {
                                // host save exists and started in check range
                                string saveFile = Path.Combine(SaveFolder, string.Format("{0:00000000}b.hmb", index));
                                // Index 42 maps to 00000042b.hmb; the first match with an existing
                                // file returns.
                                if (File.Exists(saveFile))
                                    return true;
                            }
                        }
                    }
                }
                catch (System.Runtime.Serialization.SerializationException)
                {
                    // don't care
                }
                catch (UnauthorizedAccessException)
                {
                    // don't care
                }
                catch (IOException)
                {
                    // don't care
                }
            }
            // A missing file, unreadable or malformed data, or no matching entry all mean no
            // start.
            return false;
        }
        #endregion private methods
    }
}
