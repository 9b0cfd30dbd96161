/*
 * Runs product activation against a license service, either online over HTTP or offline through a
 * request file and a response file. Subclasses supply the product id, the activation request and
 * the code that applies a response. The base class converts between those protocol containers and
 * the URL containers with LicenseContainersConverter, and turns them into bytes with
 * ByteConverter. Online, the request is serialized, Base64- and URL-encoded and POSTed as a form;
 * the Base64 body that comes back is checked for size and protocol version before
 * SetActivationResponse runs. Offline, CreateRequestFile writes the serialized request and
 * ActivateFromResponseFile reads a serialized response back.
 */
using System;
using System.Text;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.IO;
using System.Runtime.InteropServices;

using Dravelin.SharedCore.License.Containers;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedCore.License
{
    /// <summary>
    /// Provides functionality to perform product activation over Internet
    /// </summary>
    public abstract class ProductActivator
    {
		/// <summary>
		/// In the base class this property always returns an empty string and ignores any value
		/// assigned to it.
		/// </summary>
		public virtual string SerialNumber
		{
			get { return string.Empty; }
			set { }
		}

        /// <summary>
        /// The base class reports false, so remote service use is off unless a subclass overrides
        /// this.
        /// </summary>
        public virtual bool AllowRemoteService
        {
            get { return false; }
        }

        #region Properties

        /// <summary>
        /// Gets product id
        /// </summary>
        /// <value>Product id</value>
        protected abstract short ProductId { get; }

        #endregion

        #region Internet activation

        /// <summary>
        /// Setting (an environment variable) that points the activation service's URLs at another server,
        /// such as http://127.0.0.1:8089/; the URLs keep their paths.
        /// </summary>
        public const string ActivationServerSetting = "VALMEZO_ACTIVATION_SERVER";

        private static string GetActivationUrl(string url)
        {
            string server = Environment.GetEnvironmentVariable(ActivationServerSetting);
            return string.IsNullOrEmpty(server) ? url : new Uri(new Uri(server), new Uri(url).PathAndQuery).ToString();
        }

        /// <summary>
        /// Logs the request settings as one Info entry; it is called before the body is written, so
        /// it shows configuration only.
        /// </summary>
        private void LogWebRequest(HttpWebRequest webRequest)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Activation web request parameters:");
            sb.AppendLine(string.Format("    Allow autoredirect: {0}", webRequest.AllowAutoRedirect));
            sb.AppendLine(string.Format("    Content type: {0}", webRequest.ContentType));
            sb.AppendLine(string.Format("    User agent: {0}", webRequest.UserAgent));
            sb.AppendLine(string.Format("    HTTP protocol version: {0}", webRequest.ProtocolVersion));
            sb.AppendLine(string.Format("    Use default credentials: {0}", webRequest.UseDefaultCredentials));
            if (webRequest.ServicePoint != null)
            {
                sb.AppendLine(string.Format("    ServicePoint idle time: {0}", webRequest.ServicePoint.MaxIdleTime));
            }
            Log.Info(sb.ToString().Trim());
        }

        /// <summary>
        /// Writes every response header key and value into the log, along with status, content type
        /// and cache flag.
        /// </summary>
        private void LogWebResponse(HttpWebResponse webResponse)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Activation web response parameters:");
            sb.AppendLine(string.Format("    Status code: {0}", webResponse.StatusCode));
            sb.AppendLine(string.Format("    Status description: {0}", webResponse.StatusDescription));
            sb.AppendLine(string.Format("    Content type: {0}", webResponse.ContentType));
            sb.AppendLine(string.Format("    Method: {0}", webResponse.Method));
            sb.AppendLine(string.Format("    Is from cache: {0}", webResponse.IsFromCache));
            sb.AppendLine("    Headers:");
            foreach (string str in webResponse.Headers.AllKeys)
            {
                sb.AppendLine(string.Format("        {0} = {1}", str, webResponse.Headers[str]));
            }
            Log.Info(sb.ToString().Trim());
        }

        /// <summary>
        /// Gets an activation server response via Internet connection
        /// </summary>
        /// <returns>An activation server response</returns>
        private LicenseUrlActivationResponse GetActivationResponse(LicenseUrlActivationRequest activationRequest, string url, ProxySettings proxySettings)
        {
            // These setup steps sit outside the try, so a bad override URL or a non-HTTP scheme
            // throws its own exception here rather than a ProductActivationException.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(GetActivationUrl(url));
            webRequest.Method = "POST";
            webRequest.ContentType = "application/x-www-form-urlencoded";
            webRequest.UserAgent = "LicProvAgentBrowser 1.0";
            webRequest.Proxy = ProxyBuider.GetProxy(proxySettings);

            LogWebRequest(webRequest);

            // Declared outside the reader's using block because the body is decoded again after
            // the reader is disposed.
            string base64;
            try
            {
                using (StreamWriter sw = new StreamWriter(webRequest.GetRequestStream()))
                {
					// The request bytes become Base64, which can contain '+', '/' and '=';
					// UrlEncode keeps a form parser from turning '+' into a space. The resulting
					// body is "message=<encoded>&productID=<ProductId>".
					sw.Write("message={0}&productID={1}", HttpUtility.UrlEncode(Convert.ToBase64String(ByteConverter.GetBytes(activationRequest))), ProductId);
                }
            
                // GetResponse throws WebException for error statuses, so the else branch below
                // only sees non-error statuses other than 200.
                using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    LogWebResponse(webResponse);
                    
                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        using (StreamReader sr = new StreamReader(webResponse.GetResponseStream()))
                        {
                            base64 = sr.ReadToEnd();

                            byte[] bytes;
                            try
                            {
                                Log.InfoFormat("Raw Server activation response: {0}", base64);
                                bytes = Convert.FromBase64String(base64);
                            }
                            catch (FormatException exc) // The base-64 representation is not formatted correctly.
                            {
                                Log.Error("Server activation response is invalid", exc);
                                throw new ProductActivationException("Web response is corrupted.");
                            }

                            // Rejects payloads shorter than the marshaled size of the response
                            // structure before deserializing; longer payloads pass this check.
                            if (bytes.Length < Marshal.SizeOf(typeof(LicenseUrlActivationResponse)))
                            {
                                throw new ProductActivationException("Web response is corrupted.");
                            }
                        }

                        // A response built with another protocol version is refused even if it
                        // deserialized without error.
                        LicenseUrlActivationResponse activationResponse = (LicenseUrlActivationResponse)ByteConverter.GetObject(Convert.FromBase64String(base64), typeof(LicenseUrlActivationResponse));
                        if (activationResponse.Version != ActivationProtocolVersion.Current)
                        {
                            throw new ProductActivationException(string.Format("Response version mismatch: {0} != {1}", 
                                activationResponse.Version, ActivationProtocolVersion.Current));
                        }

                        return activationResponse;
                    }
                    else
                    {
                        Log.ErrorFormat("Server activation response is not a valid HTTP response: {0}", webResponse.StatusCode);
                        throw new ProductActivationException(
                            string.Format("Web response status code is '{0}'.", webResponse.StatusCode));
                    }
                }
            }
            catch (WebException exc)
            {
                Log.Error("Failed to connect to activation service", exc);
                throw new ProductActivationException(Translator.GetString("ME_ActivationRequestToWebServiceFailed"), exc);
            }
            catch (ProductActivationException exc)
            {
                Log.Error("Got ProductActivationException", exc);
                throw new ProductActivationException(Translator.GetString("ME_ActivationRequestToWebServiceFailed"), exc);
            }
        }

		/// <summary>
		/// Writes the raw serialized request, with no Base64 step, and wraps every exception in
		/// ProductActivationException. The specific catches must precede catch (Exception), since
		/// C# rejects a handler placed after a more general one. Path-format errors get a hint with
		/// example .areq paths.
		/// </summary>
		private void SaveActivationRequestToFile(string file, LicenseUrlActivationRequest activationRequest)
		{
			try
			{
				File.WriteAllBytes(file, ByteConverter.GetBytes(activationRequest));
			}
			catch (System.IO.IOException e)
			{
				throw new ProductActivationException(e.Message, e);
			}
			catch (System.UnauthorizedAccessException e)
			{
				throw new ProductActivationException(e.Message, e);
			}
			catch (System.ArgumentException e)
			{
				throw new ProductActivationException(e.Message + " You should use local path like c:\\file.areq or network \\\\server\\share\\file.areq.", e);
			}
			catch (System.NotSupportedException e)
			{
				throw new ProductActivationException(e.Message + " You should use local path like c:\\file.areq or network \\\\server\\share\\file.areq.", e);
			}
			catch (Exception e)
			{
				throw new ProductActivationException(e.Message, e);
			}
		}

		/// <summary>
		/// Reads the whole file and deserializes it as a response, wrapping failures the same way
		/// as SaveActivationRequestToFile, with .aresp path hints.
		/// </summary>
		private LicenseUrlActivationResponse LoadActivationResponseFromFile(string file)
		{
			try
			{
				return (LicenseUrlActivationResponse)ByteConverter.GetObject(File.ReadAllBytes(file), typeof(LicenseUrlActivationResponse));
			}
			catch (IOException e)
			{
				throw new ProductActivationException(e.Message, e);
			}
			catch (System.UnauthorizedAccessException e)
			{
				throw new ProductActivationException(e.Message, e);
			}
			catch (System.ArgumentException e)
			{
				throw new ProductActivationException(e.Message + " You should use local path like c:\\file.aresp or network \\\\server\\share\\file.aresp.", e);
			}
			catch (System.NotSupportedException e)
			{
				throw new ProductActivationException(e.Message + " You should use local path like c:\\file.aresp or network \\\\server\\share\\file.aresp.", e);
			}
			catch (Exception e)
			{
				throw new ProductActivationException(e.Message, e);
			}
		}

        /// <summary>
        /// Performs a product activation via Internet
        /// </summary>
        public virtual void ActivateViaInternet(string url, string serialNumber, ProxySettings proxySettings)
        {
            // SetActivationResponse runs last, so if building, sending or converting fails, no
            // response is applied. The same serial number is passed to both conversions.
            LicenseProtocolResponseGetActivation activationRequest = GetActivationRequest();
            LicenseUrlActivationRequest urlActivationRequest = LicenseContainersConverter.ConvertActivationRequest(activationRequest, ProductId, serialNumber);

            LicenseUrlActivationResponse urlActivationResponse = GetActivationResponse(urlActivationRequest, url, proxySettings);
            LicenseProtocolAskSetActivation activationResponse = LicenseContainersConverter.ConvertActivationResponse(urlActivationResponse, serialNumber);

            SetActivationResponse(activationResponse);
        }

		/// <summary>
		/// First half of offline activation: it writes the request that the service needs, and
		/// nothing is applied locally.
		/// </summary>
		public void CreateRequestFile(string file, string serialNumber)
		{
			LicenseProtocolResponseGetActivation activationRequest = GetActivationRequest();
			LicenseUrlActivationRequest urlActivationRequest = LicenseContainersConverter.ConvertActivationRequest(activationRequest, ProductId, serialNumber);

			SaveActivationRequestToFile(file, urlActivationRequest);
		}


		/// <summary>
		/// Second half of offline activation: it applies a response file, typically obtained for a
		/// request written by CreateRequestFile.
		/// </summary>
		public virtual void ActivateFromResponseFile(string file, string serialNumber)
		{
			LicenseUrlActivationResponse urlActivationResponse = LoadActivationResponseFromFile(file);
			LicenseProtocolAskSetActivation activationResponse = LicenseContainersConverter.ConvertActivationResponse(urlActivationResponse, serialNumber);

			SetActivationResponse(activationResponse);
		}

        /// <summary>
        /// The base implementation does nothing; subclasses that support remote activation override
        /// it.
        /// </summary>
        public virtual void RemoteActivation(string host, string serialNumber)
        {
        }

        /// <summary>
        /// The base class reports false.
        /// </summary>
        public virtual bool RemoteServiceOnly
        {
            get { return false; }
        }

        #region ServiceLocation

        /// <summary>
        /// Default and Local share the value 0, so they compare equal and a stored 0 reads as
        /// either name.
        /// </summary>
        public enum ServiceLocation
        {
            Default = 0,
            Local = 0,
            Remote = 1,
            SettingMooved = 100
        }

        #endregion

        #region Abstract members

        /// <summary>
        /// Gets urls to activation service
        /// </summary>
        /// <value>Urls to activation service</value>
        public abstract string[] Urls { get; }

        public abstract int ActivationServiceType { get; set; }
        public abstract string ActivationServiceLocation { get; set; }


        /// <summary>
        /// Gets the current license information
        /// </summary>
        /// <returns>License Information</returns>
        public abstract ILicenseInfo GetLicenseInfo();

        /// <summary>
        /// Gets the activation request
        /// </summary>
        /// <returns>Activation request</returns>
        protected abstract LicenseProtocolResponseGetActivation GetActivationRequest();

        /// <summary>
        /// Constructs activation from server response
        /// </summary>
        /// <param name="activationResponse">Activation server response</param>
        protected abstract void SetActivationResponse(LicenseProtocolAskSetActivation activationResponse);

        #endregion

        #endregion
    }
}
