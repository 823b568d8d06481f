/*
 * Provides the shared base for a TCP link that carries whiteboard commands as fixed-size packets.
 * The public Initialize stores the map and callbacks, runs the subclass's connection setup and
 * reports a successful connection. SendData checksums and sends one packet. StartReceiving begins
 * an asynchronous read, and DataReceived gathers bytes until a full BufferSize packet has arrived.
 * It then decodes the packet, verifies its checksum, and dispatches it to onDataReceived under a
 * lock. Finally it starts the next read, asks the peer to resend a corrupted packet, or tears the
 * connection down.
 */
using System;
using System.Net;
using System.Net.Sockets;

using cooperative_whiteboard.data;

namespace cooperative_whiteboard.remote_comms
{
    abstract class CW_CommsInterface: IDisposable
    {
        protected const int CurrentVersion = 1;
        /// <summary>
        /// Every packet is exactly this many bytes on the wire; DataReceived waits for a full
        /// buffer before decoding.
        /// </summary>
        protected const int BufferSize = 4096;
        /// <summary>
        /// Default IPv4 TCP; ConnectSocket refuses addresses of any other family.
        /// </summary>
        protected AddressFamily ip_family = AddressFamily.InterNetwork;
        protected ProtocolType ip_protocol = ProtocolType.Tcp;

        /// <summary>
        /// Connection used by the parameterless StartReceiving and released by Dispose; Dispose
        /// throws NullReferenceException if it was never set.
        /// </summary>
        protected SocketStatus socket_status;

        protected Map_area localmap;

        protected state_callbacks statecallbacks;


        protected abstract void Disconnected(SocketStatus source);
        protected abstract Boolean Initialize(String RemoteAddress, ushort PORT);
        public abstract Boolean Deinitialize();
        protected abstract void onDataReceived(CW_RemoteData received_data, SocketStatus source);

        public abstract Boolean SendStroke(stroke s);
        public abstract Boolean SendUndo();
        public abstract Boolean SendClear();
        public abstract Boolean SendReset();
        public abstract Boolean SendSync();
        public abstract Boolean SendDisconnect();

