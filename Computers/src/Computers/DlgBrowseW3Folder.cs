/*
 * Collects a folder and a file mask. OK stays disabled until both have non-blank text, and both
 * are trimmed when OK is clicked, so the caller reads them without surrounding spaces.
 */
using System;
using System.Windows.Forms;

namespace Computers
{
    /// <summary>
    /// Asks for a W3C log folder on the computers and the mask of the log files in it, for
    /// example C:\WINDOWS\system32\LogFiles\W3SVC1 and *.log. The caller reads edFolder and edFile
    /// after OK and joins them with a backslash.
    /// </summary>
    public class DlgBrowseW3Folder : Form
    {
        public TextBox edFolder;
        public TextBox edFile;
        private Button btnBrowse;
        private Button btnOK;
        private Button btnCancel;

        public DlgBrowseW3Folder()
        {
            InitializeComponent();
        }

        private void OnChange(object sender, EventArgs e)
        {
            // OK needs both a folder and a file mask.
            btnOK.Enabled = edFolder.Text.Trim().Length > 0 && edFile.Text.Trim().Length > 0;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            // The browser opens at the typed folder. If it is cancelled, the typed text is kept.
            dlg.SelectedPath = edFolder.Text;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                edFolder.Text = dlg.SelectedPath;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // OnChange only tests trimmed lengths, so spaces may still be present here; for
            // example " C:\logs " becomes "C:\logs".
            edFolder.Text = edFolder.Text.Trim();
            edFile.Text = edFile.Text.Trim();
        }

        private void InitializeComponent()
        {
            Label lblFolder = new Label();
            Label lblFile = new Label();
            this.edFolder = new TextBox();
            this.edFile = new TextBox();
            this.btnBrowse = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            lblFolder.Text = "Log &folder:";
            lblFolder.SetBounds(12, 15, 80, 20);
            this.edFolder.SetBounds(96, 12, 250, 20);
            this.edFolder.TextChanged += new EventHandler(this.OnChange);
            this.btnBrowse.Text = "&Browse...";
            this.btnBrowse.SetBounds(352, 10, 80, 23);
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            lblFile.Text = "File &mask:";
            lblFile.SetBounds(12, 45, 80, 20);
            this.edFile.SetBounds(96, 42, 250, 20);
            this.edFile.Text = "*.log";
            this.edFile.TextChanged += new EventHandler(this.OnChange);
            this.btnOK.Text = "OK";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.SetBounds(276, 80, 75, 23);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.SetBounds(357, 80, 75, 23);

            this.Controls.AddRange(new Control[] { lblFolder, this.edFolder, this.btnBrowse, lblFile, this.edFile, this.btnOK, this.btnCancel });
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(444, 115);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "W3C log folder";
            this.ResumeLayout(false);
        }
    }
}
