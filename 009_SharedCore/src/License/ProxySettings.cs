/*
 * Serializable holder for proxy host, port, user name and password. Each property reads or writes
 * its backing field unchecked, so an unset port stays 0 and unset strings stay null.
 */
using System;

namespace Dravelin.SharedCore.License
{
    /// <summary>
    /// Proxy connection settings
    /// </summary>
    [Serializable]
    public class ProxySettings
    {
        /// <summary>
        /// Host
        /// </summary>
        private string host;
        /// <summary>
        /// Port
        /// </summary>
        private int port;
        /// <summary>
        /// User name
        /// </summary>
        private string username;
        /// <summary>
        /// Password
        /// </summary>
        private string password;

        public string Host
        {
            get { return host; }
            set { host = value; }
        }
        public int Port
        {
            get { return port; }
            set { port = value; }
        }
        public string Username
        {
            get { return username; }
            set { username = value; }
        }
        /// <summary>
        /// The password is kept and returned exactly as assigned, as a plain string field.
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
    }
}
