/*
 * Shows four set-up steps, each with a live configured state. On load, and again after each link
 * click, UpdateSteps reads the licence, the administrator user, the syslog module settings and the
 * computer list. It then sets each step's icon and label from what it finds. The first three links
 * send the framework a select request for the page that configures their step, and the fourth
 * closes the dialog with OK. The start-up check box stores its setting each time it changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalvaTro;
using General;
using Initializer.Properties;
using selmcrmi;
using selmcrmi.ComputersSettings;
using selmcrmi.UsersSettings;

namespace Initializer
{
    /// <summary>
    /// The quick-start wizard: four steps, each shown as configured or not, with a link that sends
    /// the request of the page that configures it. The last step closes the dialog with OK, on
    /// which the caller selects the computers page.
    /// </summary>
    public class DQuickStart : Form
    {
        /// <summary>
        /// The step tables, stateImages and stateLabels are all indexed by the step number that
        /// each link carries in its Tag. They must keep the same order and a length of four.
        /// </summary>
        private static readonly string[] stepTitles = new string[] {
            "Enter your license key",
            "Enter the administrator's e-mail address",
            "Set up the syslog server",
            "Add the computers to monitor" };
        private static readonly string[] stepDescriptions = new string[] {
            "The license key enables the product after the evaluation period.",
            "Alerts about the monitored computers are sent to the administrator.",
            "Receive syslog messages from devices and other systems.",
            "Choose the computers whose event logs are collected." };
        // Recipient and argument of each step's "select" request; the last step closes with OK
        private static readonly string[,] stepRequests = new string[,] {
            { "idGeneral", "updateLic" },
            { "idConfigUsers", "adminProperties" },
            { "idConfigSyslog", "properties" },
            { null, null } };

        /// <summary>
        /// Must be set before a link for steps 1 to 3 is clicked, because link_LinkClicked calls it
        /// directly.
        /// </summary>
        private IFramework framework;
        private PictureBox[] stateImages = new PictureBox[4];
        private Label[] stateLabels = new Label[4];
        private CheckBox chkShowAtStartup;
        private Button btnClose;

        public DQuickStart()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The framework that receives the steps' requests
        /// </summary>
        public IFramework Framework
        {
            get { return framework; }
            set { framework = value; }
        }

        /// <summary>
        /// Each step gets a 72-pixel band starting at y = 72. Step 4 (i = 3) therefore starts at
        /// 288, with the check box and Close button below it at 372.
        /// </summary>
        private void InitializeComponent()
        {
            Bitmap[] bullets = new Bitmap[] { Resources.bullet1_48, Resources.bullet2_48, Resources.bullet3_48, Resources.bullet4_48 };
            this.SuspendLayout();

            PictureBox pictureHeader = new PictureBox();
            pictureHeader.Image = Resources.QuickStartWizard;
            pictureHeader.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureHeader.SetBounds(12, 12, 48, 48);
            Label lblHeader = new Label();
            lblHeader.Text = "Complete these steps to start collecting and watching events.";
            lblHeader.SetBounds(70, 12, 420, 48);
            lblHeader.TextAlign = ContentAlignment.MiddleLeft;
            lblHeader.Font = new Font(this.Font.FontFamily, 10f, FontStyle.Bold);
            this.Controls.Add(pictureHeader);
            this.Controls.Add(lblHeader);

            for (int i = 0; i < 4; i++)
            {
                int top = 72 + i * 72;
                PictureBox bullet = new PictureBox();
                bullet.Image = bullets[i];
                bullet.SizeMode = PictureBoxSizeMode.CenterImage;
                bullet.SetBounds(12, top, 48, 48);
                Label title = new Label();
                title.Text = (i + 1) + ". " + stepTitles[i];
                title.Font = new Font(this.Font, FontStyle.Bold);
                title.SetBounds(70, top, 420, 16);
                Label description = new Label();
                description.Text = stepDescriptions[i];
                description.SetBounds(70, top + 18, 420, 16);
                stateImages[i] = new PictureBox();
                stateImages[i].SetBounds(70, top + 38, 16, 16);
                stateLabels[i] = new Label();
                stateLabels[i].SetBounds(90, top + 38, 150, 16);
                LinkLabel link = new LinkLabel();
                link.Text = (i == 0) ? Resources.ClickToUpdate : Resources.ClickToConfigure;
                link.Tag = i;
                link.SetBounds(250, top + 38, 240, 16);
                link.LinkClicked += new LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
                this.Controls.AddRange(new Control[] { bullet, title, description, stateImages[i], stateLabels[i], link });
            }

            this.chkShowAtStartup = new CheckBox();
            this.chkShowAtStartup.Text = "Show this dialog at start-up";
            this.chkShowAtStartup.SetBounds(12, 372, 300, 24);
            this.btnClose = new Button();
            this.btnClose.Text = "Close";
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.SetBounds(415, 370, 75, 25);
            this.Controls.Add(this.chkShowAtStartup);
            this.Controls.Add(this.btnClose);

            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(504, 408);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Quick Start";
            this.Load += new EventHandler(this.DQuickStart_Load);
            this.ResumeLayout(false);
        }

        private void DQuickStart_Load(object sender, EventArgs e)
        {
            chkShowAtStartup.Checked = AppInitializer.ShowQSW();
            // The handler is attached after the initial value is set, so loading the dialog does
            // not write the setting back.
            chkShowAtStartup.CheckedChanged += new EventHandler(this.chkShowAtStartup_CheckedChanged);
            UpdateSteps();
        }

        /// <summary>
        /// Shows for each step whether what it sets up is there.
        /// </summary>
        private void UpdateSteps()
        {
            LicenseValidator lv = new LicenseValidator(new Licensing().LicenseKey);
            // An expired licence gets the warning icon and its own text. Otherwise the step counts
            // as done only for a valid key that is not an evaluation key.
            if (lv.IsExpired)
            {
                SetState(0, Resources.warning16, Resources.EvaluationExpired);
            }
            else
            {
                SetState(0, lv.IsValid && !lv.IsEvaluation);
            }

            User admin = new UsersManager().GetUserByName("EventsManagerAdministrator");
            SetState(1, admin != null && !string.IsNullOrEmpty(admin.EmailAddress));

            Dictionary<string, string> syslog = new ConfigNVPs().GetConfigNVPsForModule("syslogConfiguration");
            // The syslog step counts as set up only when the module's enabled value is exactly
            // "1".
            SetState(2, syslog.ContainsKey("enabled") && syslog["enabled"] == "1");

            SetState(3, new ComputersManager().GetAllComputers().Count > 0);
        }

        private void SetState(int step, bool configured)
        {
            // A step that is not configured has its icon cleared.
            SetState(step, configured ? Resources.check : null, configured ? Resources.Configured : Resources.NotConfigured);
        }

        private void SetState(int step, Image image, string text)
        {
            stateImages[step].Image = image;
            stateLabels[step].Text = text;
        }

        private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            int step = (int)(sender as LinkLabel).Tag;
            if (stepRequests[step, 0] == null)
            {
                // Setting DialogResult on a form shown modally closes it with that result.
                this.DialogResult = DialogResult.OK;
                return;
            }

            // The states are read again once the request returns, so a step that was just
            // configured shows its new state at once.
            framework.SendRequest("initializer", stepRequests[step, 0], "select", true, stepRequests[step, 1]);
            UpdateSteps();
        }

        private void chkShowAtStartup_CheckedChanged(object sender, EventArgs e)
        {
            // The setting is stored as "1" or "0" under the initializer module.
            new ConfigNVPs().SetValue("initializer", "showAtStartup", chkShowAtStartup.Checked ? "1" : "0");
        }
    }
}
