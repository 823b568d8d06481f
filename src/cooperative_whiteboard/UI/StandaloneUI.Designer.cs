namespace cooperative_whiteboard
{
    partial class StandaloneUI
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                remote_session.Dispose();
                map_area.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StandaloneUI));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.connectToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.IPAdress_TB = new System.Windows.Forms.ToolStripTextBox();
            this.ConnectButton = new System.Windows.Forms.ToolStripMenuItem();
            this.HostSessionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuLoadButton = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuSaveAsButton = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuClearAllButton = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.Settings_button = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuExitButton = new System.Windows.Forms.ToolStripMenuItem();
            this.load_image_button = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.serverPortsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.Status_label = new System.Windows.Forms.ToolStripStatusLabel();
            this.Status_progress_bar = new System.Windows.Forms.ToolStripProgressBar();
            this.zoomlabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.zoomLabelx = new System.Windows.Forms.ToolStripStatusLabel();
            this.Connected_clients_label = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.Undo = new System.Windows.Forms.ToolStripButton();
            this.Clear = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.Reset = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.color_selection = new System.Windows.Forms.ToolStripComboBox();
            this.toggle_lines = new System.Windows.Forms.ToolStripButton();
            this.EndMark_button = new System.Windows.Forms.ToolStripButton();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.MainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.load_image_button,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(600, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectToToolStripMenuItem,
            this.HostSessionToolStripMenuItem,
            this.toolStripSeparator1,
            this.MenuLoadButton,
            this.MenuSaveAsButton,
            this.MenuClearAllButton,
            this.toolStripSeparator2,
            this.Settings_button,
            this.MenuExitButton});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(50, 20);
            this.toolStripMenuItem1.Text = "Menu";
            // 
            // connectToToolStripMenuItem
            // 
            this.connectToToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.IPAdress_TB,
            this.ConnectButton});
            this.connectToToolStripMenuItem.Name = "connectToToolStripMenuItem";
            this.connectToToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.connectToToolStripMenuItem.Text = "Connect to...";
            // 
            // IPAdress_TB
            // 
            this.IPAdress_TB.BackColor = System.Drawing.Color.White;
            this.IPAdress_TB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.IPAdress_TB.ForeColor = System.Drawing.SystemColors.ScrollBar;
            this.IPAdress_TB.Name = "IPAdress_TB";
            this.IPAdress_TB.Size = new System.Drawing.Size(100, 23);
            this.IPAdress_TB.Text = "Server Address...";
            this.IPAdress_TB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.IPAdress_TB_KeyPress);
            this.IPAdress_TB.Click += new System.EventHandler(this.IPAdress_TB_Click);
            // 
            // ConnectButton
            // 
            this.ConnectButton.Name = "ConnectButton";
            this.ConnectButton.Size = new System.Drawing.Size(160, 22);
            this.ConnectButton.Text = "Connect";
            this.ConnectButton.Click += new System.EventHandler(this.connectToToolStripMenuItem_Click);
            // 
            // HostSessionToolStripMenuItem
            // 
            this.HostSessionToolStripMenuItem.Name = "HostSessionToolStripMenuItem";
            this.HostSessionToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.HostSessionToolStripMenuItem.Text = "Host session";
            this.HostSessionToolStripMenuItem.Click += new System.EventHandler(this.HostSessionToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(139, 6);
            // 
            // MenuLoadButton
            // 
            this.MenuLoadButton.Name = "MenuLoadButton";
            this.MenuLoadButton.Size = new System.Drawing.Size(142, 22);
            this.MenuLoadButton.Text = "Load";
            this.MenuLoadButton.Click += new System.EventHandler(this.MenuLoadButton_Click);
            // 
            // MenuSaveAsButton
            // 
            this.MenuSaveAsButton.Name = "MenuSaveAsButton";
            this.MenuSaveAsButton.Size = new System.Drawing.Size(142, 22);
            this.MenuSaveAsButton.Text = "Save as";
            this.MenuSaveAsButton.Click += new System.EventHandler(this.MenuSaveAsButton_Click);
            // 
            // MenuClearAllButton
            // 
            this.MenuClearAllButton.Name = "MenuClearAllButton";
            this.MenuClearAllButton.Size = new System.Drawing.Size(142, 22);
            this.MenuClearAllButton.Text = "Clear All";
            this.MenuClearAllButton.Click += new System.EventHandler(this.Reset_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(139, 6);
            // 
            // Settings_button
            // 
            this.Settings_button.Name = "Settings_button";
            this.Settings_button.Size = new System.Drawing.Size(142, 22);
            this.Settings_button.Text = "Settings";
            this.Settings_button.Click += new System.EventHandler(this.Settings_button_Click);
            // 
            // MenuExitButton
            // 
            this.MenuExitButton.Name = "MenuExitButton";
            this.MenuExitButton.Size = new System.Drawing.Size(142, 22);
            this.MenuExitButton.Text = "Exit";
            this.MenuExitButton.Click += new System.EventHandler(this.MenuExitButton_Click);
            // 
            // load_image_button
            // 
            this.load_image_button.Name = "load_image_button";
            this.load_image_button.Size = new System.Drawing.Size(81, 20);
            this.load_image_button.Text = "Load Image";
            this.load_image_button.Click += new System.EventHandler(this.LoadImage_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem,
            this.serverPortsToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // serverPortsToolStripMenuItem
            // 
            this.serverPortsToolStripMenuItem.Name = "serverPortsToolStripMenuItem";
            this.serverPortsToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.serverPortsToolStripMenuItem.Text = "Server ports";
            this.serverPortsToolStripMenuItem.Click += new System.EventHandler(this.serverPortsToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Status_label,
            this.Status_progress_bar,
            this.zoomlabel,
            this.zoomLabelx,
            this.Connected_clients_label});
            this.statusStrip1.Location = new System.Drawing.Point(0, 448);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(600, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // Status_label
            // 
            this.Status_label.BackColor = System.Drawing.Color.Gray;
            this.Status_label.Name = "Status_label";
            this.Status_label.Size = new System.Drawing.Size(79, 17);
            this.Status_label.Text = "Disconnected";
            // 
            // Status_progress_bar
            // 
            this.Status_progress_bar.MarqueeAnimationSpeed = 50;
            this.Status_progress_bar.Name = "Status_progress_bar";
            this.Status_progress_bar.Size = new System.Drawing.Size(100, 16);
            // 
            // zoomlabel
            // 
            this.zoomlabel.Name = "zoomlabel";
            this.zoomlabel.Size = new System.Drawing.Size(42, 17);
            this.zoomlabel.Text = "Zoom:";
            // 
            // zoomLabelx
            // 
            this.zoomLabelx.Name = "zoomLabelx";
            this.zoomLabelx.Size = new System.Drawing.Size(18, 17);
            this.zoomLabelx.Text = "1x";
            // 
            // Connected_clients_label
            // 
            this.Connected_clients_label.Name = "Connected_clients_label";
            this.Connected_clients_label.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Undo,
            this.Clear,
            this.toolStripSeparator4,
            this.Reset,
            this.toolStripSeparator3,
            this.color_selection,
            this.toggle_lines,
            this.EndMark_button});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(600, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // Undo
            // 
            this.Undo.Image = ((System.Drawing.Image)(resources.GetObject("Undo.Image")));
            this.Undo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Undo.Name = "Undo";
            this.Undo.Size = new System.Drawing.Size(56, 22);
            this.Undo.Text = "Undo";
            this.Undo.Click += new System.EventHandler(this.Undo_Click);
            // 
            // Clear
            // 
            this.Clear.Image = ((System.Drawing.Image)(resources.GetObject("Clear.Image")));
            this.Clear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Clear.Name = "Clear";
            this.Clear.Size = new System.Drawing.Size(54, 22);
            this.Clear.Text = "Clear";
            this.Clear.ToolTipText = "Cleans the window";
            this.Clear.Click += new System.EventHandler(this.Clear_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // Reset
            // 
            this.Reset.Image = ((System.Drawing.Image)(resources.GetObject("Reset.Image")));
            this.Reset.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Reset.Name = "Reset";
            this.Reset.Size = new System.Drawing.Size(55, 22);
            this.Reset.Text = "Reset";
            this.Reset.ToolTipText = "removes all strokes, the background image is kept in place";
            this.Reset.Click += new System.EventHandler(this.Reset_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // color_selection
            // 
            this.color_selection.CausesValidation = false;
            this.color_selection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.color_selection.Items.AddRange(new object[] {
            "Blue",
            "Red",
            "Green",
            "Black",
            "Pink",
            "Purple"});
            this.color_selection.Name = "color_selection";
            this.color_selection.Size = new System.Drawing.Size(121, 25);
            this.color_selection.DropDownClosed += new System.EventHandler(this.color_selection_DropDownClosed);
            this.color_selection.SelectedIndexChanged += new System.EventHandler(this.color_selection_SelectedIndexChanged);
            // 
            // toggle_lines
            // 
            this.toggle_lines.Image = ((System.Drawing.Image)(resources.GetObject("toggle_lines.Image")));
            this.toggle_lines.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toggle_lines.Name = "toggle_lines";
            this.toggle_lines.Size = new System.Drawing.Size(81, 22);
            this.toggle_lines.Text = "Draw lines";
            this.toggle_lines.Click += new System.EventHandler(this.ToggleLinesButton_Click);
            // 
            // EndMark_button
            // 
            this.EndMark_button.Image = ((System.Drawing.Image)(resources.GetObject("EndMark_button.Image")));
            this.EndMark_button.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.EndMark_button.Name = "EndMark_button";
            this.EndMark_button.Size = new System.Drawing.Size(68, 22);
            this.EndMark_button.Text = "End dot";
            this.EndMark_button.Click += new System.EventHandler(this.EndMark_button_Click);
            // 
            // MainPanel
            // 
            this.MainPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.MainPanel.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.MainPanel.Controls.Add(this.pictureBox1);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 49);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(600, 399);
            this.MainPanel.TabIndex = 3;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(600, 400);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseDown_handle);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMove_handle);
            this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MouseUp_handle);
            // 
            // StandaloneUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 470);
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.DoubleBuffered = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "StandaloneUI";
            this.Text = "Cooperative whiteboard";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.StandaloneUI_FormClosing);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.StandaloneUI_PreviewKeyDown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.MainPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem load_image_button;
        private System.Windows.Forms.ToolStripStatusLabel Status_label;
        private System.Windows.Forms.ToolStripProgressBar Status_progress_bar;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton Undo;
        private System.Windows.Forms.ToolStripButton Clear;
        private System.Windows.Forms.Panel MainPanel;
        private System.Windows.Forms.ToolStripMenuItem connectToToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem HostSessionToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem MenuSaveAsButton;
        private System.Windows.Forms.ToolStripMenuItem MenuClearAllButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem MenuExitButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripComboBox color_selection;
        private System.Windows.Forms.ToolStripButton Reset;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem MenuLoadButton;
        private System.Windows.Forms.ToolStripStatusLabel zoomlabel;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ToolStripButton toggle_lines;
        private System.Windows.Forms.ToolStripStatusLabel zoomLabelx;
        private System.Windows.Forms.ToolStripButton EndMark_button;
        private System.Windows.Forms.ToolStripTextBox IPAdress_TB;
        private System.Windows.Forms.ToolStripMenuItem ConnectButton;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem serverPortsToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel Connected_clients_label;
        private System.Windows.Forms.ToolStripMenuItem Settings_button;
    }
}
