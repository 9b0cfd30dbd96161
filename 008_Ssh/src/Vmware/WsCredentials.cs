/*
 * Credentials for an HTTPS web service, which use port 443 when no port is given. Clone copies the
 * user, password, priority and port into a new instance.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvitec.Vmware
{
    [Serializable]
    public class WsCredentials : Credentials
    {

        protected WsCredentials(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public WsCredentials(string user, string password, int priority, int port)
            : base(user, password, priority, port)
        {
        }

        public WsCredentials(string user, string password, int priority)
            : base(user, password, priority, 443)
        {
        }

        public override string Protocol
        {
            get
            {
                return "https";
            }
        }

        public override object Clone()
        {
            return new WsCredentials(User, Password, Priority, Port);
        }
    }
}