        public void Dispose()
        {
            Dispose(true);
        }
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (socket_status.socket != null)
                {
                    socket_status.socket.Dispose();
                    socket_status.socket = null;
                }
            }
        }

        protected Socket CreateSocket()
        {
            return new Socket(ip_family, SocketType.Stream, ip_protocol);
        }

        /// <summary>
        /// Returns false without connecting when the address family does not match. Connect blocks,
        /// and on failure its SocketException passes to the caller.
        /// </summary>
        protected Boolean ConnectSocket(Socket destination, IPAddress ipaddress, ushort port)
        {
            Boolean result = false;
            if (ipaddress.AddressFamily == ip_family)
            {
                IPEndPoint ipendpoint = new IPEndPoint(ipaddress, port);

                destination.Connect(ipendpoint);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Map and callbacks are stored before the subclass Initialize runs, so that anything
        /// started there can use them. The connected callback fires only on success and receives
        /// param unchanged.
        /// </summary>
        public Boolean Initialize(Map_area map, String RemoteAddress, ushort PORT, state_callbacks callbacks, Object param)
        {
            Boolean result = false;
            localmap = map;
            statecallbacks = callbacks;

            result = Initialize(RemoteAddress, PORT);

            if (result)
            {
                callbacks.connected(param);
            }

            return result;
        }

        /// <summary>
        /// State Changers
        /// </summary>
        public Boolean SendData(SocketStatus destination, CW_RemoteData data)
        {
            Boolean result = false;
            try
            {
                if (data.command != CW_Command.CW_FileChunk)
                {
                    Console.WriteLine("Sending to " + destination.id.ToString()+": " + data.command + data.ToString());
                }
                else
                {
                    Console.WriteLine("Sending FileChunk to " + destination.id.ToString());
                }
                // The packet is recorded on the destination before it is sent. The checksum is
                // calculated immediately before serializing, so it covers the final contents.
                destination.last_data_sent = data;
                data.CalculateChecksum();
                destination.socket.Send(data.toRawByte());

                result = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return result;
        }

        protected Boolean StartReceiving(SocketStatus source)
        {
            Boolean result = false;
            try
            {
                // Allocated once on first use; later reads reuse or replace it in DataReceived.
                if (source.receivebuffer == null)
                {
                    source.receivebuffer = new byte[BufferSize];   
                }
                source.socket.BeginReceive(source.receivebuffer, 
                                0, source.receivebuffer.Length, 
                                SocketFlags.None,
                                new AsyncCallback(DataReceived), 
                                source);
                result = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return result;
        }

        protected Boolean StartReceiving()
        {            
            return StartReceiving(socket_status);
        }

        /// <summary>
        /// Runs on an I/O thread for each completed read and keeps each connection's receive chain
        /// going by starting the next read itself.
        /// </summary>
        protected void DataReceived(IAsyncResult ar)
        {
            CW_RemoteData data;
            SocketStatus destination = null;
            try
            {
                destination = (SocketStatus)ar.AsyncState;

                int received = 0;
                try
                {
                    received = destination.socket.EndReceive(ar);
                }
                catch (SocketException e)
                {
                    Console.WriteLine(e.ToString());
                }

                // Zero bytes means the peer closed the connection, and a SocketException above
                // also leaves received at 0 and ends here.
                if (received == 0)
                {
                    //A closed or reset connection reads as CW_NONE, which disconnects
                    destination.receivebuffer = new byte[BufferSize];
                }
                else if ((destination.received_bytes += received) < BufferSize)
                {
                    //TCP may split a packet: receive the rest of it before reading it
                    destination.socket.BeginReceive(destination.receivebuffer,
                            destination.received_bytes,
                            BufferSize - destination.received_bytes,
                            SocketFlags.None,
                            new AsyncCallback(DataReceived),
                            destination);
                    return;
                }
                // Reset for the next packet; only a full buffer, or the zero-byte case, reaches
                // this point.
                destination.received_bytes = 0;

                // Serializes decoding and dispatch across callbacks from every socket that shares
                // this object.
                lock (this)
                {
                    data = new CW_RemoteData(destination.receivebuffer, BufferSize);

                    if (!data.CheckChecksum())
                    {
                        // A closed connection keeps CW_NONE so that it still disconnects rather
                        // than triggering a resend request.
                        if (data.command != CW_Command.CW_NONE)
                        {
                            data.command = CW_Command.CW_Corrupted;
                        }
                        Console.WriteLine("Checksum is invalid requesting resend!!!");
                    }
                    else
                    {
                        Console.WriteLine("Received " + data.command +
                                          " from " + destination.id.ToString());
                        onDataReceived(data, destination);
                    }
                }
                if (data.command != CW_Command.CW_Disconnect && 
                    data.command != CW_Command.CW_NONE)
                {
                    if(destination.socket != null)
                    {
                        // Each packet is read into a new buffer, so the next read does not write
                        // into the one just decoded.
                        destination.receivebuffer = new byte[BufferSize];
                        destination.socket.BeginReceive(destination.receivebuffer,
                                0,
                                destination.receivebuffer.Length,
                                SocketFlags.None,
                                new AsyncCallback(DataReceived),
                                destination);

                        // After the next read has been started, a corrupted packet makes this side
                        // ask the peer to send its previous message again.
                        if (data.command == CW_Command.CW_Corrupted)
                        {
                            CW_RemoteData resend_last_req = new CW_RemoteData();

                            resend_last_req.command = CW_Command.CW_RequestPreviousMSG;

                            SendData(destination, resend_last_req);
                        }
                    }
                }
                else
                {
                    if(destination!= null)
                    {
                        // The subclass is notified while the socket is still open; the socket is
                        // then closed and set to null.
                        Disconnected(destination);

                        destination.socket.Close();
                        destination.socket.Dispose();
                        destination.socket = null;
                    }
                    // Called with null whether or not a destination was found.
                    statecallbacks.disconnected(null);
                }
            }
            catch (Exception e)
            {
                // Other failures are logged and swallowed, and because no new read is started,
                // that connection stops receiving.
                Console.WriteLine(e.ToString());
            }
        }

    }
}
