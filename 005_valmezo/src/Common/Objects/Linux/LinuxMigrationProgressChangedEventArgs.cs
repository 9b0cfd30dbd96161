/*
 * Event data for Linux migration progress: a tool status and a Type describing the states, both
 * fixed in the constructor and exposed read-only.
 */
using System;
using Dravelin.SharedCore.Tools.InvToolContainers;

namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
	public class LinuxMigrationProgressChangedEventArgs : EventArgs
	{
		private ResponseToolStatus status;
		private Type statesType;
		public Type StatesType
		{
			get { return statesType; }
		}
		public ResponseToolStatus Status
		{
			get{return status;}
		}

		public LinuxMigrationProgressChangedEventArgs(Type states, ResponseToolStatus status)
		{
			statesType = states;
			this.status = status;
		}
	}
}
