using System.Linq;

namespace cooperative_whiteboard.remote_comms
{
    public enum CW_Command
    {
        CW_Corrupted = '~',         //Sent when there is an error when reading from a socket

        //Session state
        CW_Reset = 'A',             //Indicates to clients that the host is resetting the session
        CW_Clear = 'B',             //Indicates to clients that the host has cleared the canvas
        CW_Sync = 'C',              //Synchronizes a client's canvas with the host's

        //Whiteboard
        CW_DrawStroke = 'D',        //Draws a stroke on the canvas.  Data should be the serialized stroke.
        CW_UndoStroke = 'E',        //Removes the last stroke drawn on the canvas

        //Disconnection
        CW_Disconnect = 'F',        //Disconnects the other computer.

        //File transfer
        CW_FileInfo = 'G',          //Indicated to clients that the host is about to send them a file.  Should include filename, file hash, and file size
        CW_RequestFile = 'H',       //Indicates that the client wants to receive the file being sent.
        CW_FileChunk = 'I',         //Contains a chunk of file data.  Clients reassemble.
        CW_RequestNextChunk = 'J',  //Indicates that the client successfully recived the last chunk and requests the next
        CW_FileTransferComplete = 'K',      //Indicates that the file has been completely transmitted.
        CW_FileTransferCancelled = 'L',     //Indicates that the transfer was cancelled midway.
        CW_RequestFileInfo = 'M',           //Request metadata about the file being sent
        CW_RequestPreviousMSG = 'N',        //Requests that the last file chunk be sent again
    };

    /// <summary>
    /// Various callbacks used when communicating with the host/clients
    /// </summary>
    public delegate void action_callback(object param);
    public struct state_callbacks
    {
        public action_callback connected;                   //Indicates successful connection
        public action_callback disconnected;                //Indicates disconnection
        public action_callback client_connected;            //Indicates a client successfully connected to the host
        public action_callback reset_received;              //Indicates the host has reset the session
        public action_callback fileinfo_received;           //Indicates information on the file chunk was received
        public action_callback report_file_transfer_progress;   //Indicates the progress on the file transfer
        public action_callback file_transfer_complete;      //Indicates the file transfer is complete
    }

    /// <summary>
    /// Struct for file information messages
    /// </summary>
    public struct file_info_data
    {
        public string filename;
        public string hash;
        public long size;
    }
};
