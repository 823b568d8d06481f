/*
 * Integration tests that run a HostSession and one or two ClientSessions on a free local port.
 * Each session is bound to its own board from Helpers.NewMap, and the tests compare boards through
 * their ToString text. Most tests build the host before any client and wait on Helpers.WaitFor
 * conditions for network effects to show. Tests that open sessions close them all in a finally
 * block. Per test, the callbacks from Helpers.Callbacks are replaced to count joins, leaves and
 * file-transfer events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using cooperative_whiteboard.remote_comms;
using Xunit;

namespace cooperative_whiteboard.Tests
{
    public class SessionTests
    {
        [Fact]
        public void Client_gets_the_hosts_strokes_in_order_so_undo_removes_the_same_stroke_on_both()
        {
            ushort port = Helpers.FreePort();
            var host_map = Helpers.NewMap(out var host_pb);
            // The two strokes differ in their first argument, which the assertions find right
            // after "<S:". The text left after undo therefore shows which stroke went.
            host_map.PushStroke(Helpers.Stroke(1, 1, 1, 2, 2));
            host_map.PushStroke(Helpers.Stroke(2, 3, 3, 4, 4));
            //A board wider than three hex digits, as a wide image zoomed in
            host_pb.Width = 4200;
            // The board already holds both strokes when the host starts, so the client can only
            // match it through what the host sends on joining. The width of 4200 exceeds 4095, the
            // largest three-hex-digit value.
            HostSession host = Helpers.Host(host_map, port, Helpers.Callbacks());
            var client_map = Helpers.NewMap(out var client_pb);
            ClientSession client = Helpers.Client(client_map, port, Helpers.Callbacks());
            try
            {
                Helpers.WaitFor(() => client_map.ToString() == host_map.ToString());

                // The host sends the undo and pops its own stroke separately. The client then has
                // to drop stroke 2, its last one, to match again.
                host.SendUndo();
                host_map.PopStroke();
                Helpers.WaitFor(() => client_map.ToString() == host_map.ToString());
                // Equal text alone would also pass if both boards had lost every stroke, so this
                // checks that stroke 1 survived.
                Assert.Contains("<S:1,", client_map.ToString());
            }
            finally
            {
                Helpers.Close(host, client);
            }
        }

        [Fact]
        public void Clients_stroke_reaches_the_host_and_the_other_client()
        {
            ushort port = Helpers.FreePort();
            int joined = 0;
            var host_callbacks = Helpers.Callbacks();
            host_callbacks.client_connected = param => joined++;
            var host_map = Helpers.NewMap(out var host_pb);
            HostSession host = Helpers.Host(host_map, port, host_callbacks);
            var map1 = Helpers.NewMap(out var pb1);
            var map2 = Helpers.NewMap(out var pb2);
            ClientSession client1 = Helpers.Client(map1, port, Helpers.Callbacks());
            ClientSession client2 = Helpers.Client(map2, port, Helpers.Callbacks());
            try
            {
                // Both clients must be registered before client1 sends, or the host would have no
                // second client to relay the stroke to.
                Helpers.WaitFor(() => joined == 2);

                //Dragged past the left edge and far to the right of a wide image
                var s = Helpers.Stroke(4, -5, 6, 4100, 80);
                // The values -5 and 4100 cover a negative value and one above 4095. The wait
                // compares the stroke's full text, so every value must arrive unchanged on the
                // host and on client2.
                client1.SendStroke(s);
                Helpers.WaitFor(() => host_map.ToString().Contains(s.ToString()) && map2.ToString().Contains(s.ToString()));

                //A client and the host draw at once
                Thread drawing = new Thread(() =>
                {
                    for (int i = 0; i < 200; i++)
                        client1.SendStroke(Helpers.Stroke(1, i, i, 9, 9));
                });
                drawing.Start();
                for (int i = 0; i < 200; i++)
                    host.SendStroke(Helpers.Stroke(2, i, i, 9, 9));
                drawing.Join();
                // map2 must end with all 400 strokes, 200 from each sender counted by first
                // argument. None may be lost or merged while the host relays client1's stream and
                // sends its own.
                Helpers.WaitFor(() => Regex.Matches(map2.ToString(), "<S:1,").Count == 200 && Regex.Matches(map2.ToString(), "<S:2,").Count == 200);
            }
            finally
            {
                Helpers.Close(host, client1, client2);
            }
        }

        [Fact]
        public void Hosts_clear_keeps_the_clients_image_and_reset_drops_it()
        {
            ushort port = Helpers.FreePort();
            string image = Path.Combine(Helpers.TempDir(), "back.png");
            Helpers.SaveImage(image, 20, 10);
            var host_map = Helpers.NewMap(out var host_pb);
            host_map.PushStroke(Helpers.Stroke(1, 1, 1, 2, 2));
            HostSession host = Helpers.Host(host_map, port, Helpers.Callbacks());
            var client_map = Helpers.NewMap(out var client_pb);
            ClientSession client = Helpers.Client(client_map, port, Helpers.Callbacks());
            try
            {
                Helpers.WaitFor(() => client_map.ToString().Contains("<S:"));
                // The picture is set only on the client, so the test checks that a clear from the
                // host leaves that local picture in place.
                client_map.SetPicture(image);

                host.SendClear();
                Helpers.WaitFor(() => !client_map.ToString().Contains("<S:"));
                Assert.Equal(image, client_map.Picture());

                host.SendReset();
                Helpers.WaitFor(() => client_map.Picture() == null);
            }
            finally
            {
                Helpers.Close(host, client);
            }
        }

        [Fact]
        public void Client_joining_gets_the_hosts_file_byte_for_byte()
        {
            ushort port = Helpers.FreePort();
            string file = Path.Combine(Helpers.TempDir(), "photo.png");
            // 3 * 4068 + 100 = 12304 bytes, filled from a fixed seed so runs are repeatable.
            byte[] content = new byte[3 * 4068 + 100];
            new Random(7).NextBytes(content);
            File.WriteAllBytes(file, content);
            // This is another temp folder with the same file name, so the filename and byte checks
            // cannot pass by reading the host's own file.
            string download = Path.Combine(Helpers.TempDir(), "photo.png");

            var host_map = Helpers.NewMap(out var host_pb);
            HostSession host = Helpers.Host(host_map, port, Helpers.Callbacks());
            // The file is announced before any client exists, so the client learns of it on
            // joining.
            host.SendFileInfo(Helpers.Info(file));

            List<int> progress = new List<int>();
            file_info_data announced = new file_info_data();
            string completed = null;
            ClientSession client = null;
            var callbacks = Helpers.Callbacks();
            // The lambdas capture the variable client and read it only when they run. Requesting
            // from this callback starts the download as soon as the announcement arrives.
            callbacks.fileinfo_received = param =>
            {
                announced = (file_info_data)param;
                client.RequestFile(download);
            };
            callbacks.report_file_transfer_progress = param =>
            {
                progress.Add((int)param);
                // Each progress report calls ContinueFileTransfer so the transfer goes on to the
                // next report.
                client.ContinueFileTransfer();
            };
            callbacks.file_transfer_complete = param => completed = (string)param;

            var client_map = Helpers.NewMap(out var client_pb);
            client = Helpers.Client(client_map, port, callbacks);
            try
            {
                Helpers.WaitFor(() => completed != null);
                Assert.Equal("photo.png", announced.filename);
                Assert.Equal(Helpers.Info(file).hash, announced.hash);
                Assert.Equal(content.Length, announced.size);
                Assert.Equal(download, completed);
                Assert.Equal(content, File.ReadAllBytes(download));
                // The list matches truncated percentages after 4068, 8136, 12204 and 12304 of the
                // 12304 bytes: 33.06, 66.12, 99.19 and 100.
                Assert.Equal(new[] { 33, 66, 99, 100 }, progress);
            }
            finally
            {
                Helpers.Close(host, client);
            }
        }

        [Fact]
        public void Connecting_where_no_host_listens_fails()
        {
            var map = Helpers.NewMap(out var pb);
            // FreePort gives a port with no listener, so Initialize has to return false.
            Assert.False(new ClientSession().Initialize(map, "127.0.0.1", Helpers.FreePort(), Helpers.Callbacks(), null));
        }

        [Fact]
        public void Leaving_client_drops_from_the_host_and_a_leaving_host_tells_its_clients()
        {
            ushort port = Helpers.FreePort();
            int joined = 0, host_lost = 0;
            bool client_lost = false;
            var host_callbacks = Helpers.Callbacks();
            host_callbacks.client_connected = param => joined++;
            host_callbacks.disconnected = param => host_lost++;
            var client_callbacks = Helpers.Callbacks();
            client_callbacks.disconnected = param => client_lost = true;

            var host_map = Helpers.NewMap(out var host_pb);
            HostSession host = Helpers.Host(host_map, port, host_callbacks);
            var map1 = Helpers.NewMap(out var pb1);
            var map2 = Helpers.NewMap(out var pb2);
            ClientSession leaving = Helpers.Client(map1, port, Helpers.Callbacks());
            ClientSession staying = Helpers.Client(map2, port, client_callbacks);
            try
            {
                Helpers.WaitFor(() => joined == 2);

                leaving.SendDisconnect();
                // The wait needs host_lost at exactly 1: one disconnect seen by the host for the
                // one leaving client.
                Helpers.WaitFor(() => host_lost == 1);

                //The client handles the sync only when this thread pumps, so it cannot hang up while the host still sends
                host.SendSync();
                host.SendDisconnect();
                // Only staying uses client_callbacks, so client_lost is set only when the host's
                // disconnect reaches that client.
                Helpers.WaitFor(() => client_lost);
            }
            finally
            {
                // leaving has already disconnected but is passed here too, so every session is
                // closed whatever step failed.
                Helpers.Close(host, leaving, staying);
            }
        }
    }
}
