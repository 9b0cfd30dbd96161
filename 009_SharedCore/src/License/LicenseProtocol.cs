namespace Dravelin.SharedCore.License
{
    /// <summary>
    /// Protocol options of a session with the license service (the options of InvProtocol.InitProtocolClient).
    /// </summary>
    public enum LicenseProtocol
    {
        /// <summary>
        /// The license service at the host named; the same options as the client's check-out sessions give
        /// </summary>
        LicensePortNoDSR = 1
    }
}
