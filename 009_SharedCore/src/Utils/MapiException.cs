using System;
using MAPI33;


namespace Dravelin.SharedCore.Utils
{
	/// <summary>
	/// Type represents simple exception that 
	/// produced when operation with Mapi failed.
	/// </summary>
	[Serializable]
	class MapiException : System.ApplicationException
	{
		/// <summary>
		/// Gets <see cref="MAPI33.Error"/> that caused an exception.
		/// </summary>
		public Error MapiError
		{
			get
			{
				return this.mapiError;
			}
		}

		/// <summary>
		/// Create an instance with specified string explanation
		/// and error code.
		/// </summary>
		/// <param name="message">Explanation string.</param>
		/// <param name="mapiError">Actual error code.</param>
		public MapiException(string message, Error mapiError)
			: base(message)
		{
			this.mapiError = mapiError;
		}

		/// <summary>
		/// Create an instance with error code only.
		/// </summary>
		/// <param name="mapiError">Actual error code.</param>
		public MapiException(Error mapiError)
		{
			// No message is passed, so ApplicationException supplies its default message.
			this.mapiError = mapiError;
		}

		/// <summary>
		/// Creates an instance of <see cref="MapiException"/>.
		/// </summary>
		public MapiException() : base() 
		{
		}

		/// <summary>
		/// Creates an instance of <see cref="MapiException"/>.
		/// </summary>
		/// <param name="message">Error message.</param>
		public MapiException(string message) : base(message) 
		{
		}
	
		/// <summary>
		/// Creates an instance of <see cref="MapiException"/>.
		/// </summary>
		/// <param name="message">Error message.</param>
		/// <param name="innerException">
		/// Inner exception that caused current one. 
		/// Can be null.
		/// </param>
		public MapiException(string message, Exception innerException) 
			: base(message, innerException) 
		{
		}

		#region Private Members

		/// <summary>
		/// Set only by the two constructors that take an Error. The property exposes it read-only.
		/// </summary>
		private Error mapiError;

		#endregion
	}
}
