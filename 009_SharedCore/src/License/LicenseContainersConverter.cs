/*
 * Maps license containers between the license server protocol and the URL activation exchange. An
 * activation request becomes a URL request stamped with the current protocol version, the product
 * id, FromSample mode and the serial number as ASCII bytes; the URL response's license and
 * signature go back into a set-activation ask carrying the same serial. Non-ASCII characters in
 * the serial become '?' bytes.
 */
namespace Dravelin.SharedCore.License {
    using System;
    using System.Text;
    using System.Runtime.InteropServices;

    using Dravelin.SharedCore.License.Containers;
    using Dravelin.SharedCore.License.Enums;

    internal static class LicenseContainersConverter {
        #region Methods (2) 

        // Public Methods (2) 

        public static LicenseUrlActivationRequest ConvertActivationRequest(
            LicenseProtocolResponseGetActivation activationRequest,
            short productId,
            string serialNumber) {
            var urlWebLicenseActivationRequest = new LicenseUrlActivationRequest {
                Version = ActivationProtocolVersion.Current,
                ProductId = productId,
                RequestBody = activationRequest.RequestBody,
                SerialNumber = Encoding.ASCII.GetBytes(serialNumber),
                ActivationMode = (short)ActivationMode.FromSample
            };

            return urlWebLicenseActivationRequest;
        }

        public static LicenseProtocolAskSetActivation ConvertActivationResponse(
            LicenseUrlActivationResponse activationResponse, string serialNumber) {
            LicenseProtocolAskSetActivation setActivationRequest = new LicenseProtocolAskSetActivation();
            setActivationRequest.ActivationData = new ActivationData();
            setActivationRequest.ActivationData.License = activationResponse.License;
            setActivationRequest.ActivationData.Signature = activationResponse.Signature;
            setActivationRequest.ActivationData.SerialNumber = Encoding.ASCII.GetBytes(serialNumber);
            // TotalLength is the marshaled unmanaged size of the whole ask, fixed by the type's
            // layout rather than by the serial's length; Marshal.SizeOf throws ArgumentException
            // if the type has no layout.
            setActivationRequest.TotalLength = (short)Marshal.SizeOf((object)setActivationRequest);
            setActivationRequest.AskCode = LicenseServerAskCode.SetActivationResponse;

            return setActivationRequest;
        }

        #endregion Methods 
    }
}
