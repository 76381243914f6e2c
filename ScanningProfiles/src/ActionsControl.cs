/*
 * Shows and edits the action settings of a profile as five check boxes, a file path with a browse
 * button and a three-column check list of groups and users. The list rows are filled lazily the
 * first time any recipient id property is read or written. The private recipients list stays
 * parallel to those rows, so the id properties translate between row checks and Group or User ids
 * by index. Initialize copies a profile in while the loading flag keeps the change events this
 * fires from raising DataChanged; later edits by the user raise it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using ScanningProfiles.Properties;
using selmcrmi.ProfilesSettings;
using selmcrmi.UsersSettings;

namespace ScanningProfiles
{
    /// <summary>
    /// Edits the actions of an action profile: archive the event, alert groups and users by
    /// e-mail, network message or SMS (one check column each in the recipients list), and run a
    /// file. DataChanged is raised when the user changes any of them.
    /// </summary>
    public class ActionsControl : UserControl
    {
        /// <summary>
        /// Indexes into the three check values of each recipient row, in the order named by
        /// lblRecipients; they must stay below lstRecipients.ColumnsCount, which is 3.
        /// </summary>
        private const int EmailColumn = 0;
        private const int NetMessageColumn = 1;
        private const int SmsColumn = 2;

        private Label lblHeader;
        private CheckBox chkArchive;
        private CheckBox chkEmail;
        private CheckBox chkNetMessage;
        private CheckBox chkSms;
        private Label lblRecipients;
        private MultiCheckListBox lstRecipients;
        private CheckBox chkRunFile;
        private TextBox edFile;
        private Button btnBrowse;

        /// <summary>
        /// The Group or User of each row of lstRecipients, read from the store on first use.
        /// </summary>
        private List<object> recipients;
        private bool showHeader = true;
        /// <summary>
        /// True only while Initialize writes the profile into the controls, so the CheckedChanged
        /// and TextChanged events those writes fire do not reach DataChanged.
        /// </summary>
        private bool loading;

        public event EventHandler DataChanged;

        public ActionsControl()
        {
            InitializeComponent();
        }

        public bool Archive
        {
            get { return chkArchive.Checked; }
            set { chkArchive.Checked = value; }
        }

        public bool SendEmail
        {
            get { return chkEmail.Checked; }
            set { chkEmail.Checked = value; }
        }

        public bool SendNetMessage
        {
            get { return chkNetMessage.Checked; }
            set { chkNetMessage.Checked = value; }
        }

        public bool SendSMSMessage
        {
            get { return chkSms.Checked; }
            set { chkSms.Checked = value; }
        }

        public bool RunFile
        {
            get { return chkRunFile.Checked; }
            set { chkRunFile.Checked = value; }
        }

        public string FileToExecute
        {
            get { return edFile.Text; }
            // A null path shows as an empty box, so the getter never returns null.
            set { edFile.Text = value ?? ""; }
        }

        public bool ShowHeader
        {
            get { return showHeader; }
            set
            {
                // Only hides or shows the label; the other controls keep their bounds, so the top
                // strip stays empty when the header is hidden.
                showHeader = value;
                lblHeader.Visible = value;
            }
        }

        /// <summary>
        /// Each getter lists the ids of the checked rows of one kind (group or user) in one column.
        /// Each setter checks exactly the rows of that kind whose id is in the list and unchecks
        /// the rest, leaving the other kind and the other columns as they were.
        /// </summary>
        public List<int> EmailGroups
        {
            get { return GetIds(EmailColumn, true); }
            set { SetIds(EmailColumn, true, value); }
        }

        public List<int> EmailUsers
        {
            get { return GetIds(EmailColumn, false); }
            set { SetIds(EmailColumn, false, value); }
        }

        public List<int> NetMessageGroups
        {
            get { return GetIds(NetMessageColumn, true); }
            set { SetIds(NetMessageColumn, true, value); }
        }

        public List<int> NetMessageUsers
        {
            get { return GetIds(NetMessageColumn, false); }
            set { SetIds(NetMessageColumn, false, value); }
        }

        public List<int> SmsGroups
        {
            get { return GetIds(SmsColumn, true); }
            set { SetIds(SmsColumn, true, value); }
        }

        public List<int> SmsUsers
        {
            get { return GetIds(SmsColumn, false); }
            set { SetIds(SmsColumn, false, value); }
        }

        /// <summary>
        /// Shows the actions of a profile. With archiveOnly only the archive choice can be
        /// changed.
        /// </summary>
        public void Initialize(ActionProfile profile, bool archiveOnly)
        {
            loading = true;
            Archive = profile.Archive;
            SendEmail = profile.SendEmailNotification;
            EmailGroups = profile.EmailNotificationGroups;
            EmailUsers = profile.EmailNotificationUsers;
            SendNetMessage = profile.SendNetMessage;
            NetMessageGroups = profile.NetMessageGroups;
            NetMessageUsers = profile.NetMessageUsers;
            SendSMSMessage = profile.SendSMSNotification;
            SmsGroups = profile.SmsMessageGroups;
            SmsUsers = profile.SmsMessageUsers;
            RunFile = profile.RunFile;
            FileToExecute = profile.RunFilePath;
            loading = false;

            // Runs after loading is cleared. Every control except the archive box and the header
            // gets Enabled = !archiveOnly, so a later call with false enables again what an
            // earlier call with true disabled.
            foreach (Control control in this.Controls)
            {
                if (control != chkArchive && control != lblHeader)
                    control.Enabled = !archiveOnly;
            }
        }

        private List<object> Recipients
        {
            get
            {
                // Built once: groups first, then users. Each object is added to recipients
                // together with its list row, so index i names the same recipient in both lists.
                // The 3 given to each item matches the list's ColumnsCount.
                if (recipients == null)
                {
                    recipients = new List<object>();
                    UsersManager users = new UsersManager();
                    foreach (Group group in users.GetGroups())
                    {
                        recipients.Add(group);
                        lstRecipients.Items.Add(new MultiCheckListBox.CheckItem(Resources.Group + ": " + group.Name, 3));
                    }
                    foreach (User user in users.GetUsers())
                    {
                        recipients.Add(user);
                        lstRecipients.Items.Add(new MultiCheckListBox.CheckItem(user.Name, 3));
                    }
                }
                return recipients;
            }
        }

        private List<int> GetIds(int column, bool groups)
        {
            List<int> ids = new List<int>();
            for (int i = 0; i < Recipients.Count; i++)
            {
                // Example: with recipients [group 5, user 7] and both rows checked in EmailColumn,
                // GetIds(EmailColumn, true) gives [5] and GetIds(EmailColumn, false) gives [7].
                if ((Recipients[i] is Group) == groups && (bool)lstRecipients.Items[i][column])
                    ids.Add(groups ? ((Group)Recipients[i]).Id : ((User)Recipients[i]).Id);
            }
            return ids;
        }

        private void SetIds(int column, bool groups, List<int> ids)
        {
            for (int i = 0; i < Recipients.Count; i++)
            {
                if ((Recipients[i] is Group) == groups)
                {
                    int id = groups ? ((Group)Recipients[i]).Id : ((User)Recipients[i]).Id;
                    // A null list unchecks every row of this kind in the column.
                    lstRecipients.Items[i][column] = ids != null && ids.Contains(id);
                }
            }
            // Repaints the list so the new check states show.
            lstRecipients.Invalidate();
        }

        private void OnDataChanged(object sender, EventArgs e)
        {
            // Check changes in the recipient list are reported through MouseUp, so any mouse
            // release over the list raises DataChanged.
            if (!loading && DataChanged != null)
                DataChanged(this, EventArgs.Empty);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.FileName = edFile.Text;
                // Cancel leaves the path as it was; a chosen file is written to edFile, whose
                // TextChanged handler then raises DataChanged.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    edFile.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// The boxes, texts and tops arrays are parallel: entry i gives each check box its label
        /// and top. The run-file box sits at 214, just below the recipient list (126 + 84 = 210),
        /// with the file row under it. Anchoring lets the header, list and path stretch with the
        /// control's width while the browse button follows the right edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblHeader = new Label();
            this.chkArchive = new CheckBox();
            this.chkEmail = new CheckBox();
            this.chkNetMessage = new CheckBox();
            this.chkSms = new CheckBox();
            this.lblRecipients = new Label();
            this.lstRecipients = new MultiCheckListBox();
            this.chkRunFile = new CheckBox();
            this.edFile = new TextBox();
            this.btnBrowse = new Button();
            this.SuspendLayout();

            this.lblHeader.Font = new Font(this.Font, FontStyle.Bold);
            this.lblHeader.SetBounds(0, 0, 360, 16);
            this.lblHeader.Text = "Actions to perform:";

            CheckBox[] boxes = { chkArchive, chkEmail, chkNetMessage, chkSms, chkRunFile };
            string[] texts = { Resources.ActArchiveEvent, Resources.ActSendEmail, Resources.ActSendNetMessage, Resources.ActSendSMSMessage, Resources.ActRunFile };
            int[] tops = { 20, 42, 64, 86, 214 };
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].SetBounds(0, tops[i], 360, 20);
                boxes[i].Text = texts[i];
                boxes[i].CheckedChanged += new EventHandler(this.OnDataChanged);
            }

            this.lblRecipients.SetBounds(16, 108, 344, 16);
            this.lblRecipients.Text = "Recipients (columns: e-mail, network message, SMS):";
            this.lstRecipients.ColumnsCount = 3;
            this.lstRecipients.IntegralHeight = false;
            this.lstRecipients.SetBounds(16, 126, 344, 84);
            this.lstRecipients.MouseUp += new MouseEventHandler(this.OnDataChanged);

            this.edFile.SetBounds(16, 236, 310, 20);
            this.edFile.TextChanged += new EventHandler(this.OnDataChanged);
            this.btnBrowse.SetBounds(330, 235, 30, 22);
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);

            foreach (Control control in new Control[] { lblHeader, lblRecipients, lstRecipients, edFile })
                control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.Controls.AddRange(new Control[] { lblHeader, chkArchive, chkEmail, chkNetMessage, chkSms, lblRecipients, lstRecipients, chkRunFile, edFile, btnBrowse });
            this.Name = "ActionsControl";
            this.Size = new Size(360, 260);
            this.ResumeLayout(false);
        }
    }
}
