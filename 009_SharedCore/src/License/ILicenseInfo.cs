namespace Dravelin.SharedCore.License
{
    /// <summary>
    /// License information that a product activator reads from its license service.
    /// </summary>
    public interface ILicenseInfo
    {
    }
}
