using System;
using System.Runtime.InteropServices;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.License.Containers;
using Dravelin.SharedCore.License.Enums;
using Dravelin.SharedCore.Protocols;

namespace Valmezo.Tests.Licence
{
	/// <summary>
	/// The product activator as the client makes it (005's ValmezoActivator, built later): it reads the licence
	/// from the licence service of this machine and asks it for activations through vUtils, and takes its
	/// licence check-outs as 005's LicenseManager does. It has no serial number: the client's empty one.
	/// </summary>
	internal class ClientActivator : ProductActivator
	{
		public static readonly string EmptySerialNumber = new string('0', 24);

		private IntPtr protocolSession;

		public override string SerialNumber
		{
			get { return EmptySerialNumber; }
		}

		protected override short ProductId
		{
			get { return (short)Dravelin.SharedCore.License.Enums.ProductId.Valmezo1_1; }
		}

		public override string[] Urls
		{
			get { return new string[] { "http://www.licensing.example/trial/serial_all.do" }; }
		}

		public override int ActivationServiceType { get; set; }

		public override string ActivationServiceLocation { get; set; }

		public override ILicenseInfo GetLicenseInfo()
		{
			IntPtr data = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(LicenseProtocolResponseLicenseInfo)));
			try
			{
				Check((LicenseServerResponseCode)InvProtocol.GetClientLicenseInfo(InvUtility.eMigratePC, SerialNumber, ".", data));
				LicenseProtocolResponseLicenseInfo info = (LicenseProtocolResponseLicenseInfo)Marshal.PtrToStructure(data, typeof(LicenseProtocolResponseLicenseInfo));
				Check(info.ResponseCode);
				return new LicenseInfo { Response = info };
			}
			finally
			{
				Marshal.FreeCoTaskMem(data);
			}
		}

		protected override LicenseProtocolResponseGetActivation GetActivationRequest()
		{
			InitConnection();
			if (InvProtocol.SendProtocolAsk(protocolSession, (short)LicenseServerAskCode.GetActivationRequest) == 0)
				Check(LicenseServerResponseCode.CantConnectToLicenseServer);
			LicenseProtocolResponseGetActivation request = Receive<LicenseProtocolResponseGetActivation>();
			Check(request.ResponseCode);
			return request;
		}

		protected override void SetActivationResponse(LicenseProtocolAskSetActivation activationResponse)
		{
			Check(Exchange<LicenseProtocolResponseSetActivation>(activationResponse).ResponseCode);
		}

		/// <summary>Sends an ask container to the licence service and returns its response.</summary>
		public T Exchange<T>(object ask)
		{
			InitConnection();
			int size = Marshal.SizeOf(ask.GetType());
			IntPtr data = Marshal.AllocCoTaskMem(size);
			try
			{
				Marshal.StructureToPtr(ask, data, false);
				if (InvProtocol.SendProtocolAskEx(protocolSession, data, size) == 0)
					Check(LicenseServerResponseCode.CantConnectToLicenseServer);
			}
			finally
			{
				Marshal.FreeCoTaskMem(data);
			}
			return Receive<T>();
		}

		private T Receive<T>()
		{
			int size = Marshal.SizeOf(typeof(T));
			IntPtr data = Marshal.AllocCoTaskMem(size);
			try
			{
				if (InvProtocol.GetProtocolResponse(protocolSession, data, size) == 0)
					Check(LicenseServerResponseCode.CantConnectToLicenseServer);
				return (T)Marshal.PtrToStructure(data, typeof(T));
			}
			finally
			{
				Marshal.FreeCoTaskMem(data);
			}
		}

		private void InitConnection()
		{
			if (protocolSession == IntPtr.Zero &&
				InvProtocol.InitProtocolClient(InvUtility.eMigratePC, ".", string.Empty, (int)LicenseProtocol.LicensePortNoDSR, out protocolSession) == 0)
				Check(LicenseServerResponseCode.CantConnectToLicenseServer);
		}

		private static void Check(LicenseServerResponseCode code)
		{
			if (code != LicenseServerResponseCode.Success)
				throw new ProductActivationException(code.ToString(), code);
		}

		private class LicenseInfo : ILicenseInfo
		{
			public LicenseProtocolResponseLicenseInfo Response;
		}
	}
}
