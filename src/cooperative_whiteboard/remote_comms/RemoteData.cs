using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace cooperative_whiteboard.remote_comms
{
    public enum CW_Command
    {
        /// <summary>
        /// A zero-filled buffer decodes to this value.
        /// </summary>
        CW_NONE = 0,                //Nothing was read: an empty buffer, as a closed socket leaves
        /// <summary>
        /// Each command is stored as its character code in a 4-byte int.
        /// </summary>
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

    /// <summary>
    /// One packet, always PacketSize bytes on the wire: a header (command, version,
    /// data length and the MD5 checksum of the packet) then the data, zero-padded
    /// </summary>
    public class CW_RemoteData
    {
        /// <summary>
        /// Packet layout: command at byte 0, version at 4, data length at 8, checksum at 12..27,
        /// data from 28. This leaves at most 4068 bytes of data.
        /// </summary>
        private const int PacketSize = 4096;
        private const int HeaderSize = 28;
        private const int ChecksumOffset = 12;
        private const int ChecksumSize = 16;

        public CW_Command command;
        private int version = 1;
        private byte[] data = new byte[0];
        private byte[] checksum = new byte[ChecksumSize];
        private byte[] received;        //The packet as it was read, null for a packet made here

        public CW_RemoteData()
        {
        }

        /// <summary>
        /// Reads one packet from a receive buffer
        /// </summary>
        public CW_RemoteData(byte[] buffer, int size)
        {
            received = new byte[PacketSize];
            // At most one packet is copied. A shorter read leaves the rest of the packet zero.
            Array.Copy(buffer, received, Math.Min(size, PacketSize));

            // BitConverter uses the machine's byte order, so both ends must share it.
            command = (CW_Command)BitConverter.ToInt32(received, 0);
            version = BitConverter.ToInt32(received, 4);
            int length = BitConverter.ToInt32(received, 8);
            Array.Copy(received, ChecksumOffset, checksum, 0, ChecksumSize);

            // The length field is clamped to 0..4068, so a negative or oversized value cannot make
            // the copy throw.
            data = new byte[Math.Max(0, Math.Min(length, PacketSize - HeaderSize))];
            Array.Copy(received, HeaderSize, data, 0, data.Length);
        }

        public void SetData(string text)
        {
            SetData(Encoding.UTF8.GetBytes(text));
        }

        public void SetData(byte[] bytes)
        {
            // The array is kept as given. More than 4068 bytes makes toRawByte throw when it
            // copies into the packet.
            data = bytes;
        }

        public byte[] GetData()
        {
            return data;
        }

        /// <summary>
        /// The data as text
        /// </summary>
        public override string ToString()
        {
            return Encoding.UTF8.GetString(data);
        }

        public void CalculateChecksum()
        {
            // The old checksum inside the raw bytes does not matter, because Checksum zeroes that
            // field before hashing.
            checksum = Checksum(toRawByte());
        }

        /// <summary>
        /// True when the checksum matches the packet as it was read (or as it is now, for a packet made here)
        /// </summary>
        public bool CheckChecksum()
        {
            // A received packet is hashed exactly as it was read, padding included. A packet made
            // here is hashed as toRawByte builds it.
            return checksum.SequenceEqual(Checksum(received ?? toRawByte()));
        }

        public byte[] toRawByte()
        {
            byte[] packet = new byte[PacketSize];
            BitConverter.GetBytes((int)command).CopyTo(packet, 0);
            BitConverter.GetBytes(version).CopyTo(packet, 4);
            BitConverter.GetBytes(data.Length).CopyTo(packet, 8);
            checksum.CopyTo(packet, ChecksumOffset);
            data.CopyTo(packet, HeaderSize);

            return packet;
        }

        /// <summary>
        /// MD5 of the whole packet, its checksum field counted as zeros
        /// </summary>
        private static byte[] Checksum(byte[] packet)
        {
            // The clone keeps the caller's packet and its checksum field unchanged.
            byte[] copy = (byte[])packet.Clone();
            Array.Clear(copy, ChecksumOffset, ChecksumSize);

            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(copy);
            }
        }
    }
};
