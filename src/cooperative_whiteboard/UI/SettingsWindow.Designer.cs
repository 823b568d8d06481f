namespace cooperative_whiteboard
{
    partial class SettingsWindow
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Port_label = new System.Windows.Forms.Label();
            this.Port_updown = new System.Windows.Forms.NumericUpDown();
            this.DownloadFolder_label = new System.Windows.Forms.Label();
            this.DownloadFolder_TB = new System.Windows.Forms.TextBox();
            this.Browse_button = new System.Windows.Forms.Button();
            this.AutoDownload_CB = new System.Windows.Forms.CheckBox();
            this.RecentDirectories_label = new System.Windows.Forms.Label();
            this.RecentDirectories_TB = new System.Windows.Forms.TextBox();
            this.OK_button = new System.Windows.Forms.Button();
            this.Cancel_button = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.Port_updown)).BeginInit();
            this.SuspendLayout();
            // 
            // Port_label
            // 
            this.Port_label.AutoSize = true;
            this.Port_label.Location = new System.Drawing.Point(12, 14);
            this.Port_label.Name = "Port_label";
            this.Port_label.Text = "Port used when hosting:";
            // 
            // Port_updown
            // 
            this.Port_updown.Location = new System.Drawing.Point(160, 12);
            this.Port_updown.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.Port_updown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.Port_updown.Name = "Port_updown";
            this.Port_updown.Size = new System.Drawing.Size(80, 20);
            this.Port_updown.TabIndex = 0;
            // 
            // DownloadFolder_label
            // 
            this.DownloadFolder_label.AutoSize = true;
            this.DownloadFolder_label.Location = new System.Drawing.Point(12, 44);
            this.DownloadFolder_label.Name = "DownloadFolder_label";
            this.DownloadFolder_label.Text = "Download folder:";
            // 
            // DownloadFolder_TB
            // 
            this.DownloadFolder_TB.Location = new System.Drawing.Point(12, 62);
            this.DownloadFolder_TB.Name = "DownloadFolder_TB";
            this.DownloadFolder_TB.Size = new System.Drawing.Size(280, 20);
            this.DownloadFolder_TB.TabIndex = 1;
            // 
            // Browse_button
            // 
            this.Browse_button.Location = new System.Drawing.Point(298, 60);
            this.Browse_button.Name = "Browse_button";
            this.Browse_button.Size = new System.Drawing.Size(75, 23);
            this.Browse_button.TabIndex = 2;
            this.Browse_button.Text = "Browse...";
            this.Browse_button.Click += new System.EventHandler(this.Browse_button_Click);
            // 
            // AutoDownload_CB
            // 
            this.AutoDownload_CB.AutoSize = true;
            this.AutoDownload_CB.Location = new System.Drawing.Point(12, 92);
            this.AutoDownload_CB.Name = "AutoDownload_CB";
            this.AutoDownload_CB.TabIndex = 3;
            this.AutoDownload_CB.Text = "Download without asking";
            // 
            // RecentDirectories_label
            // 
            this.RecentDirectories_label.AutoSize = true;
            this.RecentDirectories_label.Location = new System.Drawing.Point(12, 122);
            this.RecentDirectories_label.Name = "RecentDirectories_label";
            this.RecentDirectories_label.Text = "Recent directories (one a line):";
            // 
            // RecentDirectories_TB
            // 
            this.RecentDirectories_TB.Location = new System.Drawing.Point(12, 140);
            this.RecentDirectories_TB.Multiline = true;
            this.RecentDirectories_TB.Name = "RecentDirectories_TB";
            this.RecentDirectories_TB.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.RecentDirectories_TB.Size = new System.Drawing.Size(361, 100);
            this.RecentDirectories_TB.TabIndex = 4;
            this.RecentDirectories_TB.WordWrap = false;
            // 
            // OK_button
            // 
            this.OK_button.Location = new System.Drawing.Point(217, 250);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new System.Drawing.Size(75, 23);
            this.OK_button.TabIndex = 5;
            this.OK_button.Text = "OK";
            this.OK_button.Click += new System.EventHandler(this.OK_button_Click);
            // 
            // Cancel_button
            // 
            this.Cancel_button.Location = new System.Drawing.Point(298, 250);
            this.Cancel_button.Name = "Cancel_button";
            this.Cancel_button.Size = new System.Drawing.Size(75, 23);
            this.Cancel_button.TabIndex = 6;
            this.Cancel_button.Text = "Cancel";
            this.Cancel_button.Click += new System.EventHandler(this.Cancel_button_Click);
            // 
            // SettingsWindow
            // 
            this.AcceptButton = this.OK_button;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel_button;
            this.ClientSize = new System.Drawing.Size(385, 285);
            this.Controls.Add(this.Port_label);
            this.Controls.Add(this.Port_updown);
            this.Controls.Add(this.DownloadFolder_label);
            this.Controls.Add(this.DownloadFolder_TB);
            this.Controls.Add(this.Browse_button);
            this.Controls.Add(this.AutoDownload_CB);
            this.Controls.Add(this.RecentDirectories_label);
            this.Controls.Add(this.RecentDirectories_TB);
            this.Controls.Add(this.OK_button);
            this.Controls.Add(this.Cancel_button);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            ((System.ComponentModel.ISupportInitialize)(this.Port_updown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label Port_label;
        private System.Windows.Forms.NumericUpDown Port_updown;
        private System.Windows.Forms.Label DownloadFolder_label;
        private System.Windows.Forms.TextBox DownloadFolder_TB;
        private System.Windows.Forms.Button Browse_button;
        private System.Windows.Forms.CheckBox AutoDownload_CB;
        private System.Windows.Forms.Label RecentDirectories_label;
        private System.Windows.Forms.TextBox RecentDirectories_TB;
        private System.Windows.Forms.Button OK_button;
        private System.Windows.Forms.Button Cancel_button;
    }
}
