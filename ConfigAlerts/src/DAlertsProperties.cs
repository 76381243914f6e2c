/*
 * Loads the alerting options into a two-tab property page and saves them back through
 * AlertingOptions. At load, the message texts of all three log kinds go into the options
 * dictionary, keyed by kind plus message name (for example "Syslog" + "SMSMessage" gives
 * "SyslogSMSMessage"). The Messages tab shows one kind at a time, and KeepMessages writes that
 * kind's controls back before another kind is shown and before saving. The mail server values go
 * straight from the controls into a separate dictionary on save. Validation trims and checks the
 * server, port and sender address, and runs before the save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Mail;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.PropertyPage;

using selmcrmi;

namespace ConfigAlerts
{
    /// <summary>
    /// The alerting options (alertingoptions.xml): the mail server that the alerter sends e-mail
    /// through, and the alert texts of each log kind.
    /// </summary>
    public class DAlertsProperties : PropertyPageBase
    {
        /// <summary>
        /// The option-name prefixes of the log kinds, in the order of cbLogKind's items.
        /// </summary>
        private static readonly string[] LogKinds = { "Win", "Syslog", "W3C" };
        /// <summary>
        /// Each name is joined after a LogKinds prefix, giving 3 × 5 = 15 keys.
        /// </summary>
        private static readonly string[] MessageNames = { "EmailSubject", "EmailMessage", "EmailHTMLFormat", "NetMessage", "SMSMessage" };

        /// <summary>
        /// The texts of every log kind; those of the kind shown are read from the controls when
        /// another kind is chosen and on save.
        /// </summary>
        private Dictionary<string, string> options = new Dictionary<string, string>();
        /// <summary>
        /// Index into LogKinds of the kind on show. It is -1 until the first selection, so
        /// KeepMessages has nothing to store before then.
        /// </summary>
        private int logKind = -1;

        private ComponentResourceManager resources;
        private TabPage tabPageMailServer;
        private TabPage tabPageMessages;
        private Label label1;
        private TextBox edServer;
        private Label label2;
        private TextBox edPort;
        private CheckBox chkLogon;
        private Label label3;
        private TextBox edUser;
        private Label label4;
        private TextBox edPassword;
        private Label label5;
        private TextBox edSenderEmail;
        private Label label6;
        private TextBox edSenderName;
        private Label label7;
        private ComboBox cbLogKind;
        private Label label8;
        private TextBox edEmailSubject;
        private Label label9;
        private TextBox edEmailMessage;
        private CheckBox chkHTMLFormat;
        private Label label10;
        private TextBox edNetMessage;
        private Label label11;
        private TextBox edSMSMessage;

        public DAlertsProperties()
        {
            InitializeComponent();
        }

        private void OnChange(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        private void DAlertsProperties_Load(object sender, EventArgs e)
        {
            AlertingOptions alertingOptions = new AlertingOptions();
            foreach (string kind in LogKinds)
                foreach (string name in MessageNames)
                    options[kind + name] = alertingOptions.GetProperty(kind + name);

            alertingOptions.MoveFirstMailServer();
            edServer.Text = alertingOptions.GetMailServerProperty("ServerName");
            edPort.Text = alertingOptions.GetMailServerProperty("Port");
            // Only the stored value "1" checks the box; any other value leaves it unchecked.
            chkLogon.Checked = alertingOptions.GetMailServerProperty("LogonRequired") == "1";
            edUser.Text = alertingOptions.GetMailServerProperty("Username");
            edPassword.Text = alertingOptions.GetMailServerProperty("Password");
            edSenderEmail.Text = alertingOptions.GetMailServerProperty("SenderEmail");
            edSenderName.Text = alertingOptions.GetMailServerProperty("SenderDisplayName");
            // Setting the index fires cbLogKind_SelectedIndexChanged, which fills the message
            // controls for the first kind, "Win".
            cbLogKind.SelectedIndex = 0;

            // Filling the controls fires OnChange, so the dirty flag is cleared after them.
            IsDirty = false;
        }

        private void KeepMessages()
        {
            if (logKind < 0)
                return;
            string kind = LogKinds[logKind];
            options[kind + "EmailSubject"] = edEmailSubject.Text;
            options[kind + "EmailMessage"] = edEmailMessage.Text;
            // HTML format is kept as "1" or "0", the same form that the selection handler compares
            // with.
            options[kind + "EmailHTMLFormat"] = chkHTMLFormat.Checked ? "1" : "0";
            options[kind + "NetMessage"] = edNetMessage.Text;
            options[kind + "SMSMessage"] = edSMSMessage.Text;
        }

        private void cbLogKind_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Must run before logKind changes, so the edits are stored under the kind that was on
            // show.
            KeepMessages();
            logKind = cbLogKind.SelectedIndex;
            string kind = LogKinds[logKind];
            // Showing the texts of another kind changes nothing.
            bool dirty = IsDirty;
            edEmailSubject.Text = options[kind + "EmailSubject"];
            edEmailMessage.Text = options[kind + "EmailMessage"];
            chkHTMLFormat.Checked = options[kind + "EmailHTMLFormat"] == "1";
            edNetMessage.Text = options[kind + "NetMessage"];
            edSMSMessage.Text = options[kind + "SMSMessage"];
            // Setting the texts above fired OnChange, so the flag is put back to its earlier
            // value.
            IsDirty = dirty;
        }

        private bool Refuse(string message, Control control)
        {
            // Every field that is checked lives on the mail server tab, so that tab is shown. The
            // message is looked up in the resources by key, and false is returned so callers can
            // write return Refuse(...).
            tabProperties.SelectedTab = tabPageMailServer;
            MsgBox.Show(resources.GetString(message), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            control.Focus();
            return false;
        }

        private bool DAlertsProperties_ValidateData()
        {
            // The trimmed text is written back into the boxes, so the trimmed values are the ones
            // saved. Writing it back also fires OnChange.
            edServer.Text = edServer.Text.Trim();
            edPort.Text = edPort.Text.Trim();
            edSenderEmail.Text = edSenderEmail.Text.Trim();

            if (edServer.Text.Length == 0)
                return Refuse("InvalidServerName", edServer);

            int port;
            // The port must be a whole number from 1 to 65535, so "0", "70000" or "25a" are
            // refused.
            if (!int.TryParse(edPort.Text, out port) || (port <= 0) || (port > 65535))
                return Refuse("InvalidPort", edPort);

            try
            {
                // The MailAddress constructor throws on a malformed or empty address, so any such
                // sender is refused. The instance is used only for this check.
                MailAddress m = new MailAddress(edSenderEmail.Text);
            }
            catch
            {
                return Refuse("InvalidEmail", edSenderEmail);
            }
            return true;
        }

        private void DAlertsProperties_SaveData(bool isNew, PropertyPageBase sender)
        {
            // Stores the edits of the kind on show, which otherwise live only in the controls.
            KeepMessages();
            Dictionary<string, string> mailServer = new Dictionary<string, string>();
            mailServer["ServerName"] = edServer.Text;
            mailServer["Port"] = edPort.Text;
            mailServer["LogonRequired"] = chkLogon.Checked ? "1" : "0";
            mailServer["Username"] = edUser.Text;
            mailServer["Password"] = edPassword.Text;
            mailServer["SenderEmail"] = edSenderEmail.Text;
            mailServer["SenderDisplayName"] = edSenderName.Text;
            // All 15 message texts and the seven mail server values are saved in a single call.
            new AlertingOptions().Save(options, mailServer);
        }

        /// <summary>
        /// Names a control and applies its resources; a text box's change makes the dialog dirty.
        /// </summary>
        private void Place(Control control, string name)
        {
            control.Name = name;
            resources.ApplyResources(control, name);
            // Only text boxes are wired here. The two check boxes get CheckedChanged separately,
            // and the combo box gets neither, so choosing a kind alone does not make the page
            // dirty.
            if (control is TextBox)
                control.TextChanged += new System.EventHandler(this.OnChange);
        }

        /// <summary>
        /// resources is created first because every Place call uses it.
        /// </summary>
        private void InitializeComponent()
        {
            this.resources = new System.ComponentModel.ComponentResourceManager(typeof(DAlertsProperties));
            this.tabPageMailServer = new System.Windows.Forms.TabPage();
            this.tabPageMessages = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.edServer = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.edPort = new System.Windows.Forms.TextBox();
            this.chkLogon = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.edUser = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.edPassword = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.edSenderEmail = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.edSenderName = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbLogKind = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.edEmailSubject = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.edEmailMessage = new System.Windows.Forms.TextBox();
            this.chkHTMLFormat = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.edNetMessage = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.edSMSMessage = new System.Windows.Forms.TextBox();
            this.tabProperties.SuspendLayout();
            this.tabPageMailServer.SuspendLayout();
            this.tabPageMessages.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabProperties
            // 
            this.tabProperties.Controls.Add(this.tabPageMailServer);
            this.tabProperties.Controls.Add(this.tabPageMessages);
            // 
            // tabPageMailServer
            // 
            this.tabPageMailServer.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.label1, this.edServer, this.label2, this.edPort, this.chkLogon, this.label3, this.edUser,
            this.label4, this.edPassword, this.label5, this.edSenderEmail, this.label6, this.edSenderName});
            resources.ApplyResources(this.tabPageMailServer, "tabPageMailServer");
            this.tabPageMailServer.Name = "tabPageMailServer";
            this.tabPageMailServer.UseVisualStyleBackColor = true;
            // 
            // tabPageMessages
            // 
            this.tabPageMessages.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.label7, this.cbLogKind, this.label8, this.edEmailSubject, this.label9, this.edEmailMessage,
            this.chkHTMLFormat, this.label10, this.edNetMessage, this.label11, this.edSMSMessage});
            resources.ApplyResources(this.tabPageMessages, "tabPageMessages");
            this.tabPageMessages.Name = "tabPageMessages";
            this.tabPageMessages.UseVisualStyleBackColor = true;
            // 
            // labels and fields: places and texts in the resx
            // 
            Place(this.label1, "label1");
            Place(this.edServer, "edServer");
            Place(this.label2, "label2");
            Place(this.edPort, "edPort");
            Place(this.chkLogon, "chkLogon");
            Place(this.label3, "label3");
            Place(this.edUser, "edUser");
            Place(this.label4, "label4");
            Place(this.edPassword, "edPassword");
            Place(this.label5, "label5");
            Place(this.edSenderEmail, "edSenderEmail");
            Place(this.label6, "label6");
            Place(this.edSenderName, "edSenderName");
            Place(this.label7, "label7");
            Place(this.cbLogKind, "cbLogKind");
            Place(this.label8, "label8");
            Place(this.edEmailSubject, "edEmailSubject");
            Place(this.label9, "label9");
            Place(this.edEmailMessage, "edEmailMessage");
            Place(this.chkHTMLFormat, "chkHTMLFormat");
            Place(this.label10, "label10");
            Place(this.edNetMessage, "edNetMessage");
            Place(this.label11, "label11");
            Place(this.edSMSMessage, "edSMSMessage");
            this.chkLogon.CheckedChanged += new System.EventHandler(this.OnChange);
            this.chkHTMLFormat.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // cbLogKind
            // 
            this.cbLogKind.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLogKind.Items.AddRange(new object[] {
            resources.GetString("cbLogKind.Items"),
            resources.GetString("cbLogKind.Items1"),
            resources.GetString("cbLogKind.Items2")});
            this.cbLogKind.SelectedIndexChanged += new System.EventHandler(this.cbLogKind_SelectedIndexChanged);
            // 
            // edPassword, edEmailMessage
            // 
            this.edPassword.UseSystemPasswordChar = true;
            this.edEmailMessage.Multiline = true;
            this.edEmailMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // DAlertsProperties
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Name = "DAlertsProperties";
            this.SaveData += new CommonUtils.PropertyPage.PropertyPageBase.SaveDataDelegate(this.DAlertsProperties_SaveData);
            this.ValidateData += new CommonUtils.PropertyPage.PropertyPageBase.ValidateDataDelegate(this.DAlertsProperties_ValidateData);
            this.Load += new System.EventHandler(this.DAlertsProperties_Load);
            this.tabProperties.ResumeLayout(false);
            this.tabPageMailServer.ResumeLayout(false);
            this.tabPageMailServer.PerformLayout();
            this.tabPageMessages.ResumeLayout(false);
            this.tabPageMessages.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
