/*
 * Keeps the state of one session over a network stream: its id, a validity flag with an error
 * text, a command counter, and the last command and response types. A System.Timers.Timer is
 * started in the constructor and disables itself when its interval elapses. RefreshSession starts
 * a fresh interval and ResetSession stops the timer and marks the session expired. The session
 * reads and writes no data on the stream itself; the stream and the wait handle are only held here
 * for callers to share.
 */
using System.IO;
using System.Xml.Serialization;
using System.Threading;
using Dravelin.Valmezo.Client.Common.Objects;
using Dravelin.SharedCore.Utils;
using System.Timers;
using System.Net.Security;


namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
    internal class PpsdSession
    {

        string id = "";
        /// <summary>
        /// In milliseconds, because it is assigned directly to Timer.Interval.
        /// </summary>
        long TIMEOUT = 1800000; // 30 minutes
        long cmdCounter = 0;
        string lastErrorDescription = "";
        private bool expired = false;
        bool valid = false;
        System.Timers.Timer sessionTimer = null;

        private XmlCmdType lastCmdType;
        private XmlResponseType lastResponseType;
        /// <summary>
        /// Starts non-signalled and, being ManualReset, stays signalled after Set until Reset is
        /// called. It also serves as the monitor object for the LastCmdType setter, so replacing it
        /// through Locker changes what that setter locks on.
        /// </summary>
        private EventWaitHandle locker = new EventWaitHandle(false, EventResetMode.ManualReset);

        System.IO.Stream netStream;

        public PpsdSession(string idSession, System.IO.Stream nStream) 
        {
            id = idSession;
            valid = true;
            netStream = nStream;
            InitSessionTimer();
        }

        public bool Valid
        {
            get { return valid; }
            set { valid = value; }
        }

        public XmlResponseType LastResponseType
        {
            get { return lastResponseType; }
            set { lastResponseType = value; }
        }

        public EventWaitHandle Locker
        {
            get { return locker; }
            set { locker = value; }
        }

        public System.IO.Stream NetStream
        {
            get { return netStream; }
            set { netStream = value; }
        }


        public XmlCmdType LastCmdType
        {
            get { return lastCmdType; }
            set
            {
                lock (locker)
                {
                    this.lastCmdType = value;
                }
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
        }

        public bool Expired
        {
            get
            {
                return expired;
            }
        }

        public long CmdCounter
        {
            get { return cmdCounter; }
            set { cmdCounter = value; }
        }

        /// <summary>
        /// Setting an error always marks the session invalid, which is what lets
        /// GetLastErrorDescription return it.
        /// </summary>
        public void SetLastErrorDescription(string description)
        {
            valid= false;
            lastErrorDescription = description;
        }

        /// <summary>
        /// The text is returned only while the session is invalid. For example, after
        /// SetLastErrorDescription("x") this returns "x", and once Valid is set back to true it
        /// returns "" even though the stored text is unchanged.
        /// </summary>
        public string GetLastErrorDescription()
        {
            if (valid == false)
            {
                return lastErrorDescription;
            }
            else
            {
                return "";
            }
        }

        private void InitSessionTimer()
        {
            this.sessionTimer = new System.Timers.Timer();            
            this.sessionTimer.Interval = TIMEOUT;
            this.sessionTimer.Enabled = true;
            this.sessionTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimeOutSession);
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, not the caller's thread. Disabling the timer
        /// here stops the default auto-reset, so it fires once per RefreshSession.
        /// </summary>
        private void OnTimeOutSession(object sender, ElapsedEventArgs e)
        {
            this.expired = false;
            this.valid = true;
            sessionTimer.Enabled = false;
        }

        /// <summary>
        /// Assigning Interval before enabling makes the full TIMEOUT count again from now.
        /// </summary>
        public void RefreshSession()
        {
            this.expired = false;
            this.sessionTimer.Interval = TIMEOUT;
            this.sessionTimer.Enabled = true;
        }

        public void ResetSession()
        {
            this.sessionTimer.Enabled = false;
            this.expired = true;
        }
    }
}
