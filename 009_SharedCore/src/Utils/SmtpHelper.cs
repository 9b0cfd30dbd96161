/*
 * Sends mail in the background. SendMessage queues a message and starts a BackgroundWorker if it
 * is idle, and the worker drains the shared synchronized queue. When the worker finishes,
 * OnCompleted starts it again if messages arrived in the meantime. SmtpMessage carries the host,
 * credentials, recipients, content and attachment paths for each send.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedCore.Utils
{
	public class SmtpHelper
	{
		private static SmtpHelper smtpHelper;
		private BackgroundWorker backgroundWorker;
		private static Queue syncMessageQueue;

		private SmtpHelper()
		{
			backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += OnDoWork;
			backgroundWorker.RunWorkerCompleted += OnCompleted;
			syncMessageQueue = Queue.Synchronized(new Queue());
		}

		/// <summary>
		/// Returns the shared instance, creating it on the first call.
		/// </summary>
		public static SmtpHelper Instance()
		{
			if (smtpHelper == null)
				smtpHelper = new SmtpHelper();

			return smtpHelper;
		}

		public void SendMessage(SmtpMessage msg)
		{
			lock (syncMessageQueue.SyncRoot)
			{
				syncMessageQueue.Enqueue(msg);

				if (!backgroundWorker.IsBusy)
					backgroundWorker.RunWorkerAsync();
			}
		}

		private void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			lock (syncMessageQueue.SyncRoot)
			{
				// Restarts the worker for messages enqueued after SendSmtpMessage's loop last
				// found the queue empty.
				if (syncMessageQueue.Count > 0 && !backgroundWorker.IsBusy)
					backgroundWorker.RunWorkerAsync();
			}

			// e.Error is set when SendSmtpMessage rethrew a non-SMTP exception; any messages still
			// queued were already handled by the restart above.
			if (e.Error != null)
				Log.ErrorFormat("Sending message over SMTP failed: {0}", e.Error.Message);
		}

		private void OnDoWork(object sender, DoWorkEventArgs e)
		{
			SendSmtpMessage();
		}

		private void SendSmtpMessage()
		{
			SmtpClient smtpClient = null;

			// The client is reused while consecutive messages share a host and is rebuilt with the
			// new message's port and credentials when the host changes. A change of port or
			// credentials alone does not rebuild it.
			while (syncMessageQueue.Count > 0)
			{
				SmtpMessage msg = (SmtpMessage)syncMessageQueue.Dequeue();
				MailMessage mailMsg = null;

				try
				{
					if (smtpClient == null || smtpClient.Host != msg.host)
					{
						smtpClient = new SmtpClient(msg.host, msg.port);
						// A null or empty username means the process's default credentials are
						// used.
						if (!String.IsNullOrEmpty(msg.username))
						{
							smtpClient.Credentials = new System.Net.NetworkCredential(msg.username, msg.password);
						}
						else 
						{
							smtpClient.UseDefaultCredentials = true;
						}
					}
					// The first address is the initial recipient, so toAddresses needs at least
					// one entry; the rest are added in order.
					mailMsg = new MailMessage(msg.fromAddress, msg.toAddresses[0]);
					for (int i = 1; i < msg.toAddresses.Length; i++)
						mailMsg.To.Add(msg.toAddresses[i]);

					mailMsg.Subject = msg.subject;
					mailMsg.Body = msg.body;
					mailMsg.IsBodyHtml = msg.isBodyHtml;

					if (msg.pathToAttachments != null)
						foreach (string Filename in msg.pathToAttachments)
						{
							mailMsg.Attachments.Add(new Attachment(Filename));
						}

					smtpClient.Send(mailMsg);
					Log.Info("Sending message completed.");
					Thread.Sleep(500);
					mailMsg.Attachments.Dispose();
				}
				catch (SmtpException ex)
				{
					Log.Error(ex);
					Log.Info(ex.StatusCode.ToString());
				}
				catch (Exception ex)
				{
					Log.Error(ex);
					throw;
				}
				finally
				{
					if (mailMsg != null)
						mailMsg.Dispose();
					// When deleteLogs is set, attachments are deleted after every attempt, sent or
					// not. A failed delete skips that message's remaining files and is only
					// logged.
					if (msg.deleteLogs && msg.pathToAttachments != null)
					{
						try
						{
							foreach (string fileName in msg.pathToAttachments)
							{
								System.IO.File.Delete(fileName);
							}
						}
						catch (Exception ex)
						{
							Log.Error(ex);
						}
					}
				}
			}
		}
	}

	public class SmtpMessage
	{
		public string host;
		public ushort port;

		public string username;
		public string password;

		public string fromAddress;
		public string[] toAddresses;
		public string subject;
		public string body;
		public string[] pathToAttachments;

		public bool deleteLogs;
		public bool isBodyHtml;
	}
}
