/*
 * Listens for UDP datagrams on a fixed port and raises NewHostEvent for each datagram whose bytes
 * before the first colon spell "dravelinMonitor". The private constructor binds a
 * broadcast-enabled socket on all local addresses and starts a background thread running
 * InternalLoop, so the shared Instance is receiving as soon as the type is first used. Refresh
 * broadcasts an empty datagram to the same port. Dispose sets the finished flag, then wakes the
 * blocked receive with an empty datagram to loopback before it joins the thread and closes the
 * socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Dravelin.SharedCore.Common;


namespace Dravelin.Valmezo.Client.Common.Objects.PE
{
    internal sealed class PEHostNotifier : IDisposable
    {
        public delegate void NewHostDelegate(String hostname, String uniqueId, IPAddress ipAddress);

        const int port = 26966;

        private readonly UdpClient udpClient;

        private static readonly PEHostNotifier instance = new PEHostNotifier();
        public static PEHostNotifier Instance { get { return instance; } }

        public event NewHostDelegate NewHostEvent;
        private bool finished;
        private readonly Thread thread;
        
        private PEHostNotifier()
        {
            udpClient = new UdpClient();
            udpClient.Client = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // ReuseAddress is set before Bind so the port can still be bound while another local
            // socket holds it.
            udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            var ep = new IPEndPoint(IPAddress.Any, port);
            udpClient.Client.Bind(ep);
            
            udpClient.EnableBroadcast = true;
            udpClient.DontFragment = true;

            // The thread starts inside the constructor, so receiving begins when the static
            // instance is created and ends only through Dispose.
            thread = new Thread(InternalLoop);
            thread.Start();
        }

        public void Dispose()
        {
            finished = true;

            // Receive blocks until a datagram arrives; the empty one sent to loopback wakes the
            // loop so it sees finished and exits, which lets Join return.
            IPEndPoint endPoint = new IPEndPoint( IPAddress.Loopback,  port);
            byte[] buf = new byte[0];
            if (udpClient.Client != null) 
                udpClient.Send(buf, 0, endPoint);

            thread.Join();
            udpClient.Close();
        }

        public void Refresh()
        {
            var endPoint = new IPEndPoint( IPAddress.Broadcast, port);
            var buf = new byte[0];

            // This empty broadcast also reaches this socket, but its message type is empty, so the
            // loop ignores it.
            udpClient.Send(buf, 0, endPoint);
        }        

        private void InternalLoop()
        {
            // Receive overwrites endPoint with each sender's address, and that address is what the
            // event reports.
            var endPoint = new IPEndPoint( IPAddress.Any, port);            
            while (!finished)
            {
                byte[] buf;
                try
                {
                    buf = udpClient.Receive(ref endPoint);
                }
                catch (SocketException ex)
                {
                    Log.Error("Receive exception:");
                    Log.Error(ex);
                    // A receive error is logged and the loop carries on; finished is checked again
                    // before the next wait.
                    continue;
                }

                // Each byte before the first colon becomes one char of the type. Offset ends just
                // past that colon, or at the buffer end if there is no colon.
                var messageType = "";
                int offset;
                for (offset = 0; offset < buf.Length; ++offset)
                {
                    if (buf[offset] == ':')
                    {
                        ++offset;
                        break;
                    }
                    messageType += (char)buf[offset];
                }

                if (messageType == "dravelinMonitor")
                {
                    var hostnameStr = "";
                    for (; offset < buf.Length; ++offset)
                    {
                        if (buf[offset] == ':')
                        {
                            ++offset;
                            break;
                        }
                        hostnameStr += (char)buf[offset];
                    }

                    // All bytes after the second colon become two uppercase hex digits each. For
                    // example, "dravelinMonitor:pc1:" followed by bytes 0x0A 0xFF gives hostname
                    // "pc1" and id "0AFF".
                    var idStr = "";
                    for (; offset < buf.Length; ++offset)
                    {
                        idStr += buf[offset].ToString("X2");
                    }

                    // A handler exception is caught and logged so it cannot end the receive
                    // thread.
                    try
                    {
                        Log.InfoFormat("New Vista PE found name:{0} Id:{1} ip:{2}", hostnameStr, idStr, endPoint.Address);
                        if (NewHostEvent != null)
                            NewHostEvent(hostnameStr, idStr, endPoint.Address);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("NewHost event exception:");
                        Log.Error(ex);
                    }
                }                    
            }
        }
    }
}
