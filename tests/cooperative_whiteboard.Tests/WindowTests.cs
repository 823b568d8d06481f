/*
 * UI tests that show the real StandaloneUI, SettingsWindow and AboutForm and drive them by
 * clicking named menu items, buttons and fields looked up through Helpers.Item and
 * Helpers.Control. Each StandaloneUI test first writes a ConfigSettings into a fresh temp folder
 * made current, and Dispose returns to the starting folder afterwards. Dialogs are answered
 * through Helpers.AnswerDialogs, which gets a file path, a list and a button label. The tests then
 * read the shown message texts back from that list. Remote peers are HostSession or ClientSession
 * objects, or a bare TcpClient.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using cooperative_whiteboard.data;
using cooperative_whiteboard.remote_comms;
using Xunit;

namespace cooperative_whiteboard.Tests
{
    public class WindowTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this holds the folder that test began in.
        /// </summary>
        readonly string folder = Directory.GetCurrentDirectory();

        public void Dispose()
        {
            // Undoes the SetCurrentDirectory in Start, so later tests do not resolve relative
            // paths inside an earlier test's temp folder.
            Directory.SetCurrentDirectory(folder);
        }

        /// The program keeps its config file in the current folder: each window gets a folder of its own
        static StandaloneUI Start(Action<ConfigSettings> configure)
        {
            // The folder is made current before ConfigSettings is built, so the config written
            // here is the one the window uses.
            Directory.SetCurrentDirectory(Helpers.TempDir());
            ConfigSettings config = new ConfigSettings();
            configure(config);
            // Flushed before the window is created, so the configured port, folders and recent
            // list are on disk when it starts.
            config.Flush();

            StandaloneUI window = new StandaloneUI();
            window.Show();
            return window;
        }

        static string Status(Form window, string label)
        {
            // Returns the item's Text, which tests compare with exact strings such as "hosting" or
            // "Clients connected: 1".
            return Helpers.Item(window, label).Text;
        }

        [Fact]
        public void Program_starts_again_where_it_kept_its_config_and_hosts_on_the_configured_port()
        {
            ushort port = Helpers.FreePort();
            StandaloneUI window = Start(config => config.SetLocalServerPort(port));
            try
            {
                // Hosting starts with no port typed in, so it can only be listening on the
                // configured port that the TcpClient below reaches.
                Helpers.Item(window, "HostSessionToolStripMenuItem").PerformClick();
                Assert.Equal("hosting", Status(window, "Status_label"));
                Assert.Equal("Clients connected: 0", Status(window, "Connected_clients_label"));

                // A bare TCP connection with no session messages still counts as a client. Leaving
                // the using block closes it, and the count must fall back to 0.
                using (new TcpClient("127.0.0.1", port))
                {
                    Helpers.WaitFor(() => Status(window, "Connected_clients_label") == "Clients connected: 1");
                }
                Helpers.WaitFor(() => Status(window, "Connected_clients_label") == "Clients connected: 0");
            }
            finally
            {
                window.Close();
            }
        }

        [Fact]
        public void Hosts_image_and_loaded_board_reach_the_client_also_when_the_board_has_no_image()
        {
            ushort port = Helpers.FreePort();
            string dir = Helpers.TempDir();
            string image = Path.Combine(dir, "back.png");
            Helpers.SaveImage(image, 37, 23);
            var board = Helpers.NewMap(out var board_pb);
            var s = Helpers.Stroke(5, 7, 8, 9, 10);
            board.PushStroke(s);
            // The board file holds one stroke and no picture, the case named in the test.
            board.SaveToFile(Path.Combine(dir, "board.cwb"));

            StandaloneUI window = Start(config => config.SetLocalServerPort(port));
            file_info_data announced = new file_info_data();
            var callbacks = Helpers.Callbacks();
            callbacks.fileinfo_received = param => announced = (file_info_data)param;
            var client_map = Helpers.NewMap(out var client_pb);
            List<string> messages = new List<string>();
            ClientSession client = null;
            try
            {
                Helpers.Item(window, "HostSessionToolStripMenuItem").PerformClick();
                client = Helpers.Client(client_map, port, callbacks);
                Helpers.WaitFor(() => Status(window, "Connected_clients_label") == "Clients connected: 1");

                // The open dialog is answered with the image path, and the picture box then takes
                // the image's own 37 by 23 size.
                using (Helpers.AnswerDialogs(window, image, messages, "OK"))
                {
                    Helpers.Item(window, "load_image_button").PerformClick();
                }
                Assert.Equal(new Size(37, 23), Helpers.Control(window, "pictureBox1").Size);
                // Both the announced filename and the client's picture box size must change, so
                // the client has received and shown the image.
                Helpers.WaitFor(() => announced.filename == "back.png" && client_pb.Size == new Size(37, 23));

                using (Helpers.AnswerDialogs(window, Path.Combine(dir, "board.cwb"), messages, "OK"))
                {
                    Helpers.Item(window, "MenuLoadButton").PerformClick();
                }
                Helpers.WaitFor(() => client_map.ToString().Contains(s.ToString()));
                // No message box may appear during either load.
                Assert.Empty(messages);

                // Deinitialize from the client side must bring the host window's count back to 0.
                client.Deinitialize();
                Helpers.WaitFor(() => Status(window, "Connected_clients_label") == "Clients connected: 0");
            }
            finally
            {
                window.Close();
            }
        }

        [Fact]
        public void Client_window_finds_the_hosts_image_in_a_recent_folder_or_downloads_it_into_the_download_folder()
        {
            string recent = Helpers.TempDir(), downloads = Helpers.TempDir(), hosts = Helpers.TempDir();
            string known = Path.Combine(hosts, "known.png"), unknown = Path.Combine(hosts, "unknown.png");
            Helpers.SaveImage(known, 37, 23);
            // Only known is copied into the recent folder, so the client can find it without
            // asking. unknown exists only in the host's folder.
            File.Copy(known, Path.Combine(recent, "known.png"));
            Helpers.SaveImage(unknown, 41, 29);

            StandaloneUI window = Start(config =>
            {
                config.SetDownloadFolder(downloads);
                config.ChangeRecentDirectories(new[] { recent });
            });
            Control pb = Helpers.Control(window, "pictureBox1");
            ushort port = Helpers.FreePort();
            bool joined = false;
            var callbacks = Helpers.Callbacks();
            callbacks.client_connected = param => joined = true;
            var host_map = Helpers.NewMap(out var host_pb);
            HostSession host = Helpers.Host(host_map, port, callbacks);
            List<string> messages = new List<string>();
            // This is created outside the try and answers every dialog with No until it is
            // disposed before the bad-port step.
            var answers = Helpers.AnswerDialogs(window, null, messages, "No");
            try
            {
                Helpers.Item(window, "IPAdress_TB").Text = "127.0.0.1:" + port;
                Helpers.Item(window, "ConnectButton").PerformClick();
                // The status reads Connected right after the click, before the host's join
                // callback has been waited for.
                Assert.Equal("Connected", Status(window, "Status_label"));
                Helpers.WaitFor(() => joined);

                host.SendFileInfo(Helpers.Info(known));
                Helpers.WaitFor(() => pb.Size == new Size(37, 23));
                // known is found in the recent folder, so no question is asked.
                Assert.Empty(messages);

                //Asked, and [No] downloads it
                host.SendFileInfo(Helpers.Info(unknown));
                Helpers.WaitFor(() => pb.Size == new Size(41, 29));
                // One question was asked for unknown, and the file is written under its own name
                // in the download folder.
                Assert.Single(messages);
                Assert.Equal(File.ReadAllBytes(unknown), File.ReadAllBytes(Path.Combine(downloads, "unknown.png")));

                //The next time it is found in the download folder
                host.SendSync();
                // SendSync first returns the picture box to the host board's size, so the next 41
                // by 29 can only come from a new load.
                Helpers.WaitFor(() => pb.Size == host_pb.Size);
                host.SendFileInfo(Helpers.Info(unknown));
                Helpers.WaitFor(() => pb.Size == new Size(41, 29));
                // There is still one message, because the second announcement of unknown is found
                // in the download folder without asking.
                Assert.Single(messages);

                //A port that is no number is refused, and the connection stays
                answers.Dispose();
                using (Helpers.AnswerDialogs(window, null, messages, "OK"))
                {
                    Helpers.Item(window, "IPAdress_TB").Text = "127.0.0.1:port";
                    Helpers.Item(window, "ConnectButton").PerformClick();
                }
                // The error text is shown, and Status_label still reads Connected.
                Assert.Equal("Could not connect to server", messages.Last());
                Assert.Equal("Connected", Status(window, "Status_label"));
            }
            finally
            {
                // Disposed again here, since a failure before the bad-port step would skip the
                // earlier Dispose.
                answers.Dispose();
                window.Close();
                host.Dispose();
            }
        }

        [Fact]
        public void Settings_window_writes_its_values_on_OK_and_nothing_on_Cancel()
        {
            string file = Path.Combine(Helpers.TempDir(), "config.xml");
            string downloads = Helpers.TempDir();
            // This window is given a ConfigSettings for an explicit file path rather than the
            // current folder.
            using (SettingsWindow settings = new SettingsWindow(new ConfigSettings(file)))
            {
                settings.Show();
                ((NumericUpDown)Helpers.Control(settings, "Port_updown")).Value = 23456;
                Helpers.Control(settings, "DownloadFolder_TB").Text = downloads;
                ((CheckBox)Helpers.Control(settings, "AutoDownload_CB")).Checked = true;
                ((TextBox)Helpers.Control(settings, "RecentDirectories_TB")).Lines = new[] { "/one", "", "/two" };
                ((Button)Helpers.Control(settings, "OK_button")).PerformClick();
            }

            // Reading through a new ConfigSettings shows what OK wrote to the file.
            ConfigSettings read = new ConfigSettings(file);
            Assert.Equal(23456, read.LocalServerPort());
            Assert.Equal(downloads, read.DownloadDir());
            Assert.True(read.AutoDownload());
            // The download folder comes first, then the typed entries with the empty line dropped:
            // downloads, /one, /two.
            Assert.Equal(new[] { downloads, "/one", "/two" }, read.RecentDirectories());

            using (SettingsWindow settings = new SettingsWindow(read))
            {
                settings.Show();
                // A new window shows the saved 23456, so its fields start from the given settings.
                Assert.Equal(23456, ((NumericUpDown)Helpers.Control(settings, "Port_updown")).Value);
                ((NumericUpDown)Helpers.Control(settings, "Port_updown")).Value = 80;
                ((Button)Helpers.Control(settings, "Cancel_button")).PerformClick();
            }
            // Cancel after changing the port to 80 leaves 23456 in the file.
            Assert.Equal(23456, new ConfigSettings(file).LocalServerPort());
        }

        [Fact]
        public void Help_menu_shows_the_about_box_and_the_hosting_port()
        {
            StandaloneUI window = Start(config => config.SetLocalServerPort(12600));
            List<string> messages = new List<string>();
            try
            {
                Helpers.Item(window, "aboutToolStripMenuItem").PerformClick();
                AboutForm about = Application.OpenForms.OfType<AboutForm>().Single();
                // The about box must be owned by the main window.
                Assert.Same(window, about.Owner);
                var texts = about.Controls.OfType<Label>().Select(l => l.Text).ToList();
                Assert.Contains("Cooperative whiteboard", texts);
                // The expected text is built from the same assembly attribute the about box
                // belongs to, so the label must show that InformationalVersion after "Version ".
                string version = typeof(AboutForm).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
                Assert.Contains("Version " + version, texts);
                ((Button)Helpers.Control(about, "OK_button")).PerformClick();
                // OK closes the about box, leaving no AboutForm open.
                Assert.Empty(Application.OpenForms.OfType<AboutForm>());

                using (Helpers.AnswerDialogs(window, null, messages, "OK"))
                {
                    Helpers.Item(window, "serverPortsToolStripMenuItem").PerformClick();
                }
                // Exactly one message is shown, and it ends with the configured port 12600.
                Assert.EndsWith("12600", Assert.Single(messages));
            }
            finally
            {
                window.Close();
            }
        }
    }
}
