/*
 * Implements a client for an XML command protocol that runs over per-session streams. Each Ppsd
 * method writes one command element as ASCII XML to the session's network stream, then blocks on
 * the session's Locker until a reply arrives. Incoming text goes through Parse, which splits it
 * into complete top-level messages; ProcessMessage then extracts the command, sid and cmd-number.
 * The Dispatch methods record the outcome on the matching session and set its Locker. Every
 * command carries the session's CmdCounter, which the reply must echo and which advances only
 * after a reply. Progress messages become a three-step status raised through ProgressChanged,
 * while alerts and error statuses mark the session invalid with a stored description.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Capture;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedCore.Tools.InvToolContainers;
using Dravelin.SharedCore.VirtualMachineConfiguration;
using Dravelin.SharedCore.VirtualMachineConfiguration.Devices;

namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
    internal class LinuxProtocolImplementation : IMtpProtocol, IPpsdProtocol
    {
        /// <summary>
        /// Maximum size in bytes of an outgoing command; each Ppsd method copies its serialized XML
        /// into a buffer of this length and throws if the message does not fit whole.
        /// </summary>
        private const int bufferLength = 5120;
        /// <summary>
        /// Milliseconds passed to WaitOne for each reply; 2,000,000 ms is roughly 33 minutes before
        /// a command counts as unanswered.
        /// </summary>
        private const int timeout = 2000000;
        /// <summary>
        /// Open sessions keyed by PpsdSession.Id; PpsdOpen adds entries, and every other command
        /// and every incoming reply finds its session by the sid it carries.
        /// </summary>
        private Dictionary<string, PpsdSession> sessions;
        /// <summary>
        /// Holds the list passed to the second constructor.
        /// </summary>
        private List<LinuxMessage> queue;
        /// <summary>
        /// One disk slot shared by all sessions: PpsdReserveVd stores its new VirtualDisk here
        /// before sending, and the Reservevd branch of DispatchMessage fills it from the reply, so
        /// a reply always updates the most recent reservation.
        /// </summary>
        private object reservedDisk;
        /// <summary>
        /// Backing delegate for ProgressChanged, invoked by DispatchProgressTicker.
        /// </summary>
        private LinuxMigrationProgressChangedEventHandler progressChanged;

        public event LinuxMigrationProgressChangedEventHandler ProgressChanged
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // cannot lose a handler while the delegate is recombined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                progressChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                progressChanged -= value;
            }
        }

        /// <summary>
        /// Leaves queue null; only the session dictionary is created.
        /// </summary>
        public LinuxProtocolImplementation()
        {
            sessions = new Dictionary<string, PpsdSession>();
        }

        public LinuxProtocolImplementation(List<LinuxMessage> outQueue)
        {
            queue = outQueue;
            sessions = new Dictionary<string, PpsdSession>();
        }

        /// <summary>
        /// Returns the whole seconds elapsed between the fixed start date built below and the
        /// current UTC time, as a decimal string; for example, 90 seconds past that date gives
        /// "90".
        /// </summary>
        private string TimeStamp()
        {
            // The cast to int drops the fractional part of TotalSeconds.
            int secondsSince1970 = (int)(DateTime.UtcNow - new DateTime(0x7b2, 1, 1)).TotalSeconds;
            return secondsSince1970.ToString();
        }

        /// <summary>
        /// Creates a session for the task's target VM and registers it. It then sends the open
        /// command with CPU and memory settings and blocks until a status reply arrives. The
        /// session's Id, counter and stream set up here are what every later Ppsd call and reply
        /// relies on.
        /// </summary>
        public void PpsdOpen(MigrationTask task, Stream oStream)
        {
            PpsdSession session = new PpsdSession(task.TargetVMName, oStream);
            // Dictionary.Add throws ArgumentException if a session with the same Id is already
            // registered.
            sessions.Add(session.Id, session);
            MemoryStream w = new MemoryStream();
            // With ASCII encoding, the writer emits an XML declaration naming that encoding, and
            // all bytes land in the memory stream w.
            XmlTextWriter writer = new XmlTextWriter(w, Encoding.ASCII);
            writer.WriteStartDocument();
            writer.WriteStartElement("open");
            // The reply's cmd-number must equal this counter or DispatchMessage rejects it, which
            // is why the counter advances only after the reply has been handled.
            writer.WriteElementString("cmd-number", session.CmdCounter.ToString());
            writer.WriteElementString("sid", session.Id);
            writer.WriteElementString("timestamp", this.TimeStamp());
            // When Notes is non-empty, a description element is sent with fixed text and the
            // current local short date; the Notes text itself is not included.
            if (!string.IsNullOrEmpty(task.VmOptions.Notes))
            {
                writer.WriteElementString("description", "Created by vConverter " + DateTime.Now.ToShortDateString());
            }
            writer.WriteElementString("vcpus-number", task.VmOptions.CpuCount.ToString());
            // RamCount is scaled by 1024 twice in long arithmetic, so large values don't overflow
            // int: 2048 becomes 2,147,483,648. All four memory limits get this same value, which
            // pins dynamic and static memory to one size.
            writer.WriteElementString("dynamic-memory-max", ((task.VmOptions.RamCount * 0x400L) * 0x400L).ToString());
            writer.WriteElementString("dynamic-memory-min", ((task.VmOptions.RamCount * 0x400L) * 0x400L).ToString());
            writer.WriteElementString("static-memory-min", ((task.VmOptions.RamCount * 0x400L) * 0x400L).ToString());
            writer.WriteElementString("static-memory-max", ((task.VmOptions.RamCount * 0x400L) * 0x400L).ToString());
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            // A message longer than bufferLength is cut short by Read, so messageLength falls
            // below count and the exception below fires instead of sending partial XML.
            byte[] buffer = new byte[bufferLength];
            int count = (int)w.Length;
            // Rewinding is required after writing; otherwise Read starts at the end of the stream
            // and returns 0.
            w.Seek(0L, SeekOrigin.Begin);
            int messageLength = w.Read(buffer, 0, bufferLength);
            if (messageLength != count)
            {
                throw new InvException("Cannot create output message");
            }
            // LastCmdType is cleared and Locker reset before the write, so a reply that arrives
            // immediately is the one WaitOne sees. Resetting after the write could erase a Set
            // from a fast reply.
            session.LastCmdType = XmlCmdType.Noninitialized;
            session.Locker.Reset();
            session.NetStream.Write(buffer, 0, messageLength);
            session.NetStream.Flush();
            // Success is judged by LastResponseType alone, which DispatchMessage sets just before
            // it signals.
            session.Locker.WaitOne(timeout, false);
            // DispatchMessage leaves Ack replies unsignalled, so only a status reply passes here.
            // An error status still arrives as Status, but it leaves the session with Valid false.
            if (session.LastResponseType != XmlResponseType.Status)
            {
                throw new InvException("Error opening PPSD session : reply not received");
            }
            // Advancing after the reply means that if open went out with n, the next command goes
            // out with n+1.
            session.CmdCounter += 1L;
            session.LastCmdType = XmlCmdType.Open;
        }

        /// <summary>
        /// Sends close for an existing session, adding destroy=1 when clearVM is true, and waits
        /// for the status reply. The session remains in the dictionary afterwards.
        /// </summary>
        public void PpsdClose(string sid, bool clearVM)
        {
            PpsdSession session = sessions[sid];
            if (session == null)
            {
                throw new InvException("Session " + sid + " not found (Close)");
            }
            MemoryStream w = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(w, Encoding.ASCII);
            writer.WriteStartDocument();
            writer.WriteStartElement("close");
            writer.WriteElementString("sid", session.Id);
            writer.WriteElementString("cmd-number", session.CmdCounter.ToString());
            if (clearVM)
            {
                writer.WriteElementString("destroy", "1");
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            byte[] buffer = new byte[bufferLength];
            int count = (int)w.Length;
            w.Seek(0L, SeekOrigin.Begin);
            int messageLength = w.Read(buffer, 0, bufferLength);
            if (messageLength != count)
            {
                throw new InvException("Cannot create output message (Close)");
            }
            // Uses the same reset, write, wait handshake as PpsdOpen, but here a timed-out wait
            // also fails the call.
            session.Locker.Reset();
            session.NetStream.Write(buffer, 0, messageLength);
            session.NetStream.Flush();
            if (!session.Locker.WaitOne(timeout, false) || session.LastResponseType != XmlResponseType.Status)
            {
                throw new InvException("Error closing Session : reply not received");
            }
            session.CmdCounter += 1L;
            session.LastCmdType = XmlCmdType.Close;
        }

        /// <summary>
        /// Builds and returns a VirtualDisk whose BlockDevice and AbsoluteFilePath are filled in
        /// from the reply's vdi-uuid and vbd-uuid by DispatchMessage before the wait ends.
        /// </summary>
        public VirtualDisk PpsdReserveVd(string sid, string datastore, string nameLabel, int devNumber, long virtual_size, string vaUuid)
        {
            VirtualDisk disk = new VirtualDisk();
            // Must be set before the command is sent, because the reply handler writes into this
            // object while this method is still waiting.
            reservedDisk = disk;
            PpsdSession session = sessions[sid];
            if (session == null)
            {
                throw new InvException("Session " + sid + " not found (ReserveVd)");
            }
            MemoryStream w = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(w, Encoding.ASCII);
            writer.WriteStartDocument();
            writer.WriteStartElement("reserve-vd");
            writer.WriteElementString("sid", session.Id);
            writer.WriteElementString("cmd-number", session.CmdCounter.ToString());
            writer.WriteElementString("timestamp", this.TimeStamp());
            // The datastore argument travels as sr-uuid and vaUuid as vm-uuid, while virtual_size
            // is sent as its plain decimal value.
            writer.WriteElementString("sr-uuid", datastore);
            writer.WriteElementString("vd-device", devNumber.ToString());
            writer.WriteElementString("vd-name", nameLabel);
            writer.WriteElementString("vd-size", virtual_size.ToString());
            writer.WriteElementString("vm-uuid", vaUuid);
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            byte[] buffer = new byte[bufferLength];
            int count = (int)w.Length;
            w.Seek(0L, SeekOrigin.Begin);
            int messageLength = w.Read(buffer, 0, bufferLength);
            if (messageLength != count)
            {
                throw new InvException("Cannot create output message (ReserveVd)");
            }
            session.Locker.Reset();
            session.NetStream.Write(buffer, 0, messageLength);
            session.NetStream.Flush();
            if (!session.Locker.WaitOne(timeout, false) || session.LastResponseType != XmlResponseType.Status)
            {
                throw new InvException("Error Creating Virtual Disk : reply not received");
            }
            // DispatchMessage clears Valid when the status code resolves to an error or the reply
            // can't be read, and stores the reason for GetLastErrorDescription. This check turns a
            // received-but-failed reply into an exception.
            if (!session.Valid)
            {
                throw new InvException(session.GetLastErrorDescription());
            }
            session.CmdCounter += 1L;
            session.LastCmdType = XmlCmdType.Reservevd;
            return disk;
        }

        /// <summary>
        /// Sends release-vd carrying the two identifiers under the element names vdb-uuid and
        /// vdi-uuid. It fails on timeout, on a non-status reply or when the session was invalidated
        /// by the reply.
        /// </summary>
        public void PpsdReleaseVd(string sid, string uuidVbd, string uuidVdi)
        {
            PpsdSession session = sessions[sid];
            if (session == null)
            {
                throw new InvException("Session " + sid + " not found (ReleaseVd)");
            }
            MemoryStream w = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(w, Encoding.ASCII);
            writer.WriteStartDocument();
            writer.WriteStartElement("release-vd");
            writer.WriteElementString("sid", session.Id);
            writer.WriteElementString("cmd-number", session.CmdCounter.ToString());
            writer.WriteElementString("timestamp", this.TimeStamp());
            writer.WriteElementString("vdb-uuid", uuidVbd);
            writer.WriteElementString("vdi-uuid", uuidVdi);
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            byte[] buffer = new byte[bufferLength];
            int count = (int)w.Length;
            w.Seek(0L, SeekOrigin.Begin);
            int messageLength = w.Read(buffer, 0, bufferLength);
            if (messageLength != count)
            {
                throw new InvException("Cannot create output message (ReleaseVd)");
            }
            session.Locker.Reset();
            session.NetStream.Write(buffer, 0, messageLength);
            session.NetStream.Flush();
            if (!session.Locker.WaitOne(timeout, false) || session.LastResponseType != XmlResponseType.Status)
            {
                throw new InvException("Error On Releasing Virtual Disk : reply not received");
            }
            if (!session.Valid)
            {
                throw new InvException(session.GetLastErrorDescription());
            }
            session.CmdCounter += 1L;
            session.LastCmdType = XmlCmdType.Releasevd;
        }

        /// <summary>
        /// Sends start-grab and waits for a status. Its reply goes through the default branch of
        /// DispatchMessage, which records the reply without parsing a status code.
        /// </summary>
        public void PpsdStartGrab(string sid)
        {
            PpsdSession session = sessions[sid];
            if (session == null)
            {
                throw new InvException("Session " + sid + " not found (StartGrab)");
            }
            MemoryStream w = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(w, Encoding.ASCII);
            writer.WriteStartDocument();
            writer.WriteStartElement("start-grab");
            writer.WriteElementString("sid", session.Id);
            writer.WriteElementString("cmd-number", session.CmdCounter.ToString());
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            byte[] buffer = new byte[bufferLength];
            int count = (int)w.Length;
            w.Seek(0L, SeekOrigin.Begin);
            int messageLength = w.Read(buffer, 0, bufferLength);
            if (messageLength != count)
            {
                throw new InvException("Cannot create output message (StartGrab)");
            }
            session.Locker.Reset();
            session.NetStream.Write(buffer, 0, messageLength);
            session.NetStream.Flush();
            if (!session.Locker.WaitOne(timeout, false) || session.LastResponseType != XmlResponseType.Status)
            {
                throw new InvException("Error sending StartGrab : reply not received");
            }
            session.CmdCounter += 1L;
            session.LastCmdType = XmlCmdType.Startgrab;
        }

        /// <summary>
        /// Reports that grabbing has finished, passing the caller's descriptor as element text;
        /// XmlTextWriter escapes markup characters in it.
        /// </summary>
        public void PpsdGrabCompleted(string sid, string descriptor)
        {
            PpsdSession session = sessions[sid];
            if (session == null)
            {
                throw new InvException("Session " + sid + " not found (GrabCompleted)");
            }
            MemoryStream w = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(w, Encoding.ASCII);
            writer.WriteStartDocument();
            writer.WriteStartElement("grab-completed");
            writer.WriteElementString("sid", session.Id);
            writer.WriteElementString("cmd-number", session.CmdCounter.ToString());
            writer.WriteElementString("descriptor", descriptor);
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            byte[] buffer = new byte[bufferLength];
            int count = (int)w.Length;
            w.Seek(0L, SeekOrigin.Begin);
            int messageLength = w.Read(buffer, 0, bufferLength);
            if (messageLength != count)
            {
                throw new InvException("Cannot create output message (GrabCompleted)");
            }
            session.Locker.Reset();
            session.NetStream.Write(buffer, 0, messageLength);
            session.NetStream.Flush();
            if (!session.Locker.WaitOne(timeout, false) || session.LastResponseType != XmlResponseType.Status)
            {
                throw new InvException("Error sending GrabCompleted : reply not received");
            }
            session.CmdCounter += 1L;
            session.LastCmdType = XmlCmdType.Grabcompleted;
        }

        /// <summary>
        /// Sends start-processing. Like start-grab, its reply is recorded by the default branch of
        /// DispatchMessage without status parsing.
        /// </summary>
        public void PpsdStartProcessing(string sid)
        {
            PpsdSession session = sessions[sid];
            if (session == null)
            {
                throw new InvException("Session " + sid + " not found (Startprocessing)");
            }
            MemoryStream w = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(w, Encoding.ASCII);
            writer.WriteStartDocument();
            writer.WriteStartElement("start-processing");
            writer.WriteElementString("sid", session.Id);
            writer.WriteElementString("cmd-number", session.CmdCounter.ToString());
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            byte[] buffer = new byte[bufferLength];
            int count = (int)w.Length;
            w.Seek(0L, SeekOrigin.Begin);
            int messageLength = w.Read(buffer, 0, bufferLength);
            if (messageLength != count)
            {
                throw new InvException("Cannot create output message (Startprocessing)");
            }
            session.Locker.Reset();
            session.NetStream.Write(buffer, 0, messageLength);
            session.NetStream.Flush();
            if (!session.Locker.WaitOne(timeout, false) || session.LastResponseType != XmlResponseType.Status)
            {
                throw new InvException("Error sending StartProcessing : reply not received");
            }
            session.CmdCounter += 1L;
            session.LastCmdType = XmlCmdType.Startprocessing;
        }

        /// <summary>
        /// Has no body, so calling it has no effect.
        /// </summary>
        public void PpsdProgressTicker(string sid)
        {
        }

        /// <summary>
        /// Handles an alert for a session. It always ends with the session marked invalid, its
        /// description recorded and the waiting command released with response type Alert, so a
        /// pending Ppsd call then fails its Status check.
        /// </summary>
        private void DispatchAlert(string sid, XmlResponseType response, XmlCmdType cmd, long cmdCount, string message)
        {
            PpsdSession session = this.sessions[sid];
            if (session == null)
            {
                throw new InvException("Session " + sid + " not found (Startprocessing)");
            }
            try
            {
                XmlDocument document = new XmlDocument();
                // A null resolver stops DTDs or external entities named in the message from being
                // fetched.
                document.XmlResolver = null;
                document.LoadXml(message);
                // The alert's description text becomes the exception message. Both throws below
                // are caught by this method's own InvException handler, which is how that text
                // reaches the session.
                if ((document.SelectSingleNode("/alert/description") != null) && (document.SelectSingleNode("/alert/description").FirstChild != null))
                {
                    Log.FatalFormat("Session {0} throws an alert: {1}", new object[] { sid, document.SelectSingleNode("/alert/description").FirstChild.Value });
                    throw new InvException(document.SelectSingleNode("/alert/description").FirstChild.Value);
                }
                throw new InvException("Session " + sid + " throws an alert! (no description found)");
            }
            catch (XmlException exception)
            {
                Log.ErrorFormat("Linux XML protocol error ", new object[] { exception.Message });
                session.SetLastErrorDescription("Linux XML protocol error " + exception.Message);
                session.Valid = false;
            }
            catch (InvException exception)
            {
                Log.ErrorFormat("Linux ppsd returned an error ", new object[] { exception.Message });
                session.SetLastErrorDescription("Linux ppsd returned an error " + exception.Message);
                session.Valid = false;
            }
            // cmd is whatever ProcessMessage had parsed so far, which can be Noninitialized
            // because alerts are dispatched without needing a command element.
            session.LastCmdType = cmd;
            session.LastResponseType = response;
            session.Locker.Set();
        }

        /// <summary>
        /// Turns a progress-migration message into a three-operation status and raises
        /// ProgressChanged. With percents 40 the progress reads [100, 40, -1] and the current
        /// operation is 2. The sid, cmd and count arguments are not consulted.
        /// </summary>
        private void DispatchProgressTicker(string sid, XmlResponseType response, XmlCmdType cmd, long cmdCount, string message)
        {
            ResponseToolStatus status = new ResponseToolStatus();
            status.TotalOperations = 3;
            status.OperationProgress = new short[3];
            status.CurrentOperationId = 2;
            status.CurrentOperationString = "Running";
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(message);
                // If percents is absent, the array keeps its default zeros and the event still
                // fires.
                if (document.SelectSingleNode("/progress-migration/percents") != null)
                {
                    status.OperationProgress[0] = 100;
                    status.OperationProgress[1] = Convert.ToInt16(document.SelectSingleNode("/progress-migration/percents").FirstChild.Value);
                    status.OperationProgress[2] = -1;
                }
            }
            catch (XmlException exception)
            {
                // Parse failures are only logged; the event below still fires with whatever status
                // was built.
                Log.Error("Error parsing xml Progress Ticker :" + exception.Message);
            }
            if (this.progressChanged != null)
            {
                this.progressChanged(this, new LinuxMigrationProgressChangedEventArgs(typeof(CaptureToolState), status));
            }
        }

        /// <summary>
        /// Maps a status code to a severity, then either logs or throws. Critical, Error and
        /// Unknown throw InvException with the description, while Information and Warning only log.
        /// </summary>
        private void PerformErrorChecking(string status, string description)
        {
            LinuxErrorSeverity severity = (LinuxErrorSeverity)ResolveErrorSeverity(status);
            switch (severity)
            {
                case LinuxErrorSeverity.Critical:
                    Log.Fatal(description);
                    throw new InvException(severity.ToString() + " " + description);

                case LinuxErrorSeverity.Error:
                    Log.Error(description);
                    throw new InvException(severity.ToString() + " " + description);

                case LinuxErrorSeverity.Information:
                    Log.Info(description);
                    break;

                case LinuxErrorSeverity.Warning:
                    Log.Warn(description);
                    break;

                case LinuxErrorSeverity.Unknown:
                    Log.InfoFormat("Unknown Linux Error: {0}", new object[] { description });
                    throw new InvException("Unknown Linux Error: " + description);
            }
        }

        /// <summary>
        /// Parses status as hexadecimal and returns the first LinuxErrorSeverity member, in
        /// ascending value order, whose attribute mask shares any bit with the code. "0" returns
        /// Information without parsing. Text that isn't hex gives Critical, and a code matching no
        /// mask gives Unknown.
        /// </summary>
        private Enum ResolveErrorSeverity(string status)
        {
            if (status == "0")
            {
                return LinuxErrorSeverity.Information;
            }
            try
            {
                short startIndex = 0;
                // A leading "0x" or "0X" puts the x at index 1, so two characters are skipped:
                // "0x10" parses "10" as 16. An x at index 0 is not treated as a prefix and is left
                // for the hex parse to reject.
                if (status.IndexOf("x", StringComparison.OrdinalIgnoreCase) > 0)
                {
                    startIndex = 2;
                }
                uint statusCode = uint.Parse(status.Substring(startIndex), System.Globalization.NumberStyles.HexNumber);
                foreach (object severity in Enum.GetValues(typeof(LinuxErrorSeverity)))
                {
                    LinuxErrorSeverityAttribute customAttribute = (LinuxErrorSeverityAttribute)Attribute.GetCustomAttribute(typeof(LinuxErrorSeverity).GetField(Enum.GetName(typeof(LinuxErrorSeverity), severity)), typeof(LinuxErrorSeverityAttribute));
                    // This is a bitwise test, not equality, so a code with several bits set
                    // matches whichever severity's mask is reached first.
                    if ((customAttribute.Status & statusCode) > 0L)
                    {
                        return (Enum)severity;
                    }
                }
            }
            catch (FormatException)
            {
                return LinuxErrorSeverity.Critical;
            }
            return LinuxErrorSeverity.Unknown;
        }

        /// <summary>
        /// Routes a reply that names a command to its session, requiring the echoed cmd-number to
        /// equal the session's counter. For open, reserve-vd and release-vd, a non-ack reply is
        /// checked for its status code. Any other command just records the reply and signals.
        /// </summary>
        private void DispatchMessage(string sid, XmlResponseType response, XmlCmdType cmd, long cmdCount, string message)
        {
            PpsdSession session = this.sessions[sid];
            if (sid == null)
            {
                throw new InvException("Session " + sid + " not found (Dispatch)");
            }
            // A reply echoing a different counter is rejected before any session state changes, so
            // it sends no signal to the waiting command.
            if (cmdCount != session.CmdCounter)
            {
                throw new InvException("Error in command count session:" + sid);
            }
            switch (cmd)
            {
                case XmlCmdType.Open:
                    // An ack only confirms receipt; leaving Locker unset keeps the sender waiting
                    // for the status reply that follows.
                    if (response != XmlResponseType.Ack)
                    {
                        try
                        {
                            XmlDocument document = new XmlDocument();
                            document.XmlResolver = null;
                            document.LoadXml(message);
                            // When a status code is present, PerformErrorChecking decides the
                            // outcome: Information and Warning pass, and anything else throws and
                            // is caught below. Without a status code, the description text itself
                            // becomes the error.
                            if ((document.SelectSingleNode("/status/status") != null) && (document.SelectSingleNode("/status/status").FirstChild != null))
                            {
                                if ((document.SelectSingleNode("/status/description") != null) && (document.SelectSingleNode("/status/description").FirstChild != null))
                                {
                                    this.PerformErrorChecking(document.SelectSingleNode("/status/status").FirstChild.Value, document.SelectSingleNode("/status/description").FirstChild.Value);
                                }
                                else
                                {
                                    this.PerformErrorChecking(document.SelectSingleNode("/status/status").FirstChild.Value, "");
                                }
                            }
                            else
                            {
                                string description = document.SelectSingleNode("/status/description").FirstChild.Value;
                                throw new InvException(description);
                            }
                        }
                        catch (XmlException exception)
                        {
                            Log.ErrorFormat("Linux XML protocol error ", new object[] { exception.Message });
                            session.SetLastErrorDescription("Linux XML protocol error " + exception.Message);
                            session.Valid = false;
                        }
                        catch (InvException exception)
                        {
                            Log.ErrorFormat("Linux ppsd returned an error ", new object[] { exception.Message });
                            session.SetLastErrorDescription("Linux ppsd returned an error " + exception.Message);
                            session.Valid = false;
                        }
                        // Signalling comes after the catches, so the waiter wakes whether the
                        // status was good or bad, and tells the two apart through Valid.
                        session.LastCmdType = cmd;
                        session.LastResponseType = response;
                        session.Locker.Set();
                    }
                    break;

                case XmlCmdType.Reservevd:
                    if (response != XmlResponseType.Ack)
                    {
                        try
                        {
                            XmlDocument document = new XmlDocument();
                            document.XmlResolver = null;
                            document.LoadXml(message);
                            if ((document.SelectSingleNode("/status/status") != null) && (document.SelectSingleNode("/status/status").FirstChild != null))
                            {
                                if ((document.SelectSingleNode("/status/description") != null) && (document.SelectSingleNode("/status/description").FirstChild != null))
                                {
                                    this.PerformErrorChecking(document.SelectSingleNode("/status/status").FirstChild.Value, document.SelectSingleNode("/status/description").FirstChild.Value);
                                }
                                else
                                {
                                    this.PerformErrorChecking(document.SelectSingleNode("/status/status").FirstChild.Value, "");
                                }
                            }
                            else
                            {
                                string description = document.SelectSingleNode("/status/description").FirstChild.Value;
                                throw new InvException(description);
                            }
                            // Reached only when the status did not throw. A missing uuid node
                            // raises an exception that the general catch below handles, which
                            // invalidates the session.
                            if (this.reservedDisk != null)
                            {
                                ((VirtualDisk)this.reservedDisk).BlockDevice = document.SelectSingleNode("/status/vdi-uuid").FirstChild.Value;
                                ((VirtualDisk)this.reservedDisk).AbsoluteFilePath = document.SelectSingleNode("/status/vbd-uuid").FirstChild.Value;
                            }
                        }
                        catch (XmlException exception)
                        {
                            Log.ErrorFormat("Reservevd: Linux XML protocol error ", new object[] { exception.Message });
                            session.SetLastErrorDescription("Reservevd: Linux XML protocol error " + exception.Message);
                            session.Valid = false;
                        }
                        catch (InvException exception)
                        {
                            Log.ErrorFormat("Reservevd: Linux ppsd returned an error ", new object[] { exception.Message });
                            session.SetLastErrorDescription("Reservevd: Linux ppsd returned an error " + exception.Message);
                            session.Valid = false;
                        }
                        catch (Exception exception)
                        {
                            // Catches anything else, such as a missing uuid node, so the waiter is
                            // still signalled instead of running to timeout.
                            Log.ErrorFormat("Reservevd: error ", new object[] { exception.Message });
                            session.SetLastErrorDescription("Reservevd: error " + exception.Message);
                            session.Valid = false;
                        }
                        session.LastCmdType = cmd;
                        session.LastResponseType = response;
                        session.Locker.Set();
                    }
                    break;

                case XmlCmdType.Releasevd:
                    if (response != XmlResponseType.Ack)
                    {
                        try
                        {
                            XmlDocument document = new XmlDocument();
                            document.XmlResolver = null;
                            document.LoadXml(message);
                            if ((document.SelectSingleNode("/status/status") != null) && (document.SelectSingleNode("/status/status").FirstChild != null))
                            {
                                if ((document.SelectSingleNode("/status/description") != null) && (document.SelectSingleNode("/status/description").FirstChild != null))
                                {
                                    this.PerformErrorChecking(document.SelectSingleNode("/status/status").FirstChild.Value, document.SelectSingleNode("/status/description").FirstChild.Value);
                                }
                                else
                                {
                                    this.PerformErrorChecking(document.SelectSingleNode("/status/status").FirstChild.Value, "");
                                }
                            }
                            else
                            {
                                string description = document.SelectSingleNode("/status/description").FirstChild.Value;
                                throw new InvException(description);
                            }
                        }
                        catch (Exception exception)
                        {
                            // Every failure in the release-vd reply shares this one handler.
                            Log.ErrorFormat("Linux XML protocol error {0}", new object[] { exception.Message });
                            session.Valid = false;
                            session.LastCmdType = XmlCmdType.Reservevd;
                            session.SetLastErrorDescription("Error in ReleaseVd response packet " + exception.Message);
                        }
                        // This overrides the value set in the catch, so after a release-vd reply
                        // the session records Releasevd.
                        session.LastCmdType = XmlCmdType.Releasevd;
                        session.LastResponseType = response;
                        session.Locker.Set();
                    }
                    break;

                default:
                    // Any other command arrives here; the reply is recorded and signalled without
                    // looking at its content.
                    if (response != XmlResponseType.Ack)
                    {
                        session.LastCmdType = cmd;
                        session.LastResponseType = response;
                        session.Locker.Set();
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes the caller's text verbatim as ASCII on the session's stream and waits for a
        /// status reply, as PpsdOpen does. Afterwards the counter advances and LastCmdType is set
        /// to Open. Encoding.ASCII turns non-ASCII characters into '?'.
        /// </summary>
        public void SendMessage(string sid, string messageText)
        {
            PpsdSession session = sessions[sid];
            if (session == null)
            {
                throw new InvException("Session " + sid + " not found (ReserveVd)");
            }
            session.LastCmdType = XmlCmdType.Noninitialized;
            session.Locker.Reset();
            session.NetStream.Write(Encoding.ASCII.GetBytes(messageText), 0, Encoding.ASCII.GetByteCount(messageText));
            session.NetStream.Flush();
            if (!session.Locker.WaitOne(timeout, false) || session.LastResponseType != XmlResponseType.Status)
            {
                throw new InvException("Error opening PPSD session : reply not received");
            }
            session.CmdCounter += 1L;
            session.LastCmdType = XmlCmdType.Open;
        }

        /// <summary>
        /// Reads one complete XML message node by node, collecting the root kind (ack, status,
        /// progress-migration or alert), the command name, the sid and the cmd-number. It
        /// dispatches as soon as enough is known and then stops reading.
        /// </summary>
        public void ProcessMessage(string message)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(message);
            MemoryStream stream = new MemoryStream(buffer);
            XmlTextReader reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            XmlCmdType cmdType = XmlCmdType.Noninitialized;
            XmlResponseType responseType = XmlResponseType.Noninitialized;
            string sid = "";
            // -1 means no cmd-number has been read yet.
            int cmdCount = -1;
            try
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                        {
                            string localName = reader.LocalName;
                            if (localName != null)
                            {
                                if (!(localName == "ack"))
                                {
                                    if (localName == "status")
                                    {
                                        responseType = XmlResponseType.Status;
                                    }
                                    else if (localName == "command")
                                    {
                                        reader.MoveToContent();
                                        // ReadString returns the element's text and moves past it;
                                        // for example, <command>reserve-vd</command> gives
                                        // "reserve-vd".
                                        string commandName = reader.ReadString();
                                        // Removing hyphens and ignoring case matches the enum
                                        // names, so "reserve-vd" becomes "reservevd" and parses as
                                        // Reservevd.
                                        cmdType = (XmlCmdType)Enum.Parse(typeof(XmlCmdType), commandName.Replace("-", ""), true);
                                    }
                                    else if (localName == "cmd-number")
                                    {
                                        reader.MoveToContent();
                                        cmdCount = Convert.ToInt32(reader.ReadString());
                                    }
                                    else if (localName == "sid")
                                    {
                                        reader.MoveToContent();
                                        sid = reader.ReadString();
                                    }
                                    else if (localName == "progress-migration")
                                    {
                                        responseType = XmlResponseType.ProgressTicker;
                                    }
                                    else if (localName == "alert")
                                    {
                                        responseType = XmlResponseType.Alert;
                                    }
                                }
                                else
                                {
                                    responseType = XmlResponseType.Ack;
                                }
                            }
                            break;
                        }
                    }
                    // Checked after every node, so dispatch happens as soon as the last of the
                    // three fields is read, in any element order, and later elements are not read.
                    // A command reply takes precedence because it is tested before the ticker and
                    // alert cases.
                    if ((cmdType != XmlCmdType.Noninitialized) && (sid.Length > 0) && (cmdCount >= 0L))
                    {
                        this.DispatchMessage(sid, responseType, cmdType, cmdCount, message);
                        break;
                    }
                    if (((responseType == XmlResponseType.ProgressTicker) && (sid.Length > 0)) && (cmdCount >= 0L))
                    {
                        this.DispatchProgressTicker(sid, responseType, cmdType, cmdCount, message);
                        break;
                    }
                    if (((responseType == XmlResponseType.Alert) && (sid.Length > 0)) && (cmdCount >= 0L))
                    {
                        this.DispatchAlert(sid, responseType, cmdType, cmdCount, message);
                        break;
                    }
                }
            }
            catch (XmlException exception)
            {
                // Malformed text is logged and dropped without signalling any session, so a sender
                // waiting for that reply runs until its timeout.
                Log.Warn("Unknown or bad incoming message : " + exception.Message);
            }
        }

        /// <summary>
        /// Has no body, so calling it has no effect.
        /// </summary>
        public void MtpProgressTicker(string sid)
        {
        }

        /// <summary>
        /// Has no body, so calling it has no effect.
        /// </summary>
        public void MtpTransferCancel(string sid)
        {
        }

        /// <summary>
        /// Sends cancel, adding destroy=1 when clearVM is true, and fails on timeout, on a
        /// non-status reply or on an invalidated session.
        /// </summary>
        public void PpsdCancel(string sid, bool clearVM)
        {
            PpsdSession session = sessions[sid];
            if (session == null)
            {
                throw new InvException("Session " + sid + " not found (ReserveVd)");
            }
            MemoryStream w = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(w, Encoding.ASCII);
            writer.WriteStartDocument();
            writer.WriteStartElement("cancel");
            writer.WriteElementString("sid", session.Id);
            writer.WriteElementString("cmd-number", session.CmdCounter.ToString());
            if (clearVM)
            {
                writer.WriteElementString("destroy", "1");
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            byte[] buffer = new byte[bufferLength];
            int count = (int)w.Length;
            w.Seek(0L, SeekOrigin.Begin);
            int messageLength = w.Read(buffer, 0, bufferLength);
            if (messageLength != count)
            {
                throw new InvException("Cannot create output message (ReserveVd)");
            }
            session.Locker.Reset();
            session.NetStream.Write(buffer, 0, messageLength);
            session.NetStream.Flush();
            if (!session.Locker.WaitOne(timeout, false) || session.LastResponseType != XmlResponseType.Status)
            {
                throw new InvException("Error Creating Virtual Disk : reply not received");
            }
            if (!session.Valid)
            {
                throw new InvException(session.GetLastErrorDescription());
            }
            session.CmdCounter += 1L;
            session.LastCmdType = XmlCmdType.Reservevd;
        }

        /// <summary>
        /// Splits a receive buffer that may hold several back-to-back XML messages and hands each
        /// complete one to ProcessMessage. It returns "" when all of the text was consumed, and
        /// otherwise the text it couldn't consume.
        /// </summary>
        public string Parse(string buffer)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(buffer);
            MemoryStream stream = new MemoryStream(bytes);
            XmlTextReader reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            // Holds the names of open elements; when an end tag pops the stack to empty, a
            // top-level message is complete.
            Stack<string> stack = new Stack<string>();
            try
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // Self-closing elements produce no EndElement node, so pushing them
                            // would leave the stack unbalanced.
                            if (!reader.IsEmptyElement)
                            {
                                stack.Push(reader.LocalName);
                            }
                            break;

                        case XmlNodeType.EndElement:
                        {
                            string elementName = stack.Pop();
                            if ((elementName == reader.LocalName) && (stack.Count == 0))
                            {
                                // GetRemainder gives the text after the reader's position. Because
                                // the buffer is ASCII, character and byte counts agree, so the
                                // message is the prefix of length buffer.Length minus
                                // remainder.Length. For example, "<a>1</a><b>2</b>" sends
                                // "<a>1</a>" on and recurses on "<b>2</b>".
                                string remainder = reader.GetRemainder().ReadToEnd();
                                this.ProcessMessage(buffer.Substring(0, buffer.Length - remainder.Length));
                                if (remainder.Length > 0)
                                {
                                    // Each recursion handles the next message, and the deepest
                                    // call's return value is passed back up.
                                    return this.Parse(remainder);
                                }
                                return "";
                            }
                            break;
                        }
                    }
                }
            }
            catch (XmlException exception)
            {
                // An incomplete trailing message makes the reader hit end of input and throw here;
                // the text is then returned unchanged.
                Log.Error("Error while processing incoming message buffer:" + buffer + " Reason: " + exception.Message);
            }
            // Reached after a caught XmlException, or when the input ends without closing a
            // top-level element.
            return buffer;
        }
    }
}
