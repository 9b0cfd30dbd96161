using System;
using XenAPI;
using Dravelin.SharedCore.Common;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace Dravelin.SharedCore.Xen
{
    /// <summary>
    /// Xen server connection provider
    /// </summary>
    /// <remarks>
    /// Implements basic functionality for connecting/disconnecting and retrieving informations from Xen.
    /// </remarks>
    public class XenServiceConnection : IServiceConnection
    {
        private ConnectionState connectionState;

        private XenAPI.Session session;

        private string hostname;

        private string username;

        private string password;

        private int port;

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="XenServiceConnection"/> class.
        /// </summary>
        public XenServiceConnection()
        {            
            connectionState = ConnectionState.Disconnected;
            // The default port is 443. Set Port before the first Connect, because the session is
            // created only once and then reused.
            port = 443;
        }
        #endregion

        #region IServiceConnection Members

        /// <summary>
        /// Connects to the specified hostname.
        /// </summary>
        /// <param name="hostname">The hostname.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        public void Connect(string hostname, string username, string password)
        {
            this.hostname = hostname;
            this.username = username;
            this.password = password;

            // An existing session is reused even if the hostname or port has changed. Call
            // Disconnect first to reach a different host or port.
            if (session == null)
            {
                session = new XenAPI.Session(hostname, port);
            }
            // State becomes Connected only after login succeeds. If login throws, the state is
            // unchanged but the new session and the credentials above are kept.
            session.login_with_password(username, password);
            connectionState = ConnectionState.Connected;
        }

        /// <summary>
        /// Connects to the specified hostname.
        /// </summary>
        /// <param name="hostname">The hostname.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="timeOut">Timeout for connection or operation nearest to completion.</param>
        public void Connect(string hostname, string username, string password, int timeOut)
        {
            Connect(hostname, username, password);
        }

        /// <summary>
        /// Disconnects from service this instance.
        /// </summary> 
        public void Disconnect()
        {
            // Clearing the session makes the next Connect build a new one from the current
            // hostname and port.
            session = null;
            connectionState = ConnectionState.Disconnected;
        }

        /// <summary>
        /// Retrieve datastores by filtering of types
        /// </summary>
        /// <param name="filterByType">List of types what you want to retrieve (exapmle: lvm, nfs, iso, etc.)</param>
        /// <returns>List of names that are matching with filter.
        /// </returns>
        public StringCollection GetStorageRepository(StringCollection filterByType)
        {
            StringCollection storageRepositoryNames = new StringCollection();

            // When not connected this returns an empty collection instead of throwing, so callers
            // cannot tell that apart from no matches.
            if (connectionState == ConnectionState.Connected && session != null)
            {
                List<XenRef<SR>> allStorageRepository = XenAPI.SR.get_all(session);

                string currentStorageTpye;
                //sprehajamo se po data storih in če se tip mačka s tipom storage retrievamo label v križneo listo
                foreach (XenRef<SR> storageRepository in allStorageRepository)
                {
                    // Each repository costs a type call, and the label is fetched only for
                    // matches. Matching is exact and case-sensitive, and filterByType must be
                    // non-null once any repository exists.
                    currentStorageTpye = XenAPI.SR.get_type(session, storageRepository.ServerOpaqueRef);
                    if (filterByType.Contains(currentStorageTpye))
                    {
                        storageRepositoryNames.Add(XenAPI.SR.get_name_label(session, storageRepository.ServerOpaqueRef));
                    }
                }
            }
            return storageRepositoryNames;
        }
        #endregion

        #region public properties

        /// <summary>
        /// Gets the service instance.
        /// </summary>
        public Session Session
        {
            get { return session; }
        }

        /// <summary>
        /// Gets the hostname.
        /// </summary>
        public string Hostname
        {
            get { return hostname; }
        }

        /// <summary>
        /// Gets the username.
        /// </summary>
        public string Username
        {
            get { return username; }
        }

        /// <summary>
        /// Gets the password.
        /// </summary>
        public string Password
        {
            get { return password; }
        }

        /// <summary>
        /// Port for connection to Xen SDK
        /// </summary>
        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        /// <summary>
        /// Connection state of service instance
        /// </summary>
        public ConnectionState State
        {
            get { return connectionState; }
        }
        #endregion
    }
}
