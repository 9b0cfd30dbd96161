using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Process;
using Dravelin.SharedCore.Utils;
using Dravelin.Valmezo.Client.Gui.Main;
using Dravelin.Valmezo.Client.Tools.MigrationProcess;

namespace Dravelin.Valmezo.Client.Helpers
{
    /// <summary>
    /// Sends the e-mail notices of a conversion's start and end to the recipients set in the preferences,
    /// through MAPI or SMTP as the preferences say.
    /// </summary>
    static class EmailNotifier
    {
        #region Constants

        /// <summary>
        /// <see cref="UserSettings.NotificationMethod"/> value of MAPI; any other value is SMTP.
        /// </summary>
        private const int MapiNotificationMethod = 0;

        #endregion

        #region Public methods

        /// <summary>
        /// Notifies that a conversion has started.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="taskManager">The manager that runs the task.</param>
        public static void NotifyOnConversionStarted(MigrationTask task, MigrationTaskManager taskManager)
        {
            UserSettings settings = UserSettings.Current;
            // No notice goes when it is switched off or has no recipients.
            if (!settings.EmailEnableNotyfyOnStart || string.IsNullOrEmpty(settings.EmailToSendOnStart))
            {
                return;
            }

            // An empty subject setting falls back to the translated default; the step postfix of a
            // recurrent task is added either way.
            string subject = (string.IsNullOrEmpty(settings.EmailSubjForStart) ? Translator.GetString("Email_ConversionStarted") : settings.EmailSubjForStart) + TaskTypePostfix(task);
            StringBuilder body = new StringBuilder();
            body.AppendLine(subject);
            AppendTask(body, task);
            Send(settings.EmailToSendOnStart, subject, body.ToString(), false, null);
        }

        /// <summary>
        /// Notifies that a conversion has ended, with its report and, as the preferences say, the log.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="taskManager">The manager that has run the task.</param>
        public static void NotifyOnConversionFinished(MigrationTask task, MigrationTaskManager taskManager)
        {
            UserSettings settings = UserSettings.Current;
            if (!settings.EmailEnableNotyfyOnFinish || string.IsNullOrEmpty(settings.EmailToSendOnFinish))
            {
                return;
            }

            bool succeeded = task.Status == MigrationTaskStatus.Succeeded;
            string subject = (string.IsNullOrEmpty(settings.EmailSubjForFinish) ? Translator.GetString("Email_ConversionFinished") : settings.EmailSubjForFinish) + TaskTypePostfix(task);
            string body;
            // An HTML body needs both the advanced format and a save file: the report is written
            // to that file first, then read back as HTML.
            bool isBodyHtml = settings.EmailUseAdvancedReportMessageFormat && taskManager.SaveFileName != null;
            if (isBodyHtml)
            {
                XmlReportHelper.PrintMigrationToFile(taskManager.SaveFileName, taskManager);
                body = XmlReportHelper.PrepareHtml(taskManager.SaveFileName);
            }
            else
            {
                StringBuilder text = new StringBuilder();
                text.AppendLine(subject);
                AppendTask(text, task);
                text.AppendLine(Translator.GetString("Email_Status") + " " + Translator.GetString(task.Status));
                // Only the plain-text body of a failed task carries the errors.
                if (!succeeded)
                {
                    text.AppendLine(populateLog(taskManager));
                }
                body = text.ToString();
            }

            string[] attachments = null;
            // Whether the log goes depends on success or failure, and only an existing log file is
            // attached.
            if ((succeeded ? settings.EmailAttachSuccededLogs : settings.EmailAttachFailedLogs) && Log.File != null && File.Exists(Log.File))
            {
                // the message's attachments are deleted once sent, so a copy of the log goes
                string logCopy = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Log.File) + "-" + task.Id + Path.GetExtension(Log.File));
                // The copy's name holds the task id, e.g. app.log of task 7 becomes app-7.log in
                // the temp folder; an older copy of the same name is overwritten.
                File.Copy(Log.File, logCopy, true);
                attachments = new string[] { logCopy };
            }
            Send(settings.EmailToSendOnFinish, subject, body, isBodyHtml, attachments);
        }

        /// <summary>
        /// Gets the errors of the task's last run, one a line.
        /// </summary>
        /// <param name="taskManager">The manager that has run the task.</param>
        public static string populateLog(MigrationTaskManager taskManager)
        {
            StringBuilder log = new StringBuilder();
            List<MigrationLogItem>.Enumerator items = taskManager.MigrationLog.ItemsEnumerator;
            while (items.MoveNext())
            {
                // Messages are separated by line breaks with none after the last; an empty log
                // gives an empty string.
                if (log.Length > 0)
                {
                    log.AppendLine();
                }
                log.Append(items.Current.Exception.Message);
            }
            return log.ToString();
        }

        /// <summary>
        /// Gets the step of a recurrent task (" - step"), or an empty string for another task.
        /// </summary>
        /// <param name="task">The task.</param>
        public static string TaskTypePostfix(MigrationTask task)
        {
            if (!task.RecurrentTask)
            {
                return string.Empty;
            }
            // The initial step is tested before the final one, so a task with both flags is
            // reported as initial.
            if (task.RecurrentInitialStep)
            {
                return " - " + Translator.GetString("Email_InitialStep");
            }
            if (task.RecurrentFinalStep)
            {
                return " - " + Translator.GetString("Email_FinalStep");
            }
            return " - " + Translator.GetString("Email_IntermediateStep");
        }

        #endregion

        #region Private methods

        private static void AppendTask(StringBuilder text, MigrationTask task)
        {
            // Each tab in the task's text starts a new line labelled as the target, e.g. "A\tB"
            // gives a source line with A and a target line with B.
            text.AppendLine(Translator.GetString("Email_Source") + " " + MigrationManager.TaskToString(task).Replace("\t", Environment.NewLine + Translator.GetString("Email_Target") + " "));
            // The time is when the notice is built, in local time.
            text.AppendLine(Translator.GetString("Email_Time") + " " + DateTime.Now);
        }

        private static void Send(string recipients, string subject, string body, bool isBodyHtml, string[] attachments)
        {
            UserSettings settings = UserSettings.Current;
            // Recipients may be separated by ';' or ','; empty entries are dropped, so "a@x;;b@y,"
            // gives two addresses.
            string[] toAddresses = recipients.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
            Log.InfoFormat("Sending the notice \"{0}\" to {1}", subject, recipients);
            if (settings.NotificationMethod == MapiNotificationMethod)
            {
                MapiMessage message = new MapiMessage();
                message.toAddresses = toAddresses;
                message.subject = subject;
                message.body = body;
                message.pathToAttachments = attachments;
                // Only the temporary log copy is ever attached, so deleting attachments after
                // sending leaves the real log in place.
                message.deleteLogs = attachments != null;
                MapiHelper.Instance().SendMessage(message);
            }
            else
            {
                SmtpMessage message = new SmtpMessage();
                message.host = settings.SmtpHost;
                message.port = settings.SmtpPort;
                message.username = settings.SmtpUsername;
                message.password = settings.SmtpPassword;
                message.fromAddress = settings.SmtpAddress;
                message.toAddresses = toAddresses;
                message.subject = subject;
                message.body = body;
                message.isBodyHtml = isBodyHtml;
                message.pathToAttachments = attachments;
                message.deleteLogs = attachments != null;
                SmtpHelper.Instance().SendMessage(message);
            }
        }

        #endregion
    }
}
