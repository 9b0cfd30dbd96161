// Stand-in for CertPolicy, the certificate policy of VMware's VI SDK samples: it accepts the self-signed
// certificate that an ESX host serves.
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace VimApi
{
	/// <summary>
	/// Accepts every server certificate, as the VI SDK samples do for ESX hosts with self-signed certificates.
	/// </summary>
	public class CertPolicy : ICertificatePolicy
	{
		public bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate, WebRequest request, int certificateProblem)
		{
			return true;
		}
	}
}
