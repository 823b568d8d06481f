/*
 * Covers the packet format and the host's behaviour over real loopback sockets. A raw packet is
 * 4096 bytes carrying a command, data and a checksum. The host tests build raw packets with
 * CW_RemoteData, write them through a plain TcpClient and read replies with Read. Read loops until
 * a full 4096 bytes arrive, because one socket read can return fewer. Each host test takes a free
 * port and closes the host in finally, so a failed assert still stops the listener.
 */
using System;
using System.Net.Sockets;
using cooperative_whiteboard.remote_comms;
using Xunit;

namespace cooperative_whiteboard.Tests
{
    public class PacketTests
    {
        [Fact]
        public void Packet_read_back_keeps_command_and_data_and_any_change_fails_its_checksum()
        {
            CW_RemoteData sent = new CW_RemoteData();
            sent.command = CW_Command.CW_DrawStroke;
            sent.SetData("<S:1,1,0_001,002;:S> é");
            sent.CalculateChecksum();
            byte[] raw = sent.toRawByte();
            // A packet has the same length whatever its data holds.
            Assert.Equal(4096, raw.Length);

            CW_RemoteData read = new CW_RemoteData(raw, raw.Length);
            Assert.Equal(CW_Command.CW_DrawStroke, read.command);
            // The non-ASCII character must survive the round trip.
            Assert.Equal("<S:1,1,0_001,002;:S> é", read.ToString());
            Assert.True(read.CheckChecksum());

            // Flipping one bit at each index must fail the checksum. The positions run from the
            // start to 4000, which lies well past the data, so the padding is covered too.
            foreach (int index in new[] { 0, 8, 30, 4000 })
            {
                byte[] damaged = (byte[])raw.Clone();
                damaged[index] ^= 0x20;
                Assert.False(new CW_RemoteData(damaged, damaged.Length).CheckChecksum());
            }

            //What a closed socket leaves
            CW_RemoteData empty = new CW_RemoteData(new byte[4096], 4096);
            // An all-zero buffer must read as no command and be rejected.
            Assert.Equal(CW_Command.CW_NONE, empty.command);
            Assert.False(empty.CheckChecksum());
        }

        [Fact]
        public void Host_sends_a_new_client_its_board()
        {
            ushort port = Helpers.FreePort();
            var map = Helpers.NewMap(out var pb);
            map.PushStroke(Helpers.Stroke(3, 10, 20, 30, 40));
            HostSession host = Helpers.Host(map, port, Helpers.Callbacks());
            try
            {
                // A new connection gets the board as a CW_Sync packet without asking for it.
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    CW_RemoteData sync = Read(client.GetStream());
                    Assert.Equal(CW_Command.CW_Sync, sync.command);
                    Assert.True(sync.CheckChecksum());
                    Assert.Equal(map.ToString(), sync.ToString());
                }
            }
            finally
            {
                Helpers.Close(host);
            }
        }

        [Fact]
        public void Host_asks_again_for_a_damaged_packet_and_sends_a_damaged_file_chunk_again()
        {
            ushort port = Helpers.FreePort();
            string file = System.IO.Path.Combine(Helpers.TempDir(), "image.bin");
            System.IO.File.WriteAllBytes(file, new byte[5000]);
            var map = Helpers.NewMap(out var pb);
            HostSession host = Helpers.Host(map, port, Helpers.Callbacks());
            try
            {
                // The file info is set before any client connects. Its size matches the 5000-byte
                // file.
                host.SendFileInfo(new file_info_data { filename = file, hash = "AB", size = 5000 });
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    NetworkStream stream = client.GetStream();
                    // Discards the sync packet sent on connect.
                    Read(stream);

                    byte[] damaged = Packet(CW_Command.CW_UndoStroke);
                    // A changed byte breaks the checksum, so the host asks for the packet again
                    // instead of running the undo.
                    damaged[40] = 1;
                    stream.Write(damaged, 0, damaged.Length);
                    Assert.Equal(CW_Command.CW_RequestPreviousMSG, Read(stream).command);

                    // 5000 bytes need more than one chunk, so this reply is only the first.
                    stream.Write(Packet(CW_Command.CW_RequestFile), 0, 4096);
                    CW_RemoteData chunk = Read(stream);
                    Assert.Equal(CW_Command.CW_FileChunk, chunk.command);

                    // Asking for the previous message must repeat the same chunk, not send the
                    // next one.
                    stream.Write(Packet(CW_Command.CW_RequestPreviousMSG), 0, 4096);
                    CW_RemoteData again = Read(stream);
                    Assert.Equal(CW_Command.CW_FileChunk, again.command);
                    Assert.Equal(chunk.GetData(), again.GetData());
                }
            }
            finally
            {
                Helpers.Close(host);
            }
        }

        [Fact]
        public void Host_joins_a_packet_split_over_two_reads_and_drops_a_client_whose_connection_resets()
        {
            ushort port = Helpers.FreePort();
            int lost = 0;
            var callbacks = Helpers.Callbacks();
            callbacks.disconnected = param => lost++;
            var map = Helpers.NewMap(out var pb);
            HostSession host = Helpers.Host(map, port, callbacks);
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    // NoDelay and the pause between writes make the host's first read end inside
                    // the packet.
                    client.NoDelay = true;
                    NetworkStream stream = client.GetStream();
                    Read(stream);

                    CW_RemoteData packet = new CW_RemoteData();
                    packet.command = CW_Command.CW_DrawStroke;
                    packet.SetData(Helpers.Stroke(2, 10, 20, 30, 40).ToString());
                    packet.CalculateChecksum();
                    byte[] raw = packet.toRawByte();
                    //The first read ends inside the data, so alone it fails its checksum
                    stream.Write(raw, 0, 30);
                    System.Threading.Thread.Sleep(300);
                    stream.Write(raw, 30, raw.Length - 30);
                    // The stroke shows up only if the host joined both parts before checking.
                    Helpers.WaitFor(() => map.ToString().Contains("<S:2,"));

                    // Linger with zero timeout makes Close reset the connection instead of ending
                    // it normally.
                    client.Client.LingerState = new LingerOption(true, 0);
                    client.Client.Close();
                }
                // The disconnected callback must fire exactly once for the reset.
                Helpers.WaitFor(() => lost == 1);
            }
            finally
            {
                Helpers.Close(host);
            }
        }

        /// <summary>
        /// Builds a command-only packet with a valid checksum, ready to write to the socket.
        /// </summary>
        static byte[] Packet(CW_Command command)
        {
            CW_RemoteData packet = new CW_RemoteData();
            packet.command = command;
            packet.CalculateChecksum();
            return packet.toRawByte();
        }

        static CW_RemoteData Read(NetworkStream stream)
        {
            // A read that waits longer than 10 seconds throws instead of hanging the test.
            stream.ReadTimeout = 10000;
            byte[] buffer = new byte[4096];
            for (int read = 0; read < buffer.Length;)
            {
                int count = stream.Read(buffer, read, buffer.Length - read);
                // A read of 0 bytes means the host closed the connection.
                Assert.True(count > 0, "connection closed");
                read += count;
            }
            return new CW_RemoteData(buffer, buffer.Length);
        }
    }
}
