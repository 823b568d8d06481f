using System;
using System.IO;
using System.Linq;
using System.Net;

namespace cooperative_whiteboard.remote_comms
{
    class ClientSession : CW_CommsInterface
    {
        private file_info_data remotefileinfo;          //Information for the file the host announced last
        private FileStream download;                    //File being received from the host
        private string download_path;

        /// <summary>
        /// Constructor for the client sessions
        /// </summary>
        public ClientSession()
        {
            socket_status = new SocketStatus();
        }

        /// <summary>
        /// Connect to the host and ask for the file it has loaded
        /// </summary>
        /// <param name="RemoteAddress"></param>
        /// <param name="PORT"></param>
        /// <returns></returns>
        protected override bool Initialize(string RemoteAddress, ushort PORT)
        {
            bool result = false;

            try
            {
                //Take the address as it is, or look the name up
                IPAddress address;
                if (!IPAddress.TryParse(RemoteAddress, out address))
                {
                    // First throws when the name resolves to no address of ip_family; the catch
                    // below turns that into a false result.
                    address = Dns.GetHostAddresses(RemoteAddress).First(a => a.AddressFamily == ip_family);
                }

                socket_status.socket = CreateSocket();
                // The && keeps StartReceiving from running unless the connect succeeded.
                result = ConnectSocket(socket_status.socket, address, PORT) && StartReceiving();

                //A client that joins after the host loaded an image gets the image too
                if (result)
                {
                    // The request is sent only once the connection is up, so the reply can come
                    // back through receiving that has already started.
                    result = SendCommand(CW_Command.CW_RequestFileInfo);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            return result;
        }

        /// <summary>
        /// Closes the socket
        /// </summary>
        /// <returns></returns>
        public override bool Deinitialize()
        {
            if (socket_status.socket != null)
            {
                socket_status.socket.Close();
                socket_status.socket = null;
            }

            return true;
        }

        /// <summary>
        /// Send a "draw stroke" message to the host
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public override bool SendStroke(data.stroke s)
        {
            CW_RemoteData message = new CW_RemoteData();
            message.command = CW_Command.CW_DrawStroke;
            message.SetData(s.ToString());

            return SendData(socket_status, message);
        }

        public override bool SendUndo()
        {
            return SendCommand(CW_Command.CW_UndoStroke);
        }

        public override bool SendClear()
        {
            return SendCommand(CW_Command.CW_Clear);
        }

        public override bool SendReset()
        {
            return SendCommand(CW_Command.CW_Reset);
        }

        public override bool SendDisconnect()
        {
            return SendCommand(CW_Command.CW_Disconnect);
        }

        /// <summary>
        /// Send this board to the host
        /// </summary>
        /// <returns></returns>
        public override bool SendSync()
        {
            CW_RemoteData message = new CW_RemoteData();
            message.command = CW_Command.CW_Sync;
            message.SetData(localmap.ToString());

            return SendData(socket_status, message);
        }

        /// <summary>
        /// Opens the file to download into and asks the host to send it
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool RequestFile(string path)
        {
            download_path = path;
            // FileMode.Create empties any existing file at this path. The stream stays open until
            // the transfer completes, is cancelled or the host disconnects.
            download = new FileStream(path, FileMode.Create, FileAccess.Write);

            return SendCommand(CW_Command.CW_RequestFile);
        }

        /// <summary>
        /// Asks the host for the next file chunk
        /// </summary>
        /// <returns></returns>
        public bool ContinueFileTransfer()
        {
            return SendCommand(CW_Command.CW_RequestNextChunk);
        }

        /// <summary>
        /// Called whenever data is received from the host.  Executes the command.
        /// </summary>
        /// <param name="received_data"></param>
        /// <param name="source"></param>
        protected override void onDataReceived(CW_RemoteData received_data, SocketStatus source)
        {
            switch (received_data.command)
            {
                case CW_Command.CW_Sync:
                    localmap.PopulateFromString(received_data.ToString());
                    break;
                case CW_Command.CW_DrawStroke:
                    localmap.PushStroke(new data.stroke(received_data.ToString()));
                    localmap.Refresh();
                    break;
                case CW_Command.CW_UndoStroke:
                    localmap.PopStroke();
                    break;
                case CW_Command.CW_Clear:
                    localmap.Clear();
                    break;
                case CW_Command.CW_Reset:
                    localmap.Reset();
                    if (statecallbacks.reset_received != null)
                        statecallbacks.reset_received(null);
                    break;

                //File transfer
                case CW_Command.CW_FileInfo:
                    //The host writes name#hash<size
                    string text = received_data.ToString();
                    // LastIndexOf lets the file name itself contain '#' or '<'. For
                    // "map.png#ab12<5000" this gives name "map.png", hash "ab12" and size 5000.
                    int hash_start = text.LastIndexOf('#');
                    int size_start = text.LastIndexOf('<');
                    remotefileinfo.filename = text.Substring(0, hash_start);
                    remotefileinfo.hash = text.Substring(hash_start + 1, size_start - hash_start - 1);
                    remotefileinfo.size = Convert.ToInt64(text.Substring(size_start + 1));

                    statecallbacks.fileinfo_received(remotefileinfo);
                    break;

                case CW_Command.CW_FileChunk:
                    //The host pads its last chunk, so never write past the size of the file
                    byte[] chunk = received_data.GetData();
                    // Every chunk carries 4068 bytes. For a 5000-byte file the first write is 4068
                    // bytes and the second is Min(4068, 932) = 932, so the zero padding is
                    // dropped.
                    download.Write(chunk, 0, (int)Math.Min(chunk.Length, remotefileinfo.size - download.Position));

                    // The multiply is done in long before dividing. After the first chunk of a
                    // 5000-byte file this reports 4068 * 100 / 5000 = 81.
                    statecallbacks.report_file_transfer_progress((int)(download.Position * 100 / remotefileinfo.size));
                    break;

                case CW_Command.CW_FileTransferComplete:
                    CloseDownload();
                    // download_path outlives the stream, so the callback still gets the finished
                    // file's path.
                    statecallbacks.file_transfer_complete(download_path);
                    break;

                case CW_Command.CW_FileTransferCancelled:
                    CloseDownload();
                    // The stream is closed first so this process no longer holds the file open
                    // when it is deleted.
                    File.Delete(download_path);
                    break;

                case CW_Command.CW_RequestPreviousMSG:
                    //Send the last packet again
                    SendData(source, source.last_data_sent);
                    break;

                //This is the client session! This command was not meant for us...
                case CW_Command.CW_Disconnect:
                case CW_Command.CW_RequestFile:
                case CW_Command.CW_RequestNextChunk:
                case CW_Command.CW_RequestFileInfo:
                    break;

                //Unknown command
                default:
                    Console.WriteLine("Unknown command received!!!" + received_data.command);
                    break;
            }
        }

        /// <summary>
        /// Closes an unfinished download when the host goes away
        /// </summary>
        /// <param name="source"></param>
        protected override void Disconnected(SocketStatus source)
        {
            // This only closes the stream. A partly written file stays on disk.
            CloseDownload();
        }

        /// <summary>
        /// Send a message that carries only its command to the host
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private bool SendCommand(CW_Command command)
        {
            CW_RemoteData message = new CW_RemoteData();
            message.command = command;

            return SendData(socket_status, message);
        }

        private void CloseDownload()
        {
            // Clearing the field lets completion, cancellation and disconnection all call this
            // without closing twice.
            if (download != null)
            {
                download.Close();
                download = null;
            }
        }
    }
}
