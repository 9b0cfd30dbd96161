using System;
using System.Runtime.Serialization;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedCore.Tools
{
	/// <summary>
	/// Exception containing extra exit process code.
	/// </summary>
	[Serializable]
	public class InvToolException : InvException
	{
		/// <summary>
		/// Code.
		/// </summary>
		private int code;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="code">Process error code.</param>
		/// <param name="message">Error description.</param>
		public InvToolException( int code, string message )
			: base( message )
		{
			this.code = code;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="code">Process error code.</param>
		/// <param name="message">Error description.</param>
		public InvToolException( InvToolExitCode code, string message )
			: this( ( int )code, message )
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="code">Process error code.</param>
		public InvToolException( int code )
			: this( code, GetErrorMessage( code ) )
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="code">Process error code.</param>
		public InvToolException( InvToolExitCode code )
			: this( ( int )code )
		{
		}

		#region Properties.

		/// <summary>
		/// Gets exit code.
		/// </summary>
		public int Code
		{
			get { return code; }
		}
		#endregion

		#region Private methods.

		/// <summary>
		/// Gets <see cref="InvTool"/> error message from exit code.
		/// </summary>
		/// <param name="code">Process exit code.</param>
		/// <returns>Error message if error message format suit format in resource; 
		/// otherwise null reference.</returns>
		private static string GetErrorMessage( int code )
		{
			try
			{
				// The resource key is "ExitCode_" followed by the number, so code 5 looks up
				// "ExitCode_5".
				return Translator.GetString( typeof( InvTool ), "ExitCode_" + code );
			}
			catch( ArgumentException )
			{
				// Only ArgumentException is caught and turned into a null message. Any other
				// lookup failure propagates out of the constructor.
				return null;
			}
		}
		#endregion

		#region ISerializable Members

		public InvToolException( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			// The key "code" must match the one written in GetObjectData, or deserialization
			// cannot find the value.
			code = info.GetInt32( "code" );
		}

		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// Base data is written first, so the inherited exception state is stored alongside the
			// code.
			base.GetObjectData( info, context );
			info.AddValue( "code", code );
		}
		#endregion

	}
}
