/*
 * Adds a preferred web-service credential that is both kept in the shared credential list and
 * cached in a field.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace Zalvitec.Vmware.Vim
{
    [Serializable]
    public abstract class ConnectionInfo : Zalvitec.Vmware.ConnectionInfo
    {
        private WsCredentials _WsCredentials;

        protected ConnectionInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected ConnectionInfo(string host, WsCredentials wsCredentials)
            : base(host)
        {
            WsCredentials = wsCredentials;
        }

        public WsCredentials WsCredentials
        {
            get
            {
                // When the field is unset, as after deserialization, it falls back to the first
                // WsCredentials in sorted order.
                if (_WsCredentials == null)
                {
                    IList<WsCredentials> credentials = Get<WsCredentials>();
                    if (credentials.Count > 0)
                    {
                        _WsCredentials = credentials[0];
                    }
                }
                return _WsCredentials;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("WsCredentials");
                }

                // Removing before adding replaces an equal entry with this instance, because Add
                // skips values already present.
                Remove(value);
                Add(value);
                _WsCredentials = value;
            }
        }
    }
}
