using System;
using System.Runtime.InteropServices;

namespace Dravelin.SharedCore.Tools.InvToolContainers
{
	/// <summary>
	/// The tool agent's answer to <see cref="InvToolAskCode.GetStatus"/>: how far each state of the tool has got.
	/// Laid out as the agent sends it, packed to 1 byte.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public class ResponseToolStatus
	{
		#region Constants
		/// <summary>
		/// The most states that a tool reports.
		/// </summary>
		public const int MaxOperations = 16;
		#endregion

		#region Fields
		/// <summary>
		/// Bytes of the whole response.
		/// </summary>
		public short TotalLength;
		/// <summary>
		/// The ask that the agent answers: <see cref="InvToolAskCode.GetStatus"/>, or
		/// <see cref="InvToolAskCode.CTRMSkipBadSector"/> when the capture agent asks whether to skip a bad sector.
		/// </summary>
		public int AskCode;
		/// <summary>
		/// Number of the tool's states.
		/// </summary>
		public short TotalOperations;
		/// <summary>
		/// Progress of each state in tenths of a percent; -1 for a state not begun.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxOperations)]
		public short[] OperationProgress;
		/// <summary>
		/// The state running now, counted from 1.
		/// </summary>
		public short CurrentOperationId;
		/// <summary>
		/// What the tool does now.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string CurrentOperationString;
		#endregion
	}
}
