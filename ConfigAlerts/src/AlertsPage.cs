/*
 * Shows the first mail server's name and port on the Alerting Options page and opens
 * DAlertsProperties to edit the options. The label is refreshed each time the page is selected and
 * again after the dialog closes, so it follows the stored options. Another page can open the
 * dialog through OnRequest.
 */
using System.Windows.Forms;
using CalvaTro;
using CalvaTro.UI;
using selmcrmi;

namespace ConfigAlerts
{
    /// <summary>
    /// The "Alerting Options" part of the Configurations page: the mail server that e-mail
    /// alerts go through, and the link to the dialog that edits the alerting options.
    /// </summary>
    [PagePart]
    public class AlertsPage : PageControl
    {
        private Label lblTitle;
        private Label lblMailServer;
        private LinkLabel lnkEditOptions;

        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblMailServer = new System.Windows.Forms.Label();
            this.lnkEditOptions = new System.Windows.Forms.LinkLabel();
            this.panelPageContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPageContent
            // 
            this.panelPageContent.Controls.Add(this.lblTitle);
            this.panelPageContent.Controls.Add(this.lblMailServer);
            this.panelPageContent.Controls.Add(this.lnkEditOptions);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
            this.lblTitle.Location = new System.Drawing.Point(13, 15);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "Alerting Options";
            // 
            // lblMailServer
            // 
            this.lblMailServer.AutoSize = true;
            this.lblMailServer.Location = new System.Drawing.Point(13, 64);
            this.lblMailServer.Name = "lblMailServer";
            // 
            // lnkEditOptions
            // 
            this.lnkEditOptions.AutoSize = true;
            this.lnkEditOptions.Location = new System.Drawing.Point(13, 90);
            this.lnkEditOptions.Name = "lnkEditOptions";
            this.lnkEditOptions.TabStop = true;
            this.lnkEditOptions.Text = "Edit alerting options...";
            this.lnkEditOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkEditOptions_LinkClicked);
            // 
            // AlertsPage
            // 
            this.Caption = "Alerting Options";
            this.ID = "idAlerts";
            this.Name = "AlertsPage";
            this.Size = new System.Drawing.Size(635, 360);
            this.panelPageContent.ResumeLayout(false);
            this.panelPageContent.PerformLayout();
            this.ResumeLayout(false);
        }

        public AlertsPage()
        {
            InitializeComponent();
        }

        public override void OnSelect()
        {
            base.OnSelect();
            ShowMailServer();
        }

        private void ShowMailServer()
        {
            AlertingOptions options = new AlertingOptions();
            options.MoveFirstMailServer();
            // Only the first mail server is read, once MoveFirstMailServer has moved to it; for
            // example, a server "mail" on port 25 shows "Mail server: mail, port 25".
            lblMailServer.Text = "Mail server: " + options.GetMailServerProperty("ServerName") + ", port " + options.GetMailServerProperty("Port");
        }

        private void lnkEditOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (DAlertsProperties dlg = new DAlertsProperties())
                dlg.ShowDialog();
            // Refreshed after the modal dialog closes, whether it was closed with OK or cancelled.
            ShowMailServer();
        }

        public override object OnRequest(string senderId, string method, params object[] list)
        {
            // A "select" request whose first argument is "properties" opens the dialog, as the
            // Syslog Server Options part does.
            if (method == "select" && list.Length > 0 && list[0] as string == "properties")
                lnkEditOptions_LinkClicked(null, null);

            // Every request returns null, including the one that is handled.
            return null;
        }
    }
}
