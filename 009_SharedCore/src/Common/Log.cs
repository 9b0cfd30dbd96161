using System;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace Dravelin.SharedCore.Common
{
	/// <summary>
	/// Application log: hands every message on to log4net. Unless the host program configured log4net
	/// itself, messages go to the file <c>&lt;program&gt;.log</c> in the temporary folder.
	/// </summary>
	public static class Log
	{
		#region Private Fields
		/// <summary>
		/// A single logger named after this class, so every message shows Log as its logger name,
		/// whoever called.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(typeof(Log));
		private static string file;
		#endregion

		/// <summary>
		/// Runs once, before first use. If the host program already configured this assembly's
		/// repository, its setup is kept and file stays null.
		/// </summary>
		static Log()
		{
			if (!LogManager.GetRepository(typeof(Log).Assembly).Configured)
			{
				Assembly entry = Assembly.GetEntryAssembly();
				// GetEntryAssembly is null when entered from unmanaged code; the log is then
				// SharedCore.log.
				string name = entry != null ? entry.GetName().Name : "SharedCore";
				file = Path.Combine(Path.GetTempPath(), name + ".log");

				FileAppender appender = new FileAppender();
				appender.File = file;
				appender.AppendToFile = true;
				// MinimalLock holds the file only while writing, so several processes with the
				// same entry name can append to one log.
				appender.LockingModel = new FileAppender.MinimalLock();
				appender.Layout = new PatternLayout("%date [%thread] %-5level - %message%newline");
				appender.ActivateOptions();
				BasicConfigurator.Configure(LogManager.GetRepository(typeof(Log).Assembly), appender);
			}
		}

		#region Public Properties

		/// <summary>
		/// Full path of the log file, or null when the host program configured log4net itself.
		/// </summary>
		public static string File
		{
			get { return file; }
		}
		#endregion

		#region Public Methods

		public static void Debug(object message)
		{
			log.Debug(message);
		}

		public static void Info(object message)
		{
			log.Info(message);
		}

		public static void InfoFormat(string format, params object[] args)
		{
			log.InfoFormat(format, args);
		}

		public static void Warn(object message)
		{
			log.Warn(message);
		}

		public static void WarnFormat(string format, params object[] args)
		{
			log.WarnFormat(format, args);
		}

		public static void Error(object message)
		{
			log.Error(message);
		}

		public static void Error(object message, Exception exception)
		{
			log.Error(message, exception);
		}

		public static void ErrorFormat(string format, params object[] args)
		{
			log.ErrorFormat(format, args);
		}

		public static void Fatal(object message)
		{
			log.Fatal(message);
		}

		public static void FatalFormat(string format, params object[] args)
		{
			log.FatalFormat(format, args);
		}
		#endregion
	}
}
