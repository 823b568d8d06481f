using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Windows.Forms;

namespace cooperative_whiteboard.remote_comms
{
    /// <summary>
    /// Represents the state of the connection between each client and host
    /// </summary>
    public class SocketStatus
    {
        /// <summary>
        /// Equals compares only this field, so List.Remove finds a client by id.
        /// </summary>
        public long id;                 //ID for the socket
        /// <summary>
        /// This is the offset of the next byte to send from bigbuffer.
        /// </summary>
        public long index;              //Tells us where the host is at in the file transfer for that client
        public byte[] receivebuffer;
        public int received_bytes;      //How much of the packet in receivebuffer has arrived
        public Socket socket;
        public bool inTransfer;         //Indicates active file transfer
        public long prev_index;         //Position of the file chunk sent most recently
        public CW_RemoteData last_data_sent;    //Indicates the type of data most recently sent

        //Compares these SocketStatus objects to determine if they're the same client
        public override bool Equals(Object obj)
        {
            // The cast throws for anything that is not a SocketStatus.
            return this.id == ((SocketStatus)obj).id;
        }
    }

    class HostSession : CW_CommsInterface
    {
        /// <summary>
        /// Every walk or change of this list locks the list itself. Monitor locks are re-entrant,
        /// so a method holding the lock can call SendDataAll, which locks it again.
        /// </summary>
        private List<SocketStatus> client_state_table;  //Used for knowing which client we are currently syncing
        private file_info_data loadedfileinfo;          //Information for the current file being transfered
        /// <summary>
        /// Ids count up from 0. OnAccept increments this before it re-arms BeginAccept, so two
        /// accepts never increment it at once.
        /// </summary>
        private long socketid;
        private MemoryStream bigbuffer;                 //File data used to send chunks to the clients
        /// <summary>
        /// This guards bigbuffer and loadedfileinfo, which SendFileInfo replaces while chunks may
        /// be read on receive threads.
        /// </summary>
        private object streamlock;                      //Mutex for concurrency safety

        /// <summary>
        /// Constructor for the host sessions
        /// </summary>
        public HostSession()
        {
            socket_status = new SocketStatus();
            client_state_table = new List<SocketStatus>();
            streamlock = new object();
        }

        /// <summary>
        /// Destructor for the host sessions. Disposes of all of the sockets.
        /// </summary>
        ~HostSession()
        {
            this.Deinitialize();

            if (socket_status.socket != null)
            {
                if (socket_status.socket.Connected)
                    socket_status.socket.Disconnect(false);

                socket_status.socket.Dispose();
                socket_status.socket = null;
            }

            client_state_table.Clear();
        }

