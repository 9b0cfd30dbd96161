/*
 * Debug-output tracer used in using blocks; Dispose does nothing, so scopes mark no boundaries.
 * Output goes through Debug, so it vanishes from builds without DEBUG.
 */
using System;
using System.Diagnostics;

namespace Zalvitec.Ssh
{
	public class Tracer : IDisposable
	{
		public void Write(string format, params object[] args)
		{
			Debug.Write(string.Format(format, args));
		}

		public void WriteLine(string format, params object[] args)
		{
			Debug.WriteLine(string.Format(format, args));
		}

		public void Write(Exception e)
		{
			Debug.WriteLine(e.Message);
		}

		#region IDisposable Members

		public void Dispose()
		{}

		#endregion
	}
}
