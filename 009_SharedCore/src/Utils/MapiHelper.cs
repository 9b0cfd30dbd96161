/*
 * Sends e-mail through Extended MAPI on a background thread. Callers get the single instance from
 * Instance, which also creates the static queue and its synchronized wrapper. They hand messages
 * to SendMessage, which queues them and starts the BackgroundWorker when it is idle. Each worker
 * run initializes MAPI, logs on to the default profile, drains the queue one message at a time and
 * uninitializes MAPI. On completion the worker is started again if the run succeeded and messages
 * are still queued, with SendMessage and OnCompleted both working under the queue's SyncRoot lock.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Collections;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32;
using Dravelin.SharedCore.Common;
using MAPI33;
using MAPI33.Helpers;

namespace Dravelin.SharedCore.Utils
{
    /// <summary>
    /// Provides helper methods to deal with Message Application Programming Interface.
    /// </summary>
	public class MapiHelper
	{
		/// <summary>
		/// Created lazily in Instance; the queue fields are static as well, so every caller shares
		/// one queue.
		/// </summary>
		static MapiHelper mapiHelper;
		BackgroundWorker backgroundWorker;
		static Queue messageQueue;
		static Queue syncMessageQueue;

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern bool LogonUser(String lpszUsername, String lpszDomain, String lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);
		/// <summary>
		/// Only wires the worker events; the message queues are created in Instance, not here.
		/// </summary>
		internal MapiHelper()
		{
			backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += new DoWorkEventHandler(OnDoWork);
			backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnCompleted);
		}

        /// <summary>
        /// Provides <see cref="MapiHelper"/> instance.
        /// </summary>
		public static MapiHelper Instance()
		{
			// The first call creates the helper and the queues together; later calls return the
			// same objects.
			if(mapiHelper == null)
			{
				mapiHelper = new MapiHelper();
				messageQueue = new Queue();
				//Synchronize queue by object lock
				syncMessageQueue = Queue.Synchronized(messageQueue);
			}

			return mapiHelper;
		}

        /// <summary>
        /// Adds specified message to the message queue.
        /// </summary>
		public void SendMessage(MapiMessage msg)
		{
			// The enqueue and the IsBusy check run under the same lock that OnCompleted takes, so
			// the two places never start the worker at the same moment.
			lock(syncMessageQueue.SyncRoot)
			{
				syncMessageQueue.Enqueue(msg);

				if (!backgroundWorker.IsBusy)
				{
					backgroundWorker.RunWorkerAsync();
				}
			}
		}

		/// <summary>
		/// Reports success by comparing the current Windows identity name before and after
		/// Impersonate, so it returns false when the token belongs to the account already running
		/// the code.
		/// </summary>
		private bool ImpersonateLoggedOnUser(IntPtr logonToken)
		{
			string prevname = WindowsIdentity.GetCurrent().Name;

			WindowsIdentity wi = new WindowsIdentity(logonToken);
			wi.Impersonate();

			string newname = WindowsIdentity.GetCurrent().Name;

			return prevname != newname;
		}

		private void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			lock(syncMessageQueue.SyncRoot)
			{
				// e.Error is tested first because reading e.Result throws when the worker ended
				// with an exception. The worker restarts only after a run that returned true while
				// messages remain queued.
				if(e.Error == null && (bool)e.Result && syncMessageQueue.Count > 0 && !backgroundWorker.IsBusy)
				{
					backgroundWorker.RunWorkerAsync();
				}
			}

			// After a failed run the worker is not restarted, so queued messages wait until the
			// next SendMessage call starts it.
			if(e.Error != null)
			{
                Log.ErrorFormat("Sending message failed: {0}", e.Error.Message);
                return;
            }
		}

		private void OnDoWork(object sender, DoWorkEventArgs e)
		{
            // This bool becomes e.Result, which OnCompleted reads to decide whether to run again.
            e.Result = SendMapiMessage();
		}

        /// <summary>
        /// Sends MAPI message.
        /// </summary>
        private bool SendMapiMessage()
		{
			try
			{
				// Only MapiException is caught below. Any other exception ends the run and reaches
				// OnCompleted as e.Error, while the finally block still uninitializes MAPI.
				MapiInit();
				IMAPISession mapiSession = GetMapiSession();
				using(mapiSession)
				{
					SendReply(mapiSession);
				}
				return true;
			}
            catch (MapiException e)
            {
                Log.Error("Mapi error, " + e.Message);
                return false;
            }
			finally
			{
				MAPI.Uninitialize();
			}
		}

        /// <summary>
        /// MAPI subsystem initialization.
        /// </summary>
        private void MapiInit()
        {
            MAPIINIT mapiInitalise = new MAPIINIT();
            mapiInitalise.Flag = MAPIINIT.FLAGS.NO_COINIT | MAPIINIT.FLAGS.NT_SERVICE;
            mapiInitalise.Version = MAPIINIT.VERSIONS.DEFAULT;
            Error err = MAPI.Initialize(mapiInitalise);
            if (err != Error.SUCCESS)
            {
                Log.Warn("Mapi error: " + err.ToString());
                throw new MapiException("Mapi Initialize exception", err);
            }
        }

        private static IMAPISession GetMapiSession()
        {
            IMAPISession session;
            // Logs on with the default profile and no window handle. A non-success code becomes a
            // MapiException, which SendMapiMessage turns into a false result.
            Error err = MAPI.LogonEx(IntPtr.Zero, null, null,
                MAPI.FLAGS.EXTENDED | MAPI.FLAGS.USE_DEFAULT | MAPI.FLAGS.NT_SERVICE, out session);
            if (err != Error.SUCCESS)
            {
                Log.Error("Mapi error: " + err.ToString());
                throw new MapiException("Mapi LogonEx exception", err);
            }
            return session;
        }

        private void SendReply(IMAPISession session)
		{
			MapiMessage mapiMessage;
			string[] errorEmails = null;

			// Messages are dequeued one at a time, so a message queued while this loop runs is
			// sent in the same run.
			while(syncMessageQueue.Count > 0)
			{
				mapiMessage = (MapiMessage)syncMessageQueue.Dequeue();
				try
				{
					Message.Send(Message.SendFlags.Default, session,
						mapiMessage.toAddresses, null, null,
						mapiMessage.subject, mapiMessage.body,
						mapiMessage.pathToAttachments, out errorEmails);

					if(errorEmails.Length > 0)
					{
						StringBuilder stb = new StringBuilder("Send problems: ");
						foreach(string err in errorEmails)
							stb.AppendLine(err);
						Log.Error(stb.ToString());
					}
					else
					{
						Log.Info("Sending message completed.");
						// Waits 500 ms after each message that reported no failed recipients
						// before taking the next one.
						System.Threading.Thread.Sleep(500);
					}
				}
                catch (MapiException mapiExc)
                {
                    Log.Error(mapiExc);
                }
                catch (MAPI33Exception me)
                {
                    Log.Error(me);
                }
				catch(Exception e)
				{
                    Log.Error(e);
                    // Errors other than MapiException and MAPI33Exception are rethrown, ending the
                    // loop and leaving the remaining messages queued; the finally block below
                    // still runs for this message.
                    throw;
				}
				finally
				{
					// When deleteLogs is set, attachments are deleted after every attempt, whether
					// the send succeeded or not. The first failing delete ends the loop and leaves
					// the later paths in place.
					if(mapiMessage.deleteLogs)
					{
						if(mapiMessage.pathToAttachments != null)
						{
							try
							{
								foreach(string path in mapiMessage.pathToAttachments)
									File.Delete(path);
							}
							catch(Exception e)
							{
								Log.Error(e);
							}
						}
					}
				}
			}
		}

        /// <summary>
        /// Checks MAPI-client registered on local computer.
        /// </summary>
        public bool IsMapiAccessble()
        {
            // Tests availability with a full initialize and uninitialize; a MapiException from
            // MapiInit is logged and gives false.
            try
            {
                MapiInit();
                MAPI.Uninitialize();
            }
            catch (MapiException MapiExc)
            {
                Log.Warn(MapiExc.Message.ToString());
                Log.Info("MAPI-notification is unavailable on this system. Install MAPI-compliant software or use SMTP notification.");
                return false;
            }
            return true;
        }
	}

    /// <summary>
    /// Implements the data structure for messages.
    /// </summary>
	public class MapiMessage
	{
        public string[] toAddresses;
        public string subject;
        public string body;
        /// <summary>
        /// Files attached to the message; when deleteLogs is true they are deleted after the send
        /// attempt.
        /// </summary>
        public string[] pathToAttachments;
        public bool deleteLogs;
    }
}