        /// <summary>
        /// Create the host's socket
        /// </summary>
        /// <param name="RemoteAddress"></param>
        /// <param name="PORT"></param>
        /// <returns></returns>
        protected override bool Initialize(string RemoteAddress, ushort PORT)
        {
            bool result = false;

            try
            {
                //Create the socket, associate it with a specific port, and set it to listen for connections
                socket_status.socket = CreateSocket();
                IPEndPoint ep = new IPEndPoint(IPAddress.Any, PORT);
                socket_status.socket.Bind(ep);
                // At most 64 connections can wait to be accepted.
                socket_status.socket.Listen(64);

                //This will call OnAccept() whenever a connection goes through
                socket_status.socket.BeginAccept(new AsyncCallback(OnAccept), null);

                result = true;
            }
            catch(Exception e)
            {
                MessageBox.Show("Could not start session", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Console.WriteLine(e);
            }

            return result;
        }

        /// <summary>
        /// Sends a "Disconnect" message and disposes of the sockets
        /// </summary>
        /// <returns></returns>
        public override bool Deinitialize()
        {
            CW_RemoteData message = new CW_RemoteData();
            message.command = CW_Command.CW_Disconnect;

            //Send a message for each client we are connected to and disconnect/dispose of the socket
            lock (client_state_table)
            {
                foreach (SocketStatus status in client_state_table)
                {
                    if (status.socket != null)
                    {
                        // The disconnect packet goes out before the socket is shut down, so the
                        // client learns why the link closed.
                        SendData(status, message);

                        status.socket.Disconnect(false);
                        status.socket.Dispose();
                        status.socket = null;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Send a "draw stroke" message to each client
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public override bool SendStroke(data.stroke s)
        {
            CW_RemoteData message = new CW_RemoteData();
            message.command = CW_Command.CW_DrawStroke;
            message.SetData(s.ToString());

            return SendDataAll(message);
        }

        /// <summary>
        /// Send an "undo" message to each client
        /// </summary>
        /// <returns></returns>
        public override bool SendUndo()
        {
            CW_RemoteData message = new CW_RemoteData();
            message.command = CW_Command.CW_UndoStroke;
            return SendDataAll(message);
        }

        /// <summary>
        /// Send a "clear the whiteboard" message to each client
        /// </summary>
        /// <returns></returns>
        public override bool SendClear()
        {
            CW_RemoteData message = new CW_RemoteData();
            message.command = CW_Command.CW_Clear;
            return SendDataAll(message);
        }

        /// <summary>
        /// Send a "reset" message to each client.
        /// </summary>
        /// <returns></returns>
        public override bool SendReset()
        {
            CW_RemoteData message = new CW_RemoteData();
            message.command = CW_Command.CW_Reset;
            return this.SendDataAll(message);
        }

        /// <summary>
        /// Send a "disconnect" message to each client
        /// </summary>
        /// <returns></returns>
        public override bool SendDisconnect()
        {
            CW_RemoteData message = new CW_RemoteData();
            message.command = CW_Command.CW_Disconnect;
            return SendDataAll(message);
        }

        /// <summary>
        /// Syncs each client with the host
        /// </summary>
        /// <returns></returns>
        public override bool SendSync()
        {
            bool result = true;
            lock (client_state_table)
            {
                foreach (SocketStatus client in client_state_table)
                    result &= SyncClient(client);
            }

            return result;
        }
        
        /// <summary>
        /// Send data to every client
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool SendDataAll(CW_RemoteData data)
        {
            bool result = true;
            lock (client_state_table)
            {
                foreach (SocketStatus client in client_state_table)
                    result &= SendData(client, data);
            }

            return result;
        }

        /// <summary>
        /// Called whenever data is received from a client.  Sends the data to the rest of the clients and executes the command.
        /// </summary>
        /// <param name="received_data"></param>
        /// <param name="source"></param>
        protected override void onDataReceived(CW_RemoteData received_data, SocketStatus source)
        {
            bool send_to_all = false;
            switch (received_data.command)
            {
                //The following commands are received from a client and must be forwarded to all other clients
                case CW_Command.CW_Clear:
                    localmap.Clear();
                    send_to_all = true;
                    break;
                case CW_Command.CW_DrawStroke:
                    localmap.PushStroke(new data.stroke(received_data.ToString()));
                    localmap.Refresh();
                    send_to_all = true;
                    break;
                case CW_Command.CW_UndoStroke:
                    localmap.PopStroke();
                    send_to_all = true;
                    break;


                //The following commands are specific to the client that sent the request
                case CW_Command.CW_RequestFileInfo:
                    //If there is no file to send, send nothing
                    if (loadedfileinfo.filename == null)
                        break;

                    // The reply goes to every client, not only the one that asked. The hash
                    // matches the loaded file, so nothing is read from disk again.
                    SendFileInfo(loadedfileinfo);
                    break;

                case CW_Command.CW_RequestFile:
                    //Send the first file chunk, since the client is requesting to receive the file
                    source.index = 0;
                    SendFileChunk(source);
                    break;

                case CW_Command.CW_RequestNextChunk:
                    SendFileChunk(source);
                    break;

                case CW_Command.CW_FileTransferCancelled:
                    CancelFileTransfer(source);
                    break;

                case CW_Command.CW_RequestPreviousMSG:
                    // Only a lost chunk is resent. A request after any other packet is ignored.
                    if (source.last_data_sent.command != CW_Command.CW_FileChunk)
                        break;

                    //Send the last file chunk again
                    source.index = source.prev_index;
                    SendFileChunk(source);
                    break;

                //This is the host session! This command was not meant for us...
                case CW_Command.CW_Reset:
                case CW_Command.CW_Sync:
                case CW_Command.CW_Disconnect:
                case CW_Command.CW_FileInfo:
                case CW_Command.CW_FileChunk:
                case CW_Command.CW_FileTransferComplete:
                    break;


                //Unknown command
                default:
                    Console.WriteLine("Unknown command received!!!" + received_data.command);
                    break;
            }

            if (send_to_all)
            {
                //Disable all message callbacks except the one we received from the client
                lock (client_state_table)
                {
                    // Taking the sender out keeps SendDataAll from echoing the message back to it.
                    // Removal matches on id. The sender is added back at the end of the list.
                    client_state_table.Remove(source);
                    SendDataAll(received_data);
                    client_state_table.Add(source);
                }
            }
        }

        /// <summary>
        /// Remove client from the client table if that client disconnects
        /// </summary>
        /// <param name="source"></param>
        protected override void Disconnected(SocketStatus source)
        {
            // Any running transfer is cancelled before the client leaves the table.
            CancelFileTransfer(source);

            lock (client_state_table)
            {
                client_state_table.Remove(source);
            }
        }

        /// <summary>
        /// Send each new client all of the current information
        /// </summary>
        /// <param name="client"></param>
        /// <returns></returns>
        public bool SyncClient(SocketStatus client)
        {
            CW_RemoteData sync_packet = new CW_RemoteData();
            sync_packet.command = CW_Command.CW_Sync;
            sync_packet.SetData(localmap.ToString());

            return SendData(client, sync_packet);
        }

        /// <summary>
        /// Sends information about a new file held by the host
        /// </summary>
        /// <param name="fileinfo"></param>
        /// <returns></returns>
        public bool SendFileInfo(file_info_data fileinfo)
        {
            //If there is no filename, we are trying to cancel
            if (fileinfo.filename == null)
            {
                // A file info with no name cancels every transfer. The loaded file stays in place.
                CancelAllFileTransfers();
                return true;
            }

            //If this file is different from what is currently loaded, load the file and store the file data locally
            if (fileinfo.hash.CompareTo(loadedfileinfo.hash) != 0)
            {
                //Lock
                lock (streamlock)
                {
                    if (bigbuffer != null)
                        bigbuffer.Close();

                    // FileShare.Read lets other readers open the file while it is being copied.
                    FileStream fs = new FileStream(fileinfo.filename, FileMode.Open, FileAccess.Read, FileShare.Read);
                    bigbuffer = new MemoryStream();
                    bigbuffer.SetLength(fs.Length);
                    // The whole file is held in memory, so chunks for each client are read from
                    // memory rather than from disk.
                    fs.Read(bigbuffer.GetBuffer(), 0, (int)fs.Length);

                    //Close the file for sharing
                    fs.Close();

                    //Set the currently loaded file
                    loadedfileinfo = fileinfo;
                }//Unlock
            }//If this is a new file

            //Set up a file info request to send to all connected clients
            CW_RemoteData message = new CW_RemoteData();
            message.command = CW_Command.CW_FileInfo;
            // Only the name is sent. The full path stays on the host.
            string localFileName = Path.GetFileName(loadedfileinfo.filename);
            // The format is name#hash<size, which the client splits at the last '#' and the last
            // '<'.
            message.SetData(localFileName + "#" + loadedfileinfo.hash + "<" + loadedfileinfo.size.ToString());

            return SendDataAll(message);
        }

        /// <summary>
        /// Sends a file chunk to the client specified by "source"
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private bool SendFileChunk(SocketStatus source)
        {
            //Lock, as SendFileInfo closes and replaces bigbuffer
            lock (streamlock)
            {
                //No file has been loaded yet, so there is nothing to send
                if (bigbuffer == null)
                    return false;

                //If we have reached the end of the file, send a "transfer complete" packet instead of a file chunk
                CW_RemoteData message = new CW_RemoteData();
                // This also ends a transfer whose index points past a file that was replaced by a
                // shorter one.
                if (source.index >= bigbuffer.Length)
                {
                    message.command = CW_Command.CW_FileTransferComplete;
                    source.inTransfer = false;
                    return SendData(source, message);
                }

                //Set up a message with a file chunk, prepare appropriate values
                source.inTransfer = true;
                // 4068 = PacketSize 4096 - HeaderSize 28, so a full chunk fills the packet's data
                // area. The last chunk keeps zeros after the bytes read, and the client trims them
                // using the file size.
                byte[] chunk = new byte[4068];
                bigbuffer.Position = source.index;
                // prev_index is saved so a CW_RequestPreviousMSG can rewind to this chunk.
                source.prev_index = source.index;
                // index advances by the bytes actually read. For a 5000-byte file it goes 0 → 4068
                // → 5000, and the next request gets CW_FileTransferComplete.
                source.index += bigbuffer.Read(chunk, 0, chunk.Length);
                message.command = CW_Command.CW_FileChunk;
                message.SetData(chunk);

                return SendData(source, message);
            }//Unlock
        }

        /// <summary>
        /// Cancel a file transfer, alert the client 
        /// </summary>
        /// <param name="source"></param>
        private void CancelFileTransfer(SocketStatus source)
        {
            // Only a client that is in the middle of a transfer gets the cancel packet.
            if (!source.inTransfer)
                return;

            CW_RemoteData message = new CW_RemoteData();
            message.command = CW_Command.CW_FileTransferCancelled;
            SendData(source, message);

            source.inTransfer = false;
        }

        /// <summary>
        /// Cancel all file transfers
        /// </summary>
        private void CancelAllFileTransfers()
        {
            lock (client_state_table)
            {
                foreach (SocketStatus status in client_state_table)
                    CancelFileTransfer(status);
            }
        }

        /// <summary>
        /// Called whenever a client is connected, we enter the client into the client table
        /// </summary>
        /// <param name="ar"></param>
        private void OnAccept(IAsyncResult ar)
        {
            try
            {
                //Create a new socket state for each client connected, syncing each client upon entry
                SocketStatus status = new SocketStatus();
                status.socket = socket_status.socket.EndAccept(ar);
                status.id = socketid++;
                lock (client_state_table)
                {
                    client_state_table.Add(status);
                }

                //Display the new client connected
                if (statecallbacks.client_connected != null)
                    statecallbacks.client_connected(null);

                // Accepting is re-armed before the sync, so other clients can connect while this
                // one is being sent the board.
                socket_status.socket.BeginAccept(new AsyncCallback(OnAccept), null);

                SyncClient(status);
                StartReceiving(status);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error while receiving data: " + e);
            }


        }


    }
}
