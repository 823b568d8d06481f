/*
 * Shared setup for the tests: a board on a 300x200 picture box, strokes from flat coordinate
 * lists, a free loopback port, temp folders, and host and client sessions joined over 127.0.0.1.
 * WaitFor and AnswerDialogs let a test drive forms from its own thread, either by pumping messages
 * until a condition holds or by having a timer answer modal dialogs while the test is blocked.
 * Item and Control find menu entries and controls by name. Close tears down clients before the
 * host.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using cooperative_whiteboard.data;
using cooperative_whiteboard.remote_comms;
using Xunit;

// One board window at a time: WinForms state and the current folder are shared
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cooperative_whiteboard.Tests
{
    static class Helpers
    {
        public static Map_area NewMap(out PictureBox pb)
        {
            pb = new PictureBox();
            pb.Size = new Size(300, 200);
            return new Map_area(pb);
        }

        public static stroke Stroke(int color, params int[] xy)
        {
            // Coordinates are read in pairs, so Stroke(1, 1,1, 2,2) gives points (1,1) and (2,2).
            // An odd count throws on the last index.
            stroke s = new stroke();
            s.color = color;
            s.drawlines = true;
            for (int i = 0; i < xy.Length; i += 2)
            {
                s.points.Add(new Point(xy[i], xy[i + 1]));
            }
            return s;
        }

        public static ushort FreePort()
        {
            // Port 0 lets the system pick a free port. The listener stops before the port is
            // returned, so the port is only likely to still be free.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string TempDir()
        {
            // The random name gives each call a new empty folder. Nothing here deletes it.
            string dir = Path.Combine(Path.GetTempPath(), "cwb_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static state_callbacks Callbacks()
        {
            // Only connected and disconnected get handlers, and both are empty. Tests replace them
            // to count events.
            state_callbacks callbacks = new state_callbacks();
            callbacks.connected = param => { };
            callbacks.disconnected = param => { };
            return callbacks;
        }

        public static HostSession Host(Map_area map, ushort port, state_callbacks callbacks)
        {
            HostSession host = new HostSession();
            // Asserting here fails the test at once if the session cannot start.
            Assert.True(host.Initialize(map, "127.0.0.1", port, callbacks, null));
            return host;
        }

        public static ClientSession Client(Map_area map, ushort port, state_callbacks callbacks)
        {
            ClientSession client = new ClientSession();
            Assert.True(client.Initialize(map, "127.0.0.1", port, callbacks, null));
            return client;
        }

        // Clients leave first, then the host stops listening
        public static void Close(HostSession host, params ClientSession[] clients)
        {
            foreach (ClientSession client in clients)
            {
                client.Deinitialize();
            }
            host.Dispose();
        }

        // Pumps this thread's messages (the sessions Invoke onto it) until the condition holds
        public static void WaitFor(Func<bool> condition)
        {
            // The test fails with "timed out" if the condition is still false after 15 seconds.
            DateTime end = DateTime.Now.AddSeconds(15);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                // DoEvents runs queued messages on this thread, including timer ticks.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        // Answers the modal dialogs that open over main: a file dialog gets file_name and Open,
        // a message box has its text added to messages and is answered with button
        public static System.Windows.Forms.Timer AnswerDialogs(Form main, string file_name, List<string> messages, string button)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (sender, e) =>
            {
                // ToList takes a snapshot, because clicking a button closes the dialog and changes
                // OpenForms during the loop.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    string answer = button;
                    // A modal form with a private msgbox_text field counts as a message box. Any
                    // other modal form is treated as a file dialog.
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                    {
                        messages.Add((string)text.GetValue(dialog));
                    }
                    else
                    {
                        // The file name goes into the dialog's editable combo box, and then Open
                        // is clicked.
                        dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file_name;
                        answer = "Open";
                    }
                    // First throws if no button has that text.
                    dialog.Controls.OfType<Button>().First(b => b.Text == answer).PerformClick();
                }
            };
            timer.Start();
            return timer;
        }

        public static ToolStripItem Item(Form form, string name)
        {
            // MenuStrip derives from ToolStrip, so menus are searched too.
            return form.Controls.OfType<ToolStrip>().SelectMany(s => Items(s.Items)).First(i => i.Name == name);
        }

        /// <summary>
        /// Walks items depth-first, giving each item before its dropdown children.
        /// </summary>
        static IEnumerable<ToolStripItem> Items(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                yield return item;
                if (item is ToolStripDropDownItem)
                {
                    foreach (ToolStripItem child in Items(((ToolStripDropDownItem)item).DropDownItems))
                    {
                        yield return child;
                    }
                }
            }
        }

        public static Control Control(Form form, string name)
        {
            // The whole control tree is searched. Indexing [0] throws if no control has that name.
            return form.Controls.Find(name, true)[0];
        }

        // What the host announces for a file, its hash written as StandaloneUI.GetFileinfo writes it
        public static file_info_data Info(string path)
        {
            byte[] content = File.ReadAllBytes(path);
            // Gives uppercase hex with no dashes: bytes AB 01 become "AB-01" from BitConverter and
            // "AB01" after Replace.
            string hash = BitConverter.ToString(MD5.Create().ComputeHash(content)).Replace("-", "");
            return new file_info_data { filename = path, hash = hash, size = content.Length };
        }

        public static void SaveImage(string path, int width, int height)
        {
            // The new bitmap is left blank. Only its width and height matter to the tests.
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
        }
    }
}
