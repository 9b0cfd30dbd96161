/*
 * Holds a host name and a sorted list of credentials for it, and decides equality by resolving
 * hosts through DNS. The generic base keeps credentials behind a lock, lets subclasses add and
 * remove them, and looks them up by port or user. The non-generic subclass fixes the credential
 * type and adds lookup by exact type. Serialization stores only the host and the credential list,
 * so the DNS entry is resolved again after deserialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Net;

namespace Zalvitec.Vmware
{
    [Serializable]
    public abstract class ConnectionInfo<T> :
        ICloneable, ISerializable,
        IEquatable<ConnectionInfo<T>>,
        IEquatable<String>,
        IEquatable<IPHostEntry>
        where T : Credentials
    {
        private List<T> _Credentials;
        private string _Host;
        private IPHostEntry _HostEntry;

        /// <summary>
        /// Subclasses supply an empty instance of their own type, which Clone then fills with this
        /// host and copies of the credentials.
        /// </summary>
        public abstract ConnectionInfo CreateInstance();

        protected ConnectionInfo(SerializationInfo info, StreamingContext context)
        {
            _Host = info.GetString("_Host");
            _Credentials = info.GetValue("_Credentials", typeof(List<T>)) as List<T>;
        }

        protected ConnectionInfo()
        {
            _Host = string.Empty;
            _Credentials = new List<T>();
        }

        protected ConnectionInfo(string host)
            : this()
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            // Whitespace-only hosts are rejected, but a host with surrounding spaces is stored
            // untrimmed.
            if (host.Trim().Length == 0)
            {
                throw new ArgumentException("Cannot be a blank string", "host");
            }
            
            _Host = host;
        }

        public string Host
        {
            get
            {
                return _Host;
            }
            protected set
            {
                _Host = value;
            }
        }

        public virtual IEnumerable<T> Get(int port)
        {
            // publicCredentials returns the same list object, so this is the same lock that Add
            // and Remove take.
            lock (publicCredentials)
            {
                // FindAll returns a new list, so later Add or Remove calls do not affect the
                // caller's result.
                return publicCredentials.FindAll(
                    delegate(T c) { return c.Port == port; }
                );
            }
        }

        public virtual T Get(int port, string user)
        {
            lock (publicCredentials)
            {
                // Returns the first match in sorted order, or null when no credential has this
                // port and user.
                return publicCredentials.Find(
                    delegate(T c)
                    {
                        return c.Port == port && c.User == user;
                    }
                );
            }
        }

        public IPHostEntry HostEntry
        {
            get
            {
                // The host is resolved lazily on first access and then cached. A name that cannot
                // be resolved makes Dns.GetHostEntry throw here, and the same exception surfaces
                // from Equals.
                if (_HostEntry == null)
                {
                    _HostEntry = Dns.GetHostEntry(_Host);
                }

                return _HostEntry;
            }
        }

        public IList<T> Credentials
        {
            get
            {
                // Callers get a read-only wrapper over the live list, so they see later changes
                // but cannot modify it.
                return _Credentials.AsReadOnly();
            }
        }
        
        public override int GetHashCode()
        {
            return _Host.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Dispatches on the runtime type to the typed overloads; any other object, including
            // null, is unequal.
            if (obj is ConnectionInfo<T>)
            {
                return Equals(obj as ConnectionInfo<T>);
            }
            else if (obj is String)
            {
                return Equals(obj as String);
            }
            else if (obj is IPHostEntry)
            {
                return Equals(obj as IPHostEntry);
            }

            return false;
        }

        public override string ToString()
        {
            return base.ToString();
        }

        protected virtual void Add(T credentials)
        {
            lock (_Credentials)
            {
                if (credentials == null)
                {
                    throw new ArgumentNullException("credentials");
                }

                // Credentials that already exist by their own Equals are ignored. Each insertion
                // re-sorts the list, which relies on the credential type's ordering.
                if (!_Credentials.Contains(credentials))
                {
                    _Credentials.Add(credentials);
                    _Credentials.Sort();
                }
            }
        }

        protected virtual void Remove(T credentials)
        {
            lock (_Credentials)
            {
                _Credentials.Remove(credentials);
            }
        }

        protected List<T> publicCredentials
        {
            get
            {
                return _Credentials;
            }
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("_Host", _Host);
            info.AddValue("_Credentials", _Credentials);
        }

        public virtual object Clone()
        {
            ConnectionInfo ci = CreateInstance();
            ci._Host = _Host;
            
            foreach (T c in _Credentials)
            {
                ci.Add(c.Clone() as T);
            }

            return ci;
        }

        public bool Equals(ConnectionInfo<T> other)
        {
            // Requires a shared resolved address and that every credential of other is also held
            // here. Extra credentials on this side are allowed, so a.Equals(b) can hold while
            // b.Equals(a) does not.
            return other != null && 
                Equals(other.HostEntry) &&
                _IsCredentialsMatch(other);
        }

        private bool _IsCredentialsMatch(ConnectionInfo<T> other)
        {
            foreach (T cred in other.Credentials)
            {
                if (!publicCredentials.Contains(cred))
                {
                    return false;
                }
            }

            return true;
        }

        public bool Equals(String other)
        {
            // The string is resolved through DNS on every call.
            return Equals(Dns.GetHostEntry(other));
        }

        public bool Equals(IPHostEntry other)
        {
            IPAddress[] self = HostEntry.AddressList;
            
            foreach (IPAddress ipOther in other.AddressList)
            {
                foreach (IPAddress ipSelf in self)
                {
                    if (ipSelf.Equals(ipOther))
                    {
                        return true;
                    }
                }
            }

            return false;
        }        
    }
    
    [Serializable]
    public abstract class ConnectionInfo :
        ConnectionInfo<Credentials>,
        ISerializable,
        IEquatable<ConnectionInfo>
    {
        protected ConnectionInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected ConnectionInfo(string host)
            : base(host)
        {
        }

        public virtual IList<T> Get<T>()
            where T : Credentials
        {
            lock (publicCredentials)
            {
                // Matches by exact runtime type, so subclasses of T are excluded, and the result
                // is a new list.
                return publicCredentials
                    .FindAll(
                        delegate(Credentials c)
                        {
                            return c.GetType() == typeof(T);
                        }
                    )
                    .ConvertAll<T>(
                        delegate(Credentials c)
                        {
                            return c as T;
                        }
                    );
            }
        }

        public bool Equals(ConnectionInfo other)
        {
            return other != null && base.Equals(other);
        }
    }
}
