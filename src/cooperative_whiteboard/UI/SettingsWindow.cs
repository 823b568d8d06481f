/*
 * Shows the stored settings in a dialog and writes edits back only when OK is pressed; Cancel and
 * the Escape key close the form without touching the config. The constructor copies each value
 * from the config into its control, Browse can replace the folder text, and OK reads every control
 * back through the config's setters and then calls Flush before closing.
 */
using System;
using System.Windows.Forms;
using cooperative_whiteboard.data;

namespace cooperative_whiteboard
{
    public partial class SettingsWindow : Form
    {
        ConfigSettings stored_config;

        /// <summary>
        /// Shows the current settings of the config file
        /// </summary>
        public SettingsWindow(ConfigSettings config)
        {
            InitializeComponent();
            stored_config = config;

            // Port_updown only accepts 1 to 65535, so a stored port outside that range makes this
            // assignment throw.
            Port_updown.Value = stored_config.LocalServerPort();
            DownloadFolder_TB.Text = stored_config.DownloadDir();
            AutoDownload_CB.Checked = stored_config.AutoDownload();

            String[] dirs = stored_config.RecentDirectories();
            // A null list leaves the box empty instead of failing.
            if (dirs != null)
            {
                RecentDirectories_TB.Lines = dirs;
            }
        }

        private void Browse_button_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog FBD = new FolderBrowserDialog();
            // The browser opens at whatever folder the text box holds now.
            FBD.SelectedPath = DownloadFolder_TB.Text;
            if (FBD.ShowDialog() == DialogResult.OK)
            {
                DownloadFolder_TB.Text = FBD.SelectedPath;
            }
            FBD.Dispose();
        }

        /// <summary>
        /// Writes the settings to the config file at once
        /// </summary>
        private void OK_button_Click(object sender, EventArgs e)
        {
            stored_config.SetLocalServerPort((Int32)Port_updown.Value);
            stored_config.SetDownloadFolder(DownloadFolder_TB.Text);
            stored_config.SetAutoDownload(AutoDownload_CB.Checked);
            // Splitting on CR and LF with RemoveEmptyEntries drops blank lines: "a\r\n\r\nb" gives
            // {"a", "b"}. A line of spaces is kept.
            stored_config.ChangeRecentDirectories(RecentDirectories_TB.Text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            // Flush runs only after all four setters.
            stored_config.Flush();

            Close();
        }

        private void Cancel_button_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
