/*
 * Wraps a VimService SOAP client for one vSphere endpoint and tracks whether it is logged in. The
 * constructor builds the ServiceInstance reference from the given value. Connect creates a fresh
 * client, fetches the service content through that reference, logs in through its session manager
 * and raises AfterConnect. Disconnect raises BeforeDisconnect, logs out, disposes the client and
 * clears the content before raising AfterDisconnect, and the properties that read the service
 * content are usable only between those two calls.
 */
using System;
using System.Net;
using Dravelin.SharedCore.Common;
using VimApi;
using Log = Dravelin.SharedCore.Common.Log;

namespace Dravelin.SharedCore.Esx
{
    public class ServiceConnection : IServiceConnection
    {
        public event ConnectionEventHandler AfterConnect;
        public event ConnectionEventHandler AfterDisconnect;
        public event ConnectionEventHandler BeforeDisconnect;

        protected VimService _service;
        protected ConnectionState _state;
        protected ServiceContent _sic;
        protected ManagedObjectReference _svcRef;

        public ServiceConnection(string svcRefVal)
        {
            _state = ConnectionState.Disconnected;

            // Hook up a custom certificate policy so that we can
            // connect to hosts with self-signed SSL certificates
            System.Net.ServicePointManager.CertificatePolicy = new CertPolicy();

            _svcRef = new ManagedObjectReference();
            _svcRef.type = "ServiceInstance";
            _svcRef.Value = svcRefVal;
        }

        /// <summary>
        /// Closes any existing session first; if that Disconnect throws, the exception propagates
        /// and no new connection is made.
        /// </summary>
        public void Connect(string url, string username, string password)
        {

            if (_service != null)
            {
                Disconnect();
            }

            // Retrieve service content and login
            _service = new VimService();
            _service.Url = url;
            // The cookie container keeps the session cookie set by Login, so later calls on
            // _service run in that session.
            _service.CookieContainer = new CookieContainer();

            _sic = _service.RetrieveServiceContent(_svcRef);

            // Login is skipped when the content has no session manager, yet the state still
            // becomes Connected.
            if (_sic.sessionManager != null)
            {
                _service.Login(_sic.sessionManager, username, password, null);
            }
            _state = ConnectionState.Connected;

            // on connect
            if (AfterConnect != null)
            {
                AfterConnect(this, new ConnectionEventArgs());
            }
        }

        public void Connect(string url, string username, string password, int timeOut)
        {

            // Unlike the overload above, a failing Disconnect here is only logged and the new
            // connection still goes ahead.
            if (_service != null)
            {
                try
                {
                    Disconnect();
                }
                catch (System.Exception err)
                {
                    Log.ErrorFormat("ESX server disconnection failed. {0}", err.Message);
                }
            }

            // Retrieve service content and login
            _service = new VimService();
            // Set before any request, so the timeout also covers RetrieveServiceContent and Login.
            _service.Timeout = timeOut;
            _service.Url = url;
            _service.CookieContainer = new CookieContainer();

            _sic = _service.RetrieveServiceContent(_svcRef);

            if (_sic.sessionManager != null)
            {
                _service.Login(_sic.sessionManager, username, password, null);
            }
            _state = ConnectionState.Connected;

            // on connect
            if (AfterConnect != null)
            {
                AfterConnect(this, new ConnectionEventArgs());
            }
        }


        public VimService Service
        {
            get { return _service; }
        }

        public ManagedObjectReference ServiceRef
        {
            get { return _svcRef; }
        }

        public ServiceContent ServiceContent
        {
            get { return _sic; }
        }

        // private members on _sic
        public ManagedObjectReference PropCol
        {
            // Reads through _sic, which is null before Connect and after Disconnect, so these
            // properties throw then.
            get { return _sic.propertyCollector; }
        }

        public ManagedObjectReference Root
        {
            get { return _sic.rootFolder; }
        }

        public ConnectionState State
        {
            get { return _state; }
        }

        public ManagedObjectReference SearchIndex
        {
            get { return _sic.searchIndex; }
        }

        /// <summary>
        /// Does nothing when no client exists, so it may be called more than once.
        /// </summary>
        public void Disconnect()
        {
            if (_service != null)
            {
                // before disconnect
                if (BeforeDisconnect != null)
                {
                    // Raised while the session is still open, so handlers can still make calls on
                    // Service.
                    BeforeDisconnect(this, new ConnectionEventArgs());
                }

                try
                {
                    // Logout failures are only logged, so the client is still disposed and the
                    // state reset.
                    _service.Logout(_sic.sessionManager);
                }
                catch (Exception e)
                {
                    Log.Error(e);
                }
                _service.Dispose();
                _service = null;
                _sic = null;
                _state = ConnectionState.Disconnected;

                // after disconnect
                if (AfterDisconnect != null)
                {
                    AfterDisconnect(this, new ConnectionEventArgs());
                }
            }
        }
    }

    /// <summary>
    /// Carries no data; handlers learn the source only from the sender.
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
    }
}
