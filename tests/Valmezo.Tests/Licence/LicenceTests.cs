/*
 * Checks the client's activator against a licence service that refuses the serial and a local HTTP
 * listener that answers every request with 403. Reading the licence, all three activation paths, a
 * response file that cannot be read and a licence manager check-out must each end in
 * ProductActivationException. RefusingActivationServer opens the listener on a free loopback port
 * and points the activation-server environment variable at it. Each test that uses it closes the
 * listener and clears that variable in finally, so the next test is not sent to a closed port.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.License.Containers;
using Dravelin.SharedCore.License.Enums;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Xunit;

namespace Valmezo.Tests.Licence
{
	/// <summary>
	/// The licence as the client reads it and activates it, against the licence service of vUtils' stand-in,
	/// which always refuses, and an activation web service on 127.0.0.1 that refuses too.
	/// </summary>
	public class LicenceTests
	{
		/// <summary>
		/// Read once from a fresh activator, so every test passes the serial that the activator
		/// itself reports.
		/// </summary>
		private static readonly string Serial = new ValmezoActivator().SerialNumber;

		[Fact]
		public void ReadingTheLicenceIsRefused()
		{
			ProductActivationException e = Assert.Throws<ProductActivationException>(() => new ValmezoActivator().GetLicenseInfo());
			Assert.Equal(LicenseServerResponseCode.SerialNumberNotFound, e.ErrorCode);
		}

		[Theory]
		[InlineData("online")]
		[InlineData("request file")]
		[InlineData("response file")]
		public void EveryActivationIsRefusedAndNothingIsSent(string how)
		{
			string folder = Path.Combine(Path.GetTempPath(), "licence-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string file = Path.Combine(folder, how == "request file" ? "request.areq" : "response.aresp");
			// The response file is written in every case, exactly the size of
			// LicenseUrlActivationResponse, so reading it is not what fails and the error code
			// asserted below is the service's refusal.
			File.WriteAllBytes(Path.Combine(folder, "response.aresp"), new byte[Marshal.SizeOf(typeof(LicenseUrlActivationResponse))]);
			int requests = 0;
			// The counter uses Interlocked because the callback runs on the listener's own thread.
			HttpListener server = RefusingActivationServer(request => Interlocked.Increment(ref requests));
			try
			{
				ValmezoActivator activator = new ValmezoActivator();
				ProductActivationException e = Assert.Throws<ProductActivationException>(() =>
				{
					if (how == "online")
						activator.ActivateViaInternet(activator.Urls[0], Serial, null);
					else if (how == "request file")
						activator.CreateRequestFile(file, Serial);
					else
						activator.ActivateFromResponseFile(file, Serial);
				});
				// All three paths fail with the same service code, no request file appears and the
				// listener sees no request, so the refusal comes before anything is written or
				// sent.
				Assert.Equal(LicenseServerResponseCode.SerialNumberNotFound, e.ErrorCode);
				Assert.False(File.Exists(Path.Combine(folder, "request.areq")));
				Assert.Equal(0, requests);
			}
			finally
			{
				server.Close();
				// The variable is process-wide, so clearing it here keeps later tests off this
				// closed listener.
				Environment.SetEnvironmentVariable(ProductActivator.ActivationServerSetting, null);
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void TheActivationServiceRefusesAnOnlineActivation()
		{
			string sent = null;
			// The callback records the path and the request body; it runs on the listener thread
			// before the 403 is sent back.
			HttpListener server = RefusingActivationServer(request =>
				sent = request.Url.AbsolutePath + "?" + new StreamReader(request.InputStream).ReadToEnd());
			try
			{
				// This subclass supplies an activation request, so the online path gets past the
				// licence service and does post to the listener.
				ValmezoActivator activator = new RequestGivenActivator();
				ProductActivationException e = Assert.Throws<ProductActivationException>(() => activator.ActivateViaInternet(activator.Urls[0], Serial, null));
				// The 403 comes back wrapped: the activation error's inner exception is the
				// WebException.
				Assert.Equal("The activation request to the activation web service failed.", e.Message);
				Assert.IsType<WebException>(e.InnerException);
				// The recorded text is the path, then the form body, which starts with message=
				// and ends with the product id as its short number.
				Assert.StartsWith("/trial/serial_all.do?message=", sent);
				Assert.EndsWith("&productID=" + (short)ProductId.Valmezo1_1, sent);
			}
			finally
			{
				server.Close();
				Environment.SetEnvironmentVariable(ProductActivator.ActivationServerSetting, null);
			}
		}

		/// <summary>As if the licence service had given an activation request (its stand-in gives none).</summary>
		private class RequestGivenActivator : ValmezoActivator
		{
			protected override LicenseProtocolResponseGetActivation GetActivationRequest()
			{
				return new LicenseProtocolResponseGetActivation { RequestBody = new byte[20] };
			}
		}

		[Theory]
		[InlineData("missing.aresp", "missing.aresp")]
		[InlineData("bad\0name.aresp", "You should use local path like")]
		public void AResponseFileThatCannotBeReadIsAnActivationError(string name, string message)
		{
			// The first file does not exist and the second name holds a NUL character, which is
			// not a valid path character; each failure must come out as a
			// ProductActivationException whose message contains the given text.
			string file = Path.GetTempPath() + name;
			ProductActivationException e = Assert.Throws<ProductActivationException>(() => new ValmezoActivator().ActivateFromResponseFile(file, Serial));
			Assert.Contains(message, e.Message);
		}

		[Fact]
		public void TheLicenceServiceRefusesAMigrationsCheckOut()
		{
			// The check-out is expected to go through the static InvApplication.ProductActivator,
			// so it is set first and reset in finally, keeping it from later tests.
			InvApplication.ProductActivator = new ValmezoActivator();
			ProductActivationException e;
			try
			{
				e = Assert.Throws<ProductActivationException>(() => new LicenseManager("VCNV-0001", "0a1b").DoCheckOut());
			}
			finally
			{
				InvApplication.ProductActivator = null;
			}
			Assert.Equal(LicenseServerResponseCode.SerialNumberNotFound, e.ErrorCode);
		}

		/// <summary>
		/// Starts the stand-in of the activation web service on 127.0.0.1, which refuses every request, and
		/// points the activation setting at it.
		/// </summary>
		private static HttpListener RefusingActivationServer(Action<HttpListenerRequest> onRequest)
		{
			// A TcpListener on port 0 gets a free port from the system, which is read and released
			// so that HttpListener, whose prefix needs a concrete port, can take it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string address = "http://127.0.0.1:" + port + "/";
			HttpListener server = new HttpListener();
			server.Prefixes.Add(address);
			server.Start();
			new Thread(() =>
			{
				try
				{
					// Every request, whatever its path, is shown to onRequest and then gets 403
					// Forbidden; the loop ends when Close makes GetContext throw, which the empty
					// catch absorbs.
					while (true)
					{
						HttpListenerContext context = server.GetContext();
						onRequest(context.Request);
						context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
						context.Response.Close();
					}
				}
				catch (Exception)
				{
				}
			}) { IsBackground = true }.Start();
			// Set only once the listener is accepting, so the activator never reads an address
			// that does not answer.
			Environment.SetEnvironmentVariable(ProductActivator.ActivationServerSetting, address);
			return server;
		}
	}
}
