/*
 * Keeps one shared instance that opens the migration session: it connects out to the task's
 * address on the remote port, reads replies on one thread, and accepts local clients on the
 * loopback port on another thread. Incoming bytes from either source are decoded as ASCII with CR
 * and LF removed, then built up and passed to the protocol object's Parse, which returns the text
 * still left over. When the stream ends, that remainder goes to ProcessMessage. The remaining
 * public methods only forward to the protocol object. The done flag stops all loops, and
 * tcpNewPtClient pairs the accept loop with its callback.
 */
using System;
using System.Threading;
using System.Net;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.VirtualMachineConfiguration;
using Dravelin.SharedCore.VirtualMachineConfiguration.Devices;
using Dravelin.SharedCore.Tools;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
    using Dravelin.SharedCore.Common;
    using Dravelin.SharedCore.VirtualMachineConfiguration;
    using Dravelin.SharedCore.VirtualMachineConfiguration.Devices;
    using Dravelin.SharedCore.Tools;
    using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
    using System.Net.Sockets;

    public sealed class LinuxMigrationManager : IDisposable
    {
        #region Public Members

        /// <summary>
        /// Loopback port on which ListeningLoop accepts local clients.
        /// </summary>
        private const Int32 port = 5000;
        /// <summary>
        /// Port on task.EsxServer.VaAddress that Start connects to.
        /// </summary>
        private const Int32 remotePort = 9874;
        /// <summary>
        /// Read buffer size for both receive loops, so each Read returns at most 5120 bytes.
        /// </summary>
        private const Int32 bufferLength = 5120;

        /// <summary>
        /// ListeningLoop resets this before each BeginAcceptTcpClient and then waits on it. The
        /// callback sets it once the accept succeeds or fails, so only one accept is pending at a
        /// time.
        /// </summary>
        public static ManualResetEvent tcpNewPtClient = new ManualResetEvent(false);

        /// <summary>
        /// Gets singleton instance.
        /// </summary>
        public static LinuxMigrationManager Instance
        {
            get
            {
                // The instance is created on first access, and the constructor opens no socket.
                if (instance == null)
                {
                    instance = new LinuxMigrationManager();
                }
                return instance;
            }
        }
        #endregion

        #region Private Members

        private static LinuxMigrationManager instance = null;

        /// <summary>
        /// Set by StopListening and Dispose, and read at the top of each loop.
        /// </summary>
        private bool done = false;
        private System.Threading.Thread inThread;
        private System.Threading.Thread tcpInThread;

        /// <summary>
        /// Every public message method forwards to this object. When it is null they return without
        /// sending, and CreateVirtualDisk returns null.
        /// </summary>
        private LinuxProtocolImplementation sender;

        private TcpListener server;
        private TcpClient client;
        private NetworkStream recvStream;

        /// <summary>
        /// Private constructor.
        /// </summary>
        private LinuxMigrationManager()
        {
            // The listener is created here but only started inside ListeningLoop.
            IPAddress ip = IPAddress.Parse("127.0.0.1");
            server = new TcpListener(ip, port);

            sender = new LinuxProtocolImplementation();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Sends PPSD_CANCEL message.
        /// </summary>
        /// <param name="vmName"></param>
        /// <param name="clearVM"></param>
        public void CancelSession(string vmName, bool clearVM)
        {
            if (sender == null)
                return;
            sender.PpsdCancel(vmName, clearVM);
        }
        /// <summary>
        /// Sends PPSD_NEWVD message.
        /// </summary>
        /// <param name="vmName"></param>
        /// <param name="dataStore"></param>
        /// <param name="nameLabel"></param>
        /// <param name="devNumber"></param>
        /// <param name="virtual_size"></param>
        /// <param name="vaUuid"></param>
        /// <returns></returns>
        public VirtualDisk CreateVirtualDisk(string vmName, string dataStore, string nameLabel, int devNumber, long virtual_size, string vaUuid)
        {
            if (sender == null)
                return null;
            return sender.PpsdReserveVd(vmName, dataStore, nameLabel, devNumber, virtual_size, vaUuid);
        }

        /// <summary>
        /// Sends PPSD_CLOSESESSION message.
        /// </summary>
        /// <param name="vmName"></param>
        /// <param name="clearVM"></param>
        public void CloseSession(string vmName, bool clearVM)
        {
            if (sender == null)
                return;
            sender.PpsdClose(vmName, clearVM);
        }

        /// <summary>
        /// Sends UPPSD_VDRELEASED message.
        /// </summary>
        /// <param name="vmName"></param>
        /// <param name="uuidVbd"></param>
        /// <param name="uuidVdi"></param>
        public void ReleaseVirtualDisk(string vmName, string uuidVbd, string uuidVdi)
        {
            if (sender == null)
                return;
            sender.PpsdReleaseVd(vmName, uuidVbd, uuidVdi);
        }

        /// <summary>
        /// Sends PPSD_OPENSESSION message.
        /// </summary>
        /// <param name="task"></param>
        public void Start(MigrationTask task)
        {
            try
            {
                // IPAddress.Parse needs a literal IP, so a host name throws FormatException, which
                // is not caught below.
                IPEndPoint ep = new IPEndPoint(IPAddress.Parse(task.EsxServer.VaAddress), remotePort);
                client = new TcpClient();
                client.Connect(ep);
                recvStream = client.GetStream();

                // The reader thread starts before PpsdOpen, so a reply to the open message is
                // already being read.
                tcpInThread = new Thread(new ThreadStart(TcpListenSocketLoop));
                tcpInThread.Start();

                StartListening();

                // The connected stream is handed to the protocol object along with the task.
                sender.PpsdOpen(task, recvStream);
            }
            catch (SocketException se)
            {
                Log.Error("Error while connecting to server: " + se.Message);
                throw new InvException("Error while connecting to server: " + se.Message);
            }
        }

        /// <summary>
        /// Start lestening for incoming messages.
        /// </summary>
        public void StartListening()
        {
            inThread = new Thread(new ThreadStart(ListeningLoop));
            inThread.Start();
        }

        /// <summary>
        /// Stops lestening for incoming messages.
        /// </summary>
        public void StopListening()
        {
            done = true;
        }
        #endregion

        #region Private Methods

        private void TcpListenSocketLoop()
        {
            Byte[] data = new byte[bufferLength];

            // Starts as null; in C#, null + "abc" gives "abc", so the first append needs no
            // special case.
            String responseData = null;

            try
            {
                while (!done)
                {
                    Int32 bytes;
                    // Read blocks until data arrives and returns 0 once the remote side closes.
                    // For example, a chunk "A\r\nB" is appended as "AB", and Parse keeps whatever
                    // it could not yet consume.
                    while ((bytes = recvStream.Read(data, 0, data.Length)) != 0)
                    {
                        responseData += System.Text.Encoding.ASCII.GetString(data, 0, bytes).Replace("\n", "").Replace("\r", "");
                        responseData = sender.Parse(responseData);
                    }
                    // After the stream closes, the leftover text is processed once. The break
                    // means the outer loop body runs at most once.
                    sender.ProcessMessage(responseData);
                    break;
                }
            }
            catch (SocketException se)
            {
                Log.Error("Error while lestening for incoming messages: " + se.Message);
            }
            catch (System.IO.IOException se)
            {
                Log.Error("IO operation error while listening incoming messages: " + se.Message);
            }
            catch (System.Exception se)
            {
                Log.Error("Error while listening incoming messages: " + se.Message);
            }
            // Waits 500 ms after reading ends, whether or not an error was logged.
            Thread.Sleep(500);
        }

        /// <summary>
        /// Listening loop.
        /// </summary>
        private void ListeningLoop()
        {
            try
            {
                // The listener starts on this thread, and the loop then waits for each accept in
                // turn.
                server.Start();
                while (!done)
                {
                    tcpNewPtClient.Reset();
                    server.BeginAcceptTcpClient(new AsyncCallback(NewPtClientConnected), server);
                    tcpNewPtClient.WaitOne();
                }
                // Reached only after done is seen when a wait returns.
                server.Stop();
            }
            catch (SocketException se)
            {
                Log.Error("Error while listening PT port: " + se.Message);
            }
        }

        /// <summary>
        /// Runs once per accept attempt, with one attempt per pass of ListeningLoop.
        /// </summary>
        private void NewPtClientConnected(IAsyncResult ar)
        {
            Byte[] data = new byte[bufferLength];
            String responseData = null;

            TcpClient newClient = null;
            try
            {
                newClient = server.EndAcceptTcpClient(ar);
            }
            catch (ObjectDisposedException)
            {
                tcpNewPtClient.Set();
                return;
            }
            catch (SocketException se)
            {
                Log.Error("Error while accepting PT client: " + se.Message);
                tcpNewPtClient.Set();
                return;
            }
            // Signalled right after the accept, so ListeningLoop can start the next accept while
            // this callback keeps reading its own client.
            tcpNewPtClient.Set();
            NetworkStream ptStream = newClient.GetStream();
            try
            {
                while (done != true)
                {
                    Int32 bytes;
                    // Uses the same reassembly as TcpListenSocketLoop, with its own buffer and
                    // remainder per client.
                    while ((bytes = ptStream.Read(data, 0, data.Length)) != 0)
                    {
                        responseData += System.Text.Encoding.ASCII.GetString(data, 0, bytes).Replace("\n", "").Replace("\r", "");
                        responseData = sender.Parse(responseData);
                    }
                    sender.ProcessMessage(responseData);
                    break;
                }
            }
            catch (System.IO.IOException se)
            {
                Log.Error("IO operation error while listening incoming messages: " + se.Message);
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Done is set first so the loops exit at their next check. Closing recvStream ends the
            // blocked read on the outgoing connection, and server.Stop stops the listener.
            done = true;
            if (recvStream != null)
                recvStream.Close();
            server.Stop();
            if (tcpInThread != null)
            {
                tcpInThread.Abort();
                inThread.Abort();
            }
        }

        #endregion
    }
}
