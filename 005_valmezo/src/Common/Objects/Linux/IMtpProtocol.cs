namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
	/// <summary>
	/// The messages of the transfer (MTP) side of a Linux migration session.
	/// </summary>
	internal interface IMtpProtocol
	{
		void MtpProgressTicker(string sid);
		void MtpTransferCancel(string sid);
	}
}
