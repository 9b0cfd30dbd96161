using System.Net;

namespace Dravelin.SharedCore.License
{
    /// <summary>
    /// Builds the web proxy for the activation requests.
    /// </summary>
    internal static class ProxyBuider
    {
        /// <summary>
        /// Gets the proxy named by the settings, or the system's proxy when they name none.
        /// </summary>
        public static IWebProxy GetProxy(ProxySettings proxySettings)
        {
            // No settings, or no host, falls back to the default web proxy rather than a direct
            // connection.
            if (proxySettings == null || string.IsNullOrEmpty(proxySettings.Host))
                return WebRequest.DefaultWebProxy;

            WebProxy proxy = new WebProxy(proxySettings.Host, proxySettings.Port);
            // Credentials are attached only when a username is given. Otherwise the proxy gets
            // none.
            if (!string.IsNullOrEmpty(proxySettings.Username))
                proxy.Credentials = new NetworkCredential(proxySettings.Username, proxySettings.Password);
            return proxy;
        }
    }
}
