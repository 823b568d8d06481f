/*
 * Dialog that, once constructed, labels itself with the application's product version prefixed by
 * "Version ", and closes when its OK button is clicked.
 */
using System;
using System.Windows.Forms;

namespace cooperative_whiteboard.data
{
    public partial class AboutForm : Form
    {
        /// <summary>
        /// Shows the program's name and version
        /// </summary>
        public AboutForm()
        {
            InitializeComponent();
            Version_label.Text = "Version " + Application.ProductVersion;
        }

        private void OK_button_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
