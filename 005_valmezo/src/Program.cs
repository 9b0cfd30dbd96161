/*
 * Entry point for the Valmezo client. It sets up logging and global exception handlers, refuses to
 * start without administrator rights, and reads an optional /batch start time. When no other
 * instance is running, it shows a splash screen in interactive mode, checks the license through
 * CheckActivation and runs the main form. When another instance exists, an interactive launch
 * brings that instance's window forward instead. Both the unhandled-exception path and the normal
 * end remove the local share user accounts, and application exit starts the scheduler process
 * unless the client is in batch mode.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.Valmezo.Client.Gui.Common;
using Dravelin.Valmezo.Client.Gui.Common.Forms;
using Dravelin.Valmezo.Client.Gui.Main;
using Dravelin.Valmezo.Client.Gui.Main.License;
using Dravelin.Valmezo.Client.Helpers;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Tools;
using Dravelin.SharedCore.Tools.Implementation;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Forms;



namespace Dravelin.Valmezo.Client
{
    /// <summary>
    /// Contains the main Valmezo application logic.
    /// </summary>
    static class Program
    {
        #region Constants and Fields

        /// <summary>
        /// Executable file name of the scheduler; the process lookup strips the extension because
        /// process names have none.
        /// </summary>
        static readonly string SchedulerProcessName = "vcscheduler.exe";
        /// <summary>
        /// Set only by ParseCommandLine; batch mode skips the splash screen, the window restore of
        /// another instance and the scheduler launch.
        /// </summary>
        private static bool batch = false;
        /// <summary>
        /// Holds MinValue until ParseCommandLine sets it to the current time or to the parsed
        /// /batch time; passed to MainForm.
        /// </summary>
        private static DateTime startDateTime = DateTime.MinValue;
        /// <summary>
        /// Stays null until activation succeeds, so error boxes shown before that have no owner
        /// window.
        /// </summary>
        public static Form mainForm = null;

        #endregion

        #region Main

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Logging starts before the handlers and the admin check, so that a refused start is
            // still recorded.
            LogClientStart();


            // These handlers cover exceptions raised on any thread (AppDomain) and on the UI
            // thread (Application.ThreadException).
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            Application.ThreadException += OnThreadException;
            Application.ApplicationExit += OnApplicationExit;

            if (!UserCredentials.IsCurrentUserAdmin())
            {
                string message = Translator.GetString("ME_UserNotAdministrator");

                Log.Fatal(message);
                InvMessageBox.ShowError(mainForm, message);
                return;
            }

            // The list includes this process, so a length of 1 means no other instance is running.
            Process[] processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);

            ParseCommandLine(args);

            if (processes.Length == 1)
            {
                if (!batch)
                {
                    Helpers.SplashScreenProvider.ShowSplashScreen();
                }


                InvApplication.UserSettings = UserSettings.Current;
                if (CheckActivation())
                {
                    // The form is created topmost so it appears above other windows after the
                    // splash screen; OnMainFormLoad turns TopMost off once the form has loaded.
                    mainForm = new MainForm(batch, startDateTime);
                    mainForm.TopMost = true;
                    mainForm.Load += OnMainFormLoad;
                    Helpers.SplashScreenProvider.HideSplashScreen();
                    Application.Run(mainForm);
                }

                // Runs after the message loop ends or after activation is refused, so the local
                // share accounts are removed in either case.
                LocalShareUserAccount.RemoveAllUserShares();
                LocalShareUserAccount.RemoveAccount();
            }
            else if (!batch)
            {
                // If other instance is already running we just show 
                // it on top for user and then quit. This is work around to
                // minimized app support when we have tray icon only.

                IntPtr handle = processes[0].MainWindowHandle;
                // Minimizing and then restoring raises the other instance's window.
                // ShowWindowAsync posts the request without waiting for that process.
                ShowWindowAsync(handle, ShowWindowCommand.ShowMinimized);
                ShowWindowAsync(handle, ShowWindowCommand.Restore);
            }


            LogClientFinish();
        }



        private static void OnMainFormLoad(object sender, EventArgs e)
        {
            ((MainForm)(sender)).TopMost = false;
        }
        #endregion

        #region Application level events handling

        /// <summary>
        /// Shared end path for exceptions: hides any splash screen so the error box is visible,
        /// logs the exception, shows a generic translated error and ends the message loop.
        /// </summary>
        static void HandleFatalError(Exception ex)
        {
            Helpers.SplashScreenProvider.HideSplashScreen();

            Log.Fatal(ex);
            InvMessageBox.ShowError(mainForm, Translator.GetString("ME_UnhandledException"));
            Application.Exit();
        }

        static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The runtime normally terminates the process after this handler returns, so the share
            // accounts are removed before any message box is shown.
            LocalShareUserAccount.RemoveAllUserShares();
            LocalShareUserAccount.RemoveAccount();

            // ExceptionObject need not be an Exception; in that case its ToString text is logged
            // instead.
            Exception ex = e.ExceptionObject as Exception;
            if (ex == null)
            {
                Helpers.SplashScreenProvider.HideSplashScreen();

                Log.Fatal(e.ExceptionObject != null ? e.ExceptionObject.ToString() : null);
                InvMessageBox.ShowError(mainForm, Translator.GetString("ME_UnhandledException"));
                Application.Exit();
                return;
            }

            HandleFatalError(ex);
        }

        static void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            HandleFatalError(e.Exception);
        }

        static void OnApplicationExit(object sender, EventArgs e)
        {
            TryToRunScheduler();
        }

        #endregion

        #region Command line parsing

        /// <summary>
        /// Batch mode needs exactly two arguments: /batch followed by a 12-digit yyyyMMddHHmm time.
        /// An unparsable time turns batch mode off but leaves startDateTime at the current time.
        /// </summary>
        static void ParseCommandLine(string[] args)
        {
            startDateTime = DateTime.Now;
            if (args != null && args.Length == 2)
            {
                // client /batch yyyyMMddHHmm
                batch = args[0] == "/batch";
                if (batch)
                {
                    try
                    {
                        // A null format provider makes ParseExact use the current culture.
                        startDateTime = DateTime.ParseExact(args[1], "yyyyMMddHHmm", null);
                    }
                    catch (FormatException)
                    {
                        batch = false;
                    }
                }
            }
        }

        /// <summary>
        /// Called on application exit. In interactive mode it starts the scheduler from the
        /// executable directory unless a process with that name is already running. Launch failures
        /// are only logged.
        /// </summary>
        static void TryToRunScheduler()
        {
            if (batch)
            {
                return;
            }

            Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(SchedulerProcessName));

            if (processes != null && processes.Length > 0)
            {
                return;
            }

            try
            {
                Process.Start(Path.Combine(InvApplication.ExecutableDirectory, SchedulerProcessName));
            }
            catch (Win32Exception e)
            {
                Log.ErrorFormat("Failed to run scheduler: {0}", e);
            }
            catch (FileNotFoundException e)
            {
                Log.ErrorFormat("Failed to run scheduler: {0}", e);
            }
        }


        #endregion

        #region Logs
        
        /// <summary>
        /// Initializes the log manager and writes one multi-line startup record with version,
        /// machine and user details. It then routes all Trace output to a LogListener only.
        /// </summary>
        private static void LogClientStart()
        {
            Dravelin.Valmezo.Client.Helpers.LogsManager.Init();
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("Client application started");
            builder.AppendLine(string.Format("    Product version: {0}", Application.ProductVersion));
            builder.AppendLine(string.Format("    Machine name: {0}", Environment.MachineName));
            builder.AppendLine(string.Format("    OS version: {0}", Environment.OSVersion));
            builder.AppendLine(string.Format("    User domain name: {0}", Environment.UserDomainName));
            builder.AppendLine(string.Format("    Username: {0}", Environment.UserName));
            // Trim removes the final line break added by AppendLine.
            Log.InfoFormat(builder.ToString().Trim());
            Trace.Listeners.Clear();
            Trace.Listeners.Add(new LogListener());
        }

        private static void LogClientFinish()
        {
            // Flushes the first trace listener, which is the LogListener added at startup, before
            // the closing log record.
            Trace.Listeners[0].Flush();
            Log.InfoFormat("Client application finished");
        }
        
        #endregion

        #region Licensing

        static bool TrialOnVm()
        {
            try
            {
                ClientLicenseInformation info = (ClientLicenseInformation)InvApplication.ProductActivator.GetLicenseInfo();

                if (Dravelin.SharedCore.License.VmRunningChecker.OnVmRunning() && (info.RestrictionMask & LicenseEnums.LicenseRestrictionMask.TrialLicenseType) ==
                        LicenseEnums.LicenseRestrictionMask.TrialLicenseType)
                {
                    // Trial license over VM
                    return true;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when running on a VM under a trial license, or when reading the license
        /// fails; otherwise returns false. The trial test checks the TrialLicenseType bit of the
        /// restriction mask.
        /// </summary>
        static bool TrialOnVM()
        {
            try
            {
                ClientLicenseInformation info = (ClientLicenseInformation)InvApplication.ProductActivator.GetLicenseInfo();

                if (Dravelin.SharedCore.License.VmRunningChecker.OnVmRunning() && (info.RestrictionMask & LicenseEnums.LicenseRestrictionMask.TrialLicenseType) ==
                        LicenseEnums.LicenseRestrictionMask.TrialLicenseType)
                {
                    // Trial license over VM
                    return true;
                }
            }
            catch
            {
                // There are errors with license, must be trial over VM
                return true;
            }

            return false;
        }

        /// <summary>
        /// Installs a ValmezoActivator as the application-wide activator and decides whether the
        /// main form may start. Returns false when an expiry dialog is cancelled, when a VM trial
        /// is detected after that dialog, or when the license service is not running.
        /// </summary>
        static bool CheckActivation()
        {
            Exception error=null;
            try
            {                
                ValmezoActivator valmezoActivator=new ValmezoActivator();

                InvApplication.ProductActivator = valmezoActivator;

                // This first license read can throw InvException, which the outer catch handles;
                // the inner block reads the info again for the migration checks.
                valmezoActivator.GetLicenseInfo();

                // Performing migration license check
                try
                {
                    ClientLicenseInformation licenseInformation = (ClientLicenseInformation)InvApplication.ProductActivator.GetLicenseInfo();

                    // Both refusals in this block throw a Failed activation error, so that the
                    // inner catch shows the expiry dialog.
                    if (TrialOnVM())
                        throw new Dravelin.SharedCore.License.ProductActivationException(Translator.GetString("LicenseServerResponseCode_ProductActivation_NoMigrationsLeft"),SharedCore.License.Enums.LicenseServerResponseCode.Failed);


                    // The migration count is limited only when the RestrictMigrationCount bit is
                    // set; in that case zero remaining migrations is refused.
                    if ((licenseInformation.RestrictionMask & LicenseEnums.LicenseRestrictionMask.RestrictMigrationCount) == LicenseEnums.LicenseRestrictionMask.RestrictMigrationCount)
                    {                        
                        if (licenseInformation.MigrationsCountLeft == 0)
                            throw new Dravelin.SharedCore.License.ProductActivationException(Translator.GetString("LicenseServerResponseCode_ProductActivation_NoMigrationsLeft"),SharedCore.License.Enums.LicenseServerResponseCode.Failed);
                    }

                }
                catch (Dravelin.SharedCore.License.ProductActivationException pe)
                {                    
                    // After the dialog is accepted and TrialOnVM is false, control falls through
                    // with error still null, so the method returns true.
                    if (pe.ErrorCode == SharedCore.License.Enums.LicenseServerResponseCode.Failed)
                    {
                        Helpers.SplashScreenProvider.HideSplashScreen();

                        string message = Dravelin.SharedCore.License.VmRunningChecker.OnVmRunning() ? Translator.GetString("Trial_Expired_VM")
                                                                                                    : Translator.GetString("Trial_Expired");
                        TrialPeriodExpiredDialog dlg = new TrialPeriodExpiredDialog(message);
                        dlg.Initialize();

                        if (dlg.ShowDialog() == DialogResult.Cancel || TrialOnVM())
                            return false;
                    }
                }
            }
            catch (InvException ie)
            {
                if (ie is Dravelin.SharedCore.License.ProductActivationException)
                {
                    Dravelin.SharedCore.License.ProductActivationException pe = ie as Dravelin.SharedCore.License.ProductActivationException;

                    // Failed errors, and NotStarted errors while running on a VM, show the expiry
                    // dialog; its text is the VM-specific one when running on a VM.
                    if (pe.ErrorCode == SharedCore.License.Enums.LicenseServerResponseCode.Failed ||
                        (Dravelin.SharedCore.License.VmRunningChecker.OnVmRunning() && pe.ErrorCode == SharedCore.License.Enums.LicenseServerResponseCode.NotStarted))
                    {
                        Helpers.SplashScreenProvider.HideSplashScreen();

                        string resMessage=Dravelin.SharedCore.License.VmRunningChecker.OnVmRunning() ? Translator.GetString("Trial_Expired_VM")
                                                                                                    : Translator.GetString("Trial_Expired");

                        TrialPeriodExpiredDialog dlg = new TrialPeriodExpiredDialog(resMessage);
                        dlg.Initialize();

                        if (dlg.ShowDialog() == DialogResult.Cancel || TrialOnVM())
                            return false;

                        return true;
                    }
                    else if (pe.ErrorCode == SharedCore.License.Enums.LicenseServerResponseCode.NotStarted)
                    {
                        // NotStarted while not on a VM leads to the license-service dialog, wired
                        // to the support handler, and startup stops.
                        Helpers.SplashScreenProvider.HideSplashScreen();
                        LicenseServiceIsNotRunningDialog dlg = new LicenseServiceIsNotRunningDialog(new EventHandler(MainForm.OnToolSupportClicked));

                        dlg.Initialize();
                        dlg.ShowDialog();

                        return false;

                    }
                }
                
                // Any other InvException, including other activation codes, leads to the generic
                // License_Failed dialog below.
                error = ie;
            }

            if (error == null)
                return true;

            Helpers.SplashScreenProvider.HideSplashScreen();

            string message1 = Translator.GetString("License_Failed");
            // The {error} placeholder in the translated text is replaced by the exception message.
            message1 = message1.Replace("{error}", error.Message);

            TrialPeriodExpiredDialog dlg1 = new TrialPeriodExpiredDialog(message1);
            dlg1.Initialize();

            if (dlg1.ShowDialog() == DialogResult.Cancel || TrialOnVm())
                return false;
            
            return true;
        }

        #endregion

        #region PInvoke

        /// <summary>
        /// Values match the Win32 ShowWindow command codes; several names are aliases for one code,
        /// such as ShowNormal and Normal.
        /// </summary>
        private enum ShowWindowCommand
        {
            Hide = 0,
            ShowNormal = 1,
            Normal = 1,
            ShowMinimized = 2,
            ShowMaximized = 3,
            Maximize = 3,
            ShowActivate = 4,
            Show = 5,
            Minimize = 6,
            ShowNoActive = 7,
            ShowNA = 8,
            Restore = 9,
            ShowDefault = 10,
            ForceMinimize = 11,
            Max = 11
        }

        [DllImport("user32.dll")]
        static extern bool ShowWindowAsync(IntPtr handle, ShowWindowCommand command);

        #endregion
    }
}
