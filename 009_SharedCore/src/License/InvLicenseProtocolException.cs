/*
 * An exception that carries a license server response code along with the message. Only the
 * constructor that takes an explicit code stores a caller-supplied value. Every other constructor,
 * including the serialization one, sets RequestSucceeded.
 */
using Dravelin.SharedCore.License.Enums;
using Dravelin.SharedCore.Common;
using System;
using System.Runtime.Serialization;
namespace Dravelin.SharedCore.License
{
      [Serializable]
      public class ProductActivationException : InvException
	{
		private LicenseServerResponseCode licenseErrorCode;

		public ProductActivationException()
		{
			licenseErrorCode = LicenseServerResponseCode.RequestSucceeded;
		}

		public ProductActivationException(string message)
			: base(message)
		{
			licenseErrorCode = LicenseServerResponseCode.RequestSucceeded;
		}

		public ProductActivationException(string message, LicenseServerResponseCode errorCode)
			: base(message)
		{
			licenseErrorCode = errorCode;
		}

		public ProductActivationException(string message, Exception innerException )
			: base(message, innerException)
		{
			licenseErrorCode = LicenseServerResponseCode.RequestSucceeded;
		}

                        public ProductActivationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
                        {
		licenseErrorCode = LicenseServerResponseCode.RequestSucceeded;
                        }

			/// <summary>
			/// Holds RequestSucceeded unless the constructor taking a response code was used.
			/// </summary>
			public LicenseServerResponseCode ErrorCode
		{
			get { return licenseErrorCode; }
		}
	}

}
