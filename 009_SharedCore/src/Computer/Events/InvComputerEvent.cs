using System;

using Dravelin.SharedCore.Net;

namespace Dravelin.SharedCore.Computer.Events
{
	/// <summary>
	/// Content for computer behavior events
	/// </summary>
	public class InvComputerEvent : EventArgs
	{
		/// <summary>
		/// Public field set by the constructor. Handlers can reassign it, and null is not rejected.
		/// </summary>
		public InvComputer Computer;

		/// <summary>
		/// Creates an instance of <see cref="InvComputerEvent"/>
		/// </summary>
		/// <param name="computer">Reference to computer object</param>
		public InvComputerEvent(InvComputer computer)
		{
			Computer = computer;
		}
	}
}
