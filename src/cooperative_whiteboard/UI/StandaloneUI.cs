/*
 * Connects mouse, keyboard and menu input to a Map_area built around pictureBox1, and repeats
 * strokes, undo, clear and reset to a remote session whenever one is open. Hosting creates a
 * HostSession and connecting creates a ClientSession. Each session gets a state_callbacks set
 * whose handlers do their UI work through Invoke, so controls change on the form's thread.
 * Background images are identified by an MD5 hash of their content. A client uses that hash to
 * match the host's image against files in its recent directories, or it asks for the file to be
 * transferred. ConfigSettings supplies and keeps the last server, the recent directories, the
 * ports and the auto-download flag.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using cooperative_whiteboard.data;
using cooperative_whiteboard.remote_comms;

namespace cooperative_whiteboard
{
    public partial class StandaloneUI : Form
    {
        /// <summary>
        /// Zoom is a percentage that Zoom_handle keeps within 50..200 in 10-point steps; the label
        /// shows it divided by 100, so 110 appears as 1.1.
        /// </summary>
        private const int max_zoom = 200;
        private const int min_zoom = 50;
        private const int zoom_step = 10;
        /// <summary>
        /// Pixels moved by one arrow or WASD key press.
        /// </summary>
        private const int pan_step = 20;

        /// <summary>
        /// Index into color_selection's items, passed unchanged to map_area with every point; 0 is
        /// the first item, "Blue".
        /// </summary>
        private int current_color;
        private Map_area map_area;

        /// <summary>
        /// True from a left press until its release or a right-click cancel; MouseMove and MouseUp
        /// add points only while it is set.
        /// </summary>
        private bool isDrawing;

        /// <summary>
        /// Counts MouseMove events in the current stroke so that only every fifth one is recorded;
        /// reset to 0 whenever a stroke ends or is cancelled.
        /// </summary>
        private int points_in_stroke;

        /// <summary>
        /// Mouse position at the right-button press; it is not updated while dragging, so each move
        /// measures from this point.
        /// </summary>
        private Point pan_origin;
        private bool isPaning;


        /// <summary>
        /// Null when neither hosting nor connected, and every send is guarded by a null check.
        /// Host-only and client-only calls cast it after checking its type or inside client
        /// callbacks.
        /// </summary>
        private CW_CommsInterface remote_session;

        /// <summary>
        /// Both flags are toggled by toolbar buttons and passed with every point added to a stroke.
        /// </summary>
        private bool draw_lines = true;
        private bool endmarker = true;

        private int zmLevel = 100;

        /// <summary>
        /// Cleared on Exit and on closing so that ClientDisconnected skips its Invoke and message
        /// box while the form shuts down.
        /// </summary>
        bool form_active = true;

        /// <summary>
        /// Changed only inside Invoke'd delegates from the host callbacks, so every change happens
        /// on the UI thread.
        /// </summary>
        int clients_connected_counter;

        ConfigSettings stored_config;

        public StandaloneUI()
        {
            // Must run first so that pictureBox1 exists before Map_area wraps it.
            InitializeComponent();
            current_color = 0;
            map_area = new Map_area(pictureBox1);
            pictureBox1.Size = MainPanel.ClientSize;

            points_in_stroke = 0;
            this.MouseWheel += new MouseEventHandler(this.MouseZoom_handle);
            // Setting the index raises SelectedIndexChanged, which sets current_color to 0 again.
            color_selection.SelectedIndex = 0;

            stored_config = new ConfigSettings();

            // A black foreground marks real text in the address box; IPAdress_TB_Click clears only
            // the grey placeholder.
            if (stored_config.LastServer().CompareTo("") != 0)
            {
                IPAdress_TB.Text = stored_config.LastServer();
                IPAdress_TB.ForeColor = Color.Black;
            }

            
        }

        /// <summary>
        /// Returns the chosen path, or null when the dialog is cancelled. A chosen file's directory
        /// is added to the recent directories that FilenameInfoReceived searches.
        /// </summary>
        public string OpenImgFile()
        {
            String filename = null;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Image files|*.jpeg;*.jpg;*.png;*.gif;*.bmp;*.tiff|JPEG Files (*.jpg)|*.jpeg;*.jpg|PNG Files (*.png)|*.png|GIF Files (*.gif)|*.gif";
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                filename = openFileDialog.FileName;
                stored_config.AddToRecentDirectories(Path.GetDirectoryName(openFileDialog.FileName));
            }

            openFileDialog.Dispose();

            return filename;
        }

        /// <summary>
        /// Reads the whole file to hash it. The hash is written as uppercase hex, two characters
        /// per byte, so an MD5 gives 32 characters; callers compare these strings with CompareTo.
        /// File.OpenRead throws when the file cannot be opened.
        /// </summary>
        public file_info_data GetFileinfo(string filename)
        {
            file_info_data ret = new file_info_data();
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            FileInfo FI = new FileInfo(filename);

            // The using block closes the stream once hashing ends; md5.Hash then holds the result
            // of that ComputeHash call.
            using (Stream file_stream = File.OpenRead(filename))
            {
                md5.ComputeHash(file_stream);
            }

            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data  
            // and format each one as a hexadecimal string. 
            for (int i = 0; i < md5.Hash.Length; i++)
            {
                sBuilder.Append(md5.Hash[i].ToString("X2"));
            }

            ret.filename = filename;
            ret.hash = sBuilder.ToString();
            ret.size = FI.Length;

            return ret;
        }

        /// <summary>
        /// Any positive step zooms in, and zero or a negative step zooms out. Example: at 100 a
        /// step of -1 gives 90 and the label shows 0.9; at 200 a positive step changes nothing and
        /// map_area.Zoom is not called.
        /// </summary>
        private void Zoom_handle(int step)
        {
            bool change_de_zoom = false;

            if (step > 0 && zmLevel < max_zoom)
            {
                zmLevel += zoom_step;
                change_de_zoom = true;
            }
            if (step < 1 && zmLevel > min_zoom)
            {
                zmLevel -= zoom_step;
                change_de_zoom = true;
            }

            if (change_de_zoom)
            {
                zoomLabelx.Text = Convert.ToString(zmLevel / 100.0);
                map_area.Zoom(zmLevel);
            }
        }

        /// <summary>
        /// Takes focus back to the form, then passes the wheel delta on as the zoom direction.
        /// </summary>
        private void MouseZoom_handle(object sender, MouseEventArgs e)
        {
            this.Focus();
            Zoom_handle(e.Delta);
        }

        /// <summary>
        /// A left press starts a stroke with its first point, and a right press starts panning from
        /// e.Location.
        /// </summary>
        private void MouseDown_handle(object sender, MouseEventArgs e)
        {
            this.Focus();
            if (e.Button == MouseButtons.Left)
            {
                isDrawing = true;
                map_area.AddPointToCurrentStroke(current_color, draw_lines, endmarker, e.X, e.Y);
            }
            if (e.Button == MouseButtons.Right)
            {
                isPaning = true;
                pan_origin = e.Location;
                pictureBox1.Cursor = Cursors.Hand;
                Console.WriteLine("e.location start: " + e.Location);
            }
        }

        private void MouseMove_handle(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && isDrawing)
            {
                // The test sees the count before the increment, so moves 1, 6, 11 and so on are
                // recorded; the press and release points are always added.
                if (points_in_stroke++ % 5 == 0)
                {
                    map_area.AddPointToCurrentStroke(current_color, draw_lines, endmarker, e.X, e.Y);
                }
            }

            if (e.Button == MouseButtons.Right && isPaning)
            {
                // The offset is origin minus the current position, so dragging 30 px right of the
                // press point passes Pan(-30, 0).
                int newX = pan_origin.X - e.X;
                int newY = pan_origin.Y - e.Y;
                map_area.Pan(new Point(newX, newY));
            }
        }

        /// <summary>
        /// A left release finishes and sends the stroke. A right release during a stroke cancels
        /// it: the stroke is ended and then popped without being sent, and the later left release
        /// does nothing because isDrawing is already false.
        /// </summary>
        private void MouseUp_handle(object sender, MouseEventArgs e)
        {
            bool other_button_pressed = false;

            this.Focus();

            if (e.Button == MouseButtons.Right)
            {
                if (isDrawing)
                {
                    other_button_pressed = true;
                }
                if (isPaning)
                {
                    isPaning = false;
                    pictureBox1.Cursor = Cursors.Arrow;
                }
            }

            if (isDrawing && e.Button == MouseButtons.Left)
            {
                isDrawing = false;
                // The final point is added before EndStroke, so the stroke read by LastStroke
                // includes the release position.
                map_area.AddPointToCurrentStroke(current_color, draw_lines, endmarker, e.X, e.Y);
                map_area.EndStroke();
                points_in_stroke = 0;

                //send the new stroke to the clients?
                if (remote_session != null)
                {
                    remote_session.SendStroke(map_area.LastStroke());
                }
            }

            if (other_button_pressed)
            {
                isDrawing = false;
                map_area.EndStroke();
                points_in_stroke = 0;
                map_area.PopStroke();
            }
        }

        /// <summary>
        /// Peers are told first, then the last local stroke is popped; Ctrl+Z also comes here with
        /// null arguments.
        /// </summary>
        private void Undo_Click(object sender, EventArgs e)
        {
            if (remote_session != null)
            {
                remote_session.SendUndo();
            }

            map_area.PopStroke();
        }

        private void Clear_Click(object sender, EventArgs e)
        {
            if (remote_session != null)
            {
                remote_session.SendClear();
            }

            map_area.Clear();
        }

        /// <summary>
        /// The toolbar Reset and the menu's "Clear All" both run this. The argument-less Pan is the
        /// same call the Home key makes.
        /// </summary>
        private void Reset_Click(object sender, EventArgs e)
        {
            if (remote_session != null)
            {
                remote_session.SendReset();
            }

            map_area.Reset();
            map_area.Pan();
        }

        /// <summary>
        /// The board is cleared before the new picture is set. Only a host announces the image:
        /// SendSync, then the file's name, hash and size so clients can find or request it. The
        /// type is compared exactly, not with is.
        /// </summary>
        private void LoadImage_Click(object sender, EventArgs e)
        {
            string filename = OpenImgFile();
            if (filename != null)
            {
                map_area.Clear();
                map_area.SetPicture(filename);

                if (remote_session != null)
                {

                    if (remote_session.GetType() == typeof(HostSession))
                    {
                        remote_session.SendSync();

                        file_info_data fileinfo = GetFileinfo(filename);

                        ((HostSession)remote_session).SendFileInfo(fileinfo);
                    }
                }
            }
        }

        private void MenuSaveAsButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog SFD = new SaveFileDialog();
            
            // AddExtension with DefaultExt appends .cwb when the typed name lacks it.
            SFD.AddExtension = true;
            SFD.DefaultExt = ".cwb";
            SFD.Filter = "Cooperative whiteboard (*.cwb)|*.cwb";
            if (SFD.ShowDialog() == DialogResult.OK)
            {
                map_area.SaveToFile(SFD.FileName);
            }
            SFD.Dispose();
        }

        /// <summary>
        /// After loading a board, a host sends a sync and the info of the board's picture, or an
        /// empty file_info_data when the board has no picture.
        /// </summary>
        private void MenuLoadButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog OFD = new OpenFileDialog();
            OFD.Filter = "Cooperative whiteboard (*.cwb)|*.cwb";
            if (OFD.ShowDialog() == DialogResult.OK)
            {
                map_area.LoadFromFile(OFD.FileName);

                if (remote_session != null)
                {
                    if (remote_session.GetType() == typeof(HostSession))
                    {
                        remote_session.SendSync();

                        file_info_data fileinfo = map_area.Picture() != null ? GetFileinfo(map_area.Picture()) : new file_info_data();

                        ((HostSession)remote_session).SendFileInfo(fileinfo);
                    }
                }
            }
            OFD.Dispose();
        }

        private void MenuExitButton_Click(object sender, EventArgs e)
        {
            // Cleared before Application.Exit so disconnect callbacks raised during shutdown skip
            // their UI work.
            form_active = false;
            Application.Exit();
        }

        private void StandaloneUI_FormClosing(object sender, FormClosingEventArgs e)
        {
            form_active = false;

            if (remote_session != null)
            {
                remote_session.SendDisconnect();

            }
        }

        /// <summary>
        /// A foreground other than black means the box still shows the designer's grey "Server
        /// Address..." text, so the first click empties it. Typed or restored addresses stay black
        /// and are left alone.
        /// </summary>
        private void IPAdress_TB_Click(object sender, EventArgs e)
        {
            if (IPAdress_TB.ForeColor != Color.Black)
            {
                IPAdress_TB.Text = "";
                IPAdress_TB.ForeColor = Color.Black;
            }
        }

        private void IPAdress_TB_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                // Enter connects as if Connect were clicked, then hides the drop-down that holds
                // the box.
                case (char)Keys.Enter:
                    connectToToolStripMenuItem_Click(null, null);
                    connectToToolStripMenuItem.Owner.Hide();
                    break;
                case (char)Keys.Escape:
                    IPAdress_TB.Text = "";
                    break;
            }
        }

        /// <summary>
        /// Any existing session is disconnected and deinitialized before it is replaced. If
        /// Initialize fails, remote_session becomes null so later sends are skipped.
        /// </summary>
        private void HostSessionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (remote_session != null)
            {
                remote_session.SendDisconnect();
                remote_session.Deinitialize();
            }

            remote_session = new HostSession();
            state_callbacks callbacks = new state_callbacks();

            callbacks.connected = HostInitialized;
            callbacks.disconnected = Host_ClientDisconnected;
            callbacks.client_connected = Host_ClientConnected;

            if (!remote_session.Initialize(map_area, "127.0.0.1", stored_config.LocalServerPort(), callbacks, null))
            {
                remote_session = null;
            }
        }

        private void connectToToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String remote_IP;
            ushort port = stored_config.DefaultPort();

            remote_IP = IPAdress_TB.Text;

            if (IPAdress_TB.Text.Contains(":"))
            {
                string[] ip_and_port = IPAdress_TB.Text.Split(':');

                remote_IP = ip_and_port[0];
                if (!ushort.TryParse(ip_and_port[1], out port))
                {
                    MessageBox.Show("Could not connect to server", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            Status_progress_bar.Value = 50;
            ConnectRemote(remote_IP, port,"Conecting");
            
        }

        /// <summary>
        /// The old session is torn down and the client count is cleared. If Initialize fails,
        /// ClientDisconnected resets the status label and progress bar.
        /// </summary>
        private void ConnectRemote(String IP_Address, ushort port, String status_text)
        {
            if (remote_session != null)
            {
                remote_session.SendDisconnect();
                remote_session.Deinitialize();

                Connected_clients_label.Text = "";
            }

            Status_label.Text = status_text;
            remote_session = new ClientSession();
            state_callbacks callbacks = new state_callbacks();

            callbacks.connected = ClientConnected;
            callbacks.disconnected = ClientDisconnected;
            callbacks.fileinfo_received = FilenameInfoReceived;
            callbacks.report_file_transfer_progress = FileTransferStatusCallback;
            callbacks.file_transfer_complete = FileTransferComplete;

            if (!remote_session.Initialize(map_area, IP_Address, port, callbacks, null))
            {
                MessageBox.Show("Could not connect to server", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                remote_session = null;
                ClientDisconnected(null);
            }
        }

        /// <summary>
        /// The host callbacks update controls only through Invoke; the count shown here is the
        /// current counter value.
        /// </summary>
        private void HostInitialized(object param)
        {
            this.Invoke((MethodInvoker)delegate
            {
                Status_label.Text = "hosting";
                Status_label.BackColor = Color.Cyan;
                Status_progress_bar.Value = 100;
                Connected_clients_label.Text = "Clients connected: " + clients_connected_counter;
            });
        }

        private void Host_ClientDisconnected(object param)
        {
            this.Invoke((MethodInvoker)delegate
            {
                // Pre-decrement, so the label shows the count after this client left;
                // Host_ClientConnected pre-increments the same way.
                Connected_clients_label.Text = "Clients connected: " + --clients_connected_counter;
            });
        }

        private void Host_ClientConnected(object param)
        {
            this.Invoke((MethodInvoker)delegate
            {
                Connected_clients_label.Text = "Clients connected: " + ++clients_connected_counter;
            });
        }

        private void ClientConnected(object param)
        {
            this.Invoke((MethodInvoker)delegate
            {
                Status_label.Text = "Connected";
                Status_label.BackColor = Color.Green;
                Status_progress_bar.Value = 0;

                // Stores the box text as typed, including any ":port", so the next start fills it
                // in again.
                stored_config.SetLastServer(IPAdress_TB.Text);
            });
            
        }

        private void ClientDisconnected(object param)
        {
            if (form_active)
            {
                this.Invoke((MethodInvoker)delegate
                    {
                        // Nulling the session stops later sends and type checks.
                        remote_session = null;
                        Status_label.Text = "Disconnected";
                        Status_label.BackColor = Color.Gray;
                        Status_progress_bar.Value = 0;
                        MessageBox.Show("Connection lost", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    });
            }

        }

        /// <summary>
        /// First tries each recent directory for a file with the remote file's name, and uses the
        /// first one whose hash matches. Otherwise it loops until a matching file is picked, a
        /// transfer is requested or the user cancels.
        /// </summary>
        private void FilenameInfoReceived(object param)
        {
            this.Invoke((MethodInvoker)delegate
               {
                   bool valid_file = false;
                   bool local_file_matches_remote = false;
                   string filename_to_use = null;


                   string[] dirs = stored_config.RecentDirectories();

                   file_info_data remote_fileinfo = (file_info_data)param;
                   string remote_name = Path.GetFileName(remote_fileinfo.filename);

                   foreach (String dir in dirs)
                   {
                       filename_to_use = Path.Combine(dir, remote_name);
                       if (File.Exists(filename_to_use))
                       {
                           file_info_data local_fileinfo = GetFileinfo(filename_to_use);
                           if (remote_fileinfo.hash.CompareTo(local_fileinfo.hash) == 0)
                           {
                               map_area.SetPicture(filename_to_use);
                               return;
                           }
                       }
                   }

                   string dialog_message = "Do you want to try to find the file named: ";

                   do
                   {
                       DialogResult dialogResult = DialogResult.No;

                       // With AutoDownload on, no prompt appears; dialogResult stays No and the
                       // file is requested at once.
                       if (!stored_config.AutoDownload())
                       {
                           dialogResult = MessageBox.Show(dialog_message + remote_fileinfo.filename + "\n Selecting [No] will transfer the file to this computer", "File opened on hosting session", MessageBoxButtons.YesNoCancel);
                       }
                       if (dialogResult == DialogResult.Yes)
                       {
                           // A cancelled picker leaves valid_file false, so the loop asks again.
                           string filename = OpenImgFile();

                           if (filename != null)
                           {
                               valid_file = true;
                               filename_to_use = filename;
                           }

                       }
                       else if (dialogResult == DialogResult.No)
                       {
                           valid_file = true;
                           ((ClientSession)remote_session).RequestFile(Path.Combine(stored_config.DownloadDir(), remote_name));
                           return;
                       }
                       else if (dialogResult == DialogResult.Cancel)
                       {
                           return;
                       }

                       if (valid_file)
                       {
                           file_info_data local_fileinfo = GetFileinfo(filename_to_use);
                           if (remote_fileinfo.hash.CompareTo(local_fileinfo.hash) == 0)
                           {
                               local_file_matches_remote = true;
                           }
                       }

                       // From the second prompt on, the text says the last choice did not match.
                       dialog_message = "The selected file does not match the remote file, do you want to try again? File: ";

                   } while (!valid_file || !local_file_matches_remote);

                   if (valid_file && local_file_matches_remote)
                   {
                       // Adding the directory lets the first search in later sessions find the
                       // file without asking.
                       stored_config.AddToRecentDirectories(Path.GetDirectoryName(filename_to_use));
                       map_area.SetPicture(filename_to_use);
                   }
               });
        }

        private void FileTransferStatusCallback(object param)
        {
            // The int progress value is unboxed before the Invoke.
            int progress = (int)param;
            this.Invoke((MethodInvoker)delegate
            {
                Status_label.Text = "Receiving file";
                Status_label.BackColor = Color.Green;
                // Values above 100 are clamped because a ToolStripProgressBar throws when Value
                // exceeds its Maximum, which defaults to 100.
                if (progress > 100)
                {
                    progress = 100;
                }
                Status_progress_bar.Value = progress;
                ((ClientSession)remote_session).ContinueFileTransfer();
            });
        }

        /// <summary>
        /// param is the path of the received file, which becomes the background picture.
        /// </summary>
        private void FileTransferComplete(object param)
        {
            //picturebox->load picture
            this.Invoke((MethodInvoker)delegate
            {
                Status_label.Text = "Connected";
                Status_label.BackColor = Color.Green;
                Status_progress_bar.Value = 0;
                map_area.SetPicture((String)param);
            });
        }

        private void color_selection_SelectedIndexChanged(object sender, EventArgs e)
        {
            current_color = color_selection.SelectedIndex;
            // Clearing ActiveControl takes focus off the combo box so later keys are not taken by
            // it.
            this.ActiveControl = null;
        }

        private void ToggleLinesButton_Click(object sender, EventArgs e)
        {
            // The button shows Checked only in the non-default mode, "Draw points"; EndMark_button
            // works the same way for "No end dot".
            draw_lines = !draw_lines;

            if (draw_lines)
            {
                toggle_lines.Text = "Draw lines";
                toggle_lines.CheckState = CheckState.Unchecked;
            }
            else
            {
                toggle_lines.Text = "Draw points";
                toggle_lines.CheckState = CheckState.Checked;
            }
        }

        private void EndMark_button_Click(object sender, EventArgs e)
        {
            endmarker = !endmarker;

            if (endmarker)
            {
                EndMark_button.Text = "End dot";
                EndMark_button.CheckState = CheckState.Unchecked;
            }
            else
            {
                EndMark_button.Text = "No end dot";
                EndMark_button.CheckState = CheckState.Checked;
            }
        }

        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            // All drawing of the board is left to map_area.Redraw.
            map_area.Redraw(e);
        }

        private void StandaloneUI_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Console.WriteLine(e.KeyValue);

            switch (e.KeyValue)
            { 
                case (int)Keys.Z:
                    // Needs Control alone; Ctrl+Shift+Z does not undo.
                    if (e.Modifiers == Keys.Control)
                    {
                        Undo_Click(null, null);
                    }
                    break;

                case (int)Keys.Home:
                    // The argument-less Pan is also used by Reset.
                    map_area.Pan();
                    break;

                case (int)Keys.Left:
                case (int)Keys.A:
                    map_area.Pan(new Point(-pan_step, 0));
                    break;

                case (int)Keys.Up:
                case (int)Keys.W:
                    map_area.Pan(new Point(0, -pan_step));
                    break;

                case (int)Keys.Right:
                case (int)Keys.D:
                    map_area.Pan(new Point(pan_step, 0));
                    break;

                case (int)Keys.Down:
                case (int)Keys.S:
                    map_area.Pan(new Point(0, pan_step));
                    break;

                // Keys.Subtract and Keys.Add are the numeric keypad keys; each press moves one
                // zoom step.
                case (int)Keys.Subtract:
                    Zoom_handle(-1);
                    break;

                case (int)Keys.Add:
                    Zoom_handle(1);
                    break;
            }
        }

        private void color_selection_DropDownClosed(object sender, EventArgs e)
        {
            // Focus returns to the drawing surface after a color is picked.
            pictureBox1.Focus();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutForm about = new AboutForm();
            about.Show(this);
        }

        private void serverPortsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shows the local port the host listens on, taken from the stored settings.
            MessageBox.Show("Please make sure the following port is open in/forwarded to your pc when hosting:\n   " + stored_config.LocalServerPort(), "Server Ports", MessageBoxButtons.OK);
        }

        private void Settings_button_Click(object sender, EventArgs e)
        {
            SettingsWindow settings_window;
            // The dialog edits the same ConfigSettings instance the form reads from; it is modal
            // and disposed once closed.
            settings_window = new SettingsWindow(stored_config);
            settings_window.ShowDialog(this);
            settings_window.Dispose();
        }
         
    }
}
