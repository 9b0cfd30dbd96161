// Stands in for MAPI33.Helpers.Message (MAPI33's helper that sends a simple message through a session): the
// message is written into the session's outbox folder as a MIME file "<guid>.eml" (recipients, subject, body and
// the attachments' contents).
using System;
using System.Collections.Generic;
using System.Net.Mail;

namespace MAPI33.Helpers
{
	public static class Message
	{
		public enum SendFlags { Default = 0 }

		/// <summary>
		/// Sends a message. Recipients that do not resolve to an e-mail address come back in
		/// <paramref name="errorEmails"/> and nothing is sent; a message without recipients fails.
		/// </summary>
		public static void Send(SendFlags flags, IMAPISession session, string[] to, string[] cc, string[] bcc,
			string subject, string body, string[] attachments, out string[] errorEmails)
		{
			Session mapiSession = session as Session;
			if (mapiSession == null || mapiSession.Outbox == null)
				throw new MAPI33Exception(Error.CALL_FAILED, "The session is not logged on");

			List<string> unresolved = new List<string>();
			using (MailMessage message = new MailMessage())
			{
				message.From = new MailAddress(Environment.UserName + "@" + Environment.MachineName);
				Resolve(to, message.To, unresolved);
				Resolve(cc, message.CC, unresolved);
				Resolve(bcc, message.Bcc, unresolved);
				errorEmails = unresolved.ToArray();
				if (errorEmails.Length > 0)
					return;
				if (message.To.Count + message.CC.Count + message.Bcc.Count == 0)
					throw new MAPI33Exception(Error.NO_RECIPIENTS, "The message has no recipients");

				message.Subject = subject;
				message.Body = body;
				if (attachments != null)
				{
					foreach (string path in attachments)
						message.Attachments.Add(new Attachment(path));
				}
				SmtpClient outbox = new SmtpClient();
				outbox.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
				outbox.PickupDirectoryLocation = mapiSession.Outbox;
				outbox.Send(message);
			}
		}

		private static void Resolve(string[] names, MailAddressCollection into, List<string> unresolved)
		{
			if (names == null)
				return;
			foreach (string name in names)
			{
				try
				{
					into.Add(new MailAddress(name));
				}
				catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
				{
					unresolved.Add(name);
				}
			}
		}
	}
}
