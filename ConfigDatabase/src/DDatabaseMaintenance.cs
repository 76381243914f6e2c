/*
 * Edits two groups of stored settings in a tabbed property page: how long events are kept in the
 * main and backup databases, and which SQL server, database and login the program connects to. On
 * Load, a background worker starts listing SQL servers while both tabs are filled from a
 * DatabaseSettings object, and then the dirty flag and the change-database marker are cleared. Any
 * edit sets IsDirty through OnChange. Edits on the connection tab also set
 * tabPageChangeDatabase.Tag, which decides whether connection fields are validated, tested in a
 * DChangeDatabase dialog, written, and announced to other components. Connection values are
 * written through Encode and read back through StockEx.GetData, both using one shared parameter
 * set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CommonUtils.PropertyPage;
using CommonUtils;
using ConfigDatabase.Properties;
using GarreNo;
using selmcrmi;
using CalvaTro;

namespace ConfigDatabase
{
    /// <summary>
    /// DDatabaseMaintenance
    /// </summary>
    internal class DDatabaseMaintenance : PropertyPageBase
    {
        // define the string used to encrypt the Windows user used to connect to the database
        private const string passPhrase = "<PASS_PHRASE>";        // can be any string
        private const string saltValue = "<SALT_VALUE>";        // can be any string
        private const string hashAlgorithm = "SHA1";
        private const int passwordIterations = 5;                // can be any number
        /// <summary>
        /// All six constants go as one parameter set to every StockEx.GetData and StockEx.SetData
        /// call in this class, so reads at load use the same set as the writes done through Encode.
        /// </summary>
        private const string initVector = "0123456789012345";    // must be 16 bytes
        private const int keySize = 256;        // can be 192 or 128

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.TabPage tabPageMaintenance;
        private System.Windows.Forms.TabPage tabPageChangeDatabase;
        private PropertyPageHeader propertyPageHeader1;
        private GroupBox groupBox1;
        private TextBox edCurrentDb;
        private Label label1;
        private PictureBox pictureBox1;
        private TextBox edCurrentUser;
        private Label label2;
        private GroupBox groupBox2;
        private Label label3;
        private TextBox edUser;
        private Label lblUser;
        private RadioButton rbSQL;
        private RadioButton rbWindows;
        private ComboBox cbServer;
        private Label label4;
        private TextBox edPassword;
        private Label lblPassword;
        private Panel panel1;
        private ComboBox cbBkpPeriod;
        private TextBox edBkpPeriod;
        private RadioButton rbBkpDeleteEvents;
        private RadioButton rbBkpDontDeleteEvents;
        private Label label5;
        private Label label6;
        private ComboBox cbMainPeriod;
        private TextBox edMainPeriod;
        private RadioButton rbMainBackupEvents;
        private RadioButton rbMainDeleteEvents;
        private RadioButton rbMainDontDeleteEvents;
        private Label label7;
        private Label label8;
        private System.Windows.Forms.TextBox edServer;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox edDatabase;
        private System.Windows.Forms.Label label10;
        private System.ComponentModel.BackgroundWorker backgroundWorkerSQLServers;
        /// <summary>
        /// Source and target of every setting on both tabs; values set through SetProperty are
        /// followed by one SaveUpdates call in SaveSettings.
        /// </summary>
        DatabaseSettings databaseSettings;
        /// <summary>
        /// Database name offered on the connection tab when no stored name is found, so a first
        /// setup starts with a value.
        /// </summary>
        string dbName = "EventsManager";
        /// <summary>
        /// Placeholder shown in the password box when a SQL user is stored, so the stored password
        /// is never put in the text box; BuildCheckObject and SaveSettingsChangeDbPage both read
        /// this text as "keep the stored password".
        /// </summary>
        string dummyPassword = "<DummyPassword>";
        /// <summary>
        /// Password setting exactly as read from storage, not passed through GetData at load;
        /// BuildCheckObject converts it only when the placeholder is still shown.
        /// </summary>
        string encPass;
        /// <summary>
        /// Set from outside through the Framework property; SendChangeNotifications calls into it
        /// whenever a connection change passes its test.
        /// </summary>
        private IFramework framework;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
          // Designer components are released only on an explicit dispose, not from a finalizer
          // path.
          if(disposing && (components != null)) 
            {
                components.Dispose();
            }
          base.Dispose( disposing );
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DDatabaseMaintenance));
            this.tabPageMaintenance = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbBkpPeriod = new System.Windows.Forms.ComboBox();
            this.edBkpPeriod = new System.Windows.Forms.TextBox();
            this.rbBkpDeleteEvents = new System.Windows.Forms.RadioButton();
            this.rbBkpDontDeleteEvents = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cbMainPeriod = new System.Windows.Forms.ComboBox();
            this.edMainPeriod = new System.Windows.Forms.TextBox();
            this.rbMainBackupEvents = new System.Windows.Forms.RadioButton();
            this.rbMainDeleteEvents = new System.Windows.Forms.RadioButton();
            this.rbMainDontDeleteEvents = new System.Windows.Forms.RadioButton();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.propertyPageHeader1 = new CommonUtils.PropertyPage.PropertyPageHeader();
            this.tabPageChangeDatabase = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.edDatabase = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.edPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.edUser = new System.Windows.Forms.TextBox();
            this.lblUser = new System.Windows.Forms.Label();
            this.rbSQL = new System.Windows.Forms.RadioButton();
            this.rbWindows = new System.Windows.Forms.RadioButton();
            this.cbServer = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.edServer = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.edCurrentUser = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.edCurrentDb = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.backgroundWorkerSQLServers = new System.ComponentModel.BackgroundWorker();
            this.tabProperties.SuspendLayout();
            this.tabPageMaintenance.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabPageChangeDatabase.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tabProperties
            // 
            this.tabProperties.Controls.Add(this.tabPageChangeDatabase);
            this.tabProperties.Controls.Add(this.tabPageMaintenance);
            // 
            // tabPageMaintenance
            // 
            this.tabPageMaintenance.Controls.Add(this.panel1);
            this.tabPageMaintenance.Controls.Add(this.label6);
            this.tabPageMaintenance.Controls.Add(this.cbMainPeriod);
            this.tabPageMaintenance.Controls.Add(this.edMainPeriod);
            this.tabPageMaintenance.Controls.Add(this.rbMainBackupEvents);
            this.tabPageMaintenance.Controls.Add(this.rbMainDeleteEvents);
            this.tabPageMaintenance.Controls.Add(this.rbMainDontDeleteEvents);
            this.tabPageMaintenance.Controls.Add(this.label7);
            this.tabPageMaintenance.Controls.Add(this.label8);
            this.tabPageMaintenance.Controls.Add(this.propertyPageHeader1);
            resources.ApplyResources(this.tabPageMaintenance, "tabPageMaintenance");
            this.tabPageMaintenance.Name = "tabPageMaintenance";
            this.tabPageMaintenance.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cbBkpPeriod);
            this.panel1.Controls.Add(this.edBkpPeriod);
            this.panel1.Controls.Add(this.rbBkpDeleteEvents);
            this.panel1.Controls.Add(this.rbBkpDontDeleteEvents);
            this.panel1.Controls.Add(this.label5);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // cbBkpPeriod
            // 
            this.cbBkpPeriod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbBkpPeriod, "cbBkpPeriod");
            this.cbBkpPeriod.Items.AddRange(new object[] {
            resources.GetString("cbBkpPeriod.Items"),
            resources.GetString("cbBkpPeriod.Items1")});
            this.cbBkpPeriod.Name = "cbBkpPeriod";
            this.cbBkpPeriod.SelectedIndexChanged += new System.EventHandler(this.OnChange);
            // 
            // edBkpPeriod
            // 
            resources.ApplyResources(this.edBkpPeriod, "edBkpPeriod");
            this.edBkpPeriod.Name = "edBkpPeriod";
            this.edBkpPeriod.TextChanged += new System.EventHandler(this.OnChange);
            // 
            // rbBkpDeleteEvents
            // 
            resources.ApplyResources(this.rbBkpDeleteEvents, "rbBkpDeleteEvents");
            this.rbBkpDeleteEvents.Name = "rbBkpDeleteEvents";
            this.rbBkpDeleteEvents.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // rbBkpDontDeleteEvents
            // 
            resources.ApplyResources(this.rbBkpDontDeleteEvents, "rbBkpDontDeleteEvents");
            this.rbBkpDontDeleteEvents.Name = "rbBkpDontDeleteEvents";
            this.rbBkpDontDeleteEvents.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            this.label6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // cbMainPeriod
            // 
            this.cbMainPeriod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbMainPeriod, "cbMainPeriod");
            this.cbMainPeriod.Items.AddRange(new object[] {
            resources.GetString("cbMainPeriod.Items"),
            resources.GetString("cbMainPeriod.Items1")});
            this.cbMainPeriod.Name = "cbMainPeriod";
            this.cbMainPeriod.SelectedIndexChanged += new System.EventHandler(this.OnChange);
            // 
            // edMainPeriod
            // 
            resources.ApplyResources(this.edMainPeriod, "edMainPeriod");
            this.edMainPeriod.Name = "edMainPeriod";
            this.edMainPeriod.TextChanged += new System.EventHandler(this.OnChange);
            // 
            // rbMainBackupEvents
            // 
            resources.ApplyResources(this.rbMainBackupEvents, "rbMainBackupEvents");
            this.rbMainBackupEvents.Name = "rbMainBackupEvents";
            this.rbMainBackupEvents.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // rbMainDeleteEvents
            // 
            resources.ApplyResources(this.rbMainDeleteEvents, "rbMainDeleteEvents");
            this.rbMainDeleteEvents.Name = "rbMainDeleteEvents";
            this.rbMainDeleteEvents.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // rbMainDontDeleteEvents
            // 
            resources.ApplyResources(this.rbMainDontDeleteEvents, "rbMainDontDeleteEvents");
            this.rbMainDontDeleteEvents.Name = "rbMainDontDeleteEvents";
            this.rbMainDontDeleteEvents.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // propertyPageHeader1
            // 
            resources.ApplyResources(this.propertyPageHeader1, "propertyPageHeader1");
            this.propertyPageHeader1.Image = ConfigDatabase.Properties.Resources.db32;
            this.propertyPageHeader1.Name = "propertyPageHeader1";
            this.propertyPageHeader1.TabStop = false;
            // 
            // tabPageChangeDatabase
            // 
            this.tabPageChangeDatabase.Controls.Add(this.groupBox2);
            this.tabPageChangeDatabase.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.tabPageChangeDatabase, "tabPageChangeDatabase");
            this.tabPageChangeDatabase.Name = "tabPageChangeDatabase";
            this.tabPageChangeDatabase.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.edDatabase);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.edPassword);
            this.groupBox2.Controls.Add(this.lblPassword);
            this.groupBox2.Controls.Add(this.edUser);
            this.groupBox2.Controls.Add(this.lblUser);
            this.groupBox2.Controls.Add(this.rbSQL);
            this.groupBox2.Controls.Add(this.rbWindows);
            this.groupBox2.Controls.Add(this.cbServer);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label3);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // edDatabase
            // 
            this.edDatabase.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.edDatabase, "edDatabase");
            this.edDatabase.Name = "edDatabase";
            this.edDatabase.TextChanged += new System.EventHandler(this.OnChangeDb);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // edPassword
            // 
            this.edPassword.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.edPassword, "edPassword");
            this.edPassword.Name = "edPassword";
            this.edPassword.UseSystemPasswordChar = true;
            this.edPassword.TextChanged += new System.EventHandler(this.OnChangeDb);
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // edUser
            // 
            this.edUser.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.edUser, "edUser");
            this.edUser.Name = "edUser";
            this.edUser.TextChanged += new System.EventHandler(this.OnChangeDb);
            // 
            // lblUser
            // 
            resources.ApplyResources(this.lblUser, "lblUser");
            this.lblUser.Name = "lblUser";
            // 
            // rbSQL
            // 
            resources.ApplyResources(this.rbSQL, "rbSQL");
            this.rbSQL.Name = "rbSQL";
            this.rbSQL.TabStop = true;
            this.rbSQL.UseVisualStyleBackColor = true;
            this.rbSQL.CheckedChanged += new System.EventHandler(this.OnChangeDb);
            // 
            // rbWindows
            // 
            resources.ApplyResources(this.rbWindows, "rbWindows");
            this.rbWindows.Name = "rbWindows";
            this.rbWindows.TabStop = true;
            this.rbWindows.UseVisualStyleBackColor = true;
            this.rbWindows.CheckedChanged += new System.EventHandler(this.OnChangeDb);
            // 
            // cbServer
            // 
            this.cbServer.FormattingEnabled = true;
            resources.ApplyResources(this.cbServer, "cbServer");
            this.cbServer.Name = "cbServer";
            this.cbServer.TextChanged += new System.EventHandler(this.OnChangeDb);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.edServer);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.edCurrentUser);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.edCurrentDb);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // edServer
            // 
            this.edServer.BackColor = System.Drawing.SystemColors.ControlLight;
            this.edServer.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.edServer, "edServer");
            this.edServer.Name = "edServer";
            this.edServer.ReadOnly = true;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // edCurrentUser
            // 
            this.edCurrentUser.BackColor = System.Drawing.SystemColors.ControlLight;
            this.edCurrentUser.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.edCurrentUser, "edCurrentUser");
            this.edCurrentUser.Name = "edCurrentUser";
            this.edCurrentUser.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // edCurrentDb
            // 
            this.edCurrentDb.BackColor = System.Drawing.SystemColors.ControlLight;
            this.edCurrentDb.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.edCurrentDb, "edCurrentDb");
            this.edCurrentDb.Name = "edCurrentDb";
            this.edCurrentDb.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ConfigDatabase.Properties.Resources.db32;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // backgroundWorkerSQLServers
            // 
            this.backgroundWorkerSQLServers.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerSQLServers_DoWork);
            this.backgroundWorkerSQLServers.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerSQLServers_RunWorkerCompleted);
            // 
            // DDatabaseMaintenance
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Name = "DDatabaseMaintenance";
            this.SaveData += new CommonUtils.PropertyPage.PropertyPageBase.SaveDataDelegate(this.DDatabaseMaintenance_SaveData);
            this.ValidateData += new CommonUtils.PropertyPage.PropertyPageBase.ValidateDataDelegate(this.DDatabaseMaintenance_ValidateData);
            this.Load += new System.EventHandler(DDatabaseMaintenance_Load);
            this.tabProperties.ResumeLayout(false);
            this.tabPageMaintenance.ResumeLayout(false);
            this.tabPageMaintenance.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabPageChangeDatabase.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        #region Constructor and support
        /// <summary>
        /// constructor
        /// </summary>
        public DDatabaseMaintenance()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Created after InitializeComponent and before Load, because Load reads every setting
            // from it.
            databaseSettings = new DatabaseSettings();
        }

        /// <summary>
        /// Collects the connection-tab fields into a CheckDatabase for the test dialog; with
        /// Windows authentication UserName and Password are left unset.
        /// </summary>
        private DbMaintenanceDataProtocols.CheckDatabase BuildCheckObject()
        {
            // create the object to use for checking
            DbMaintenanceDataProtocols.CheckDatabase saveDB = new DbMaintenanceDataProtocols.CheckDatabase();
            saveDB.AuthenticationType = (rbSQL.Checked ? DbMaintenanceDataProtocols.AuthenticationType.DB_SERVER : DbMaintenanceDataProtocols.AuthenticationType.WINDOWS);
            saveDB.DatabaseName = edDatabase.Text;
            saveDB.ServerName = cbServer.Text;
            if (rbSQL.Checked)
            {
                saveDB.UserName = edUser.Text;

                // If the box still holds the placeholder, the stored password is sent; a typed
                // password is sent as typed.
                if (edPassword.Text == dummyPassword)
                {
                    string password = selmcrmi.StockEx.GetData(encPass,
                        passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);

                    saveDB.Password = password;
                }
                else
                {
                    saveDB.Password = edPassword.Text;
                }
            }

            return saveDB;
        }

        /// <summary>
        /// verifies the consistency of the data and displays a message if it is inconsistent
        /// </summary>
        /// <returns>consistent or non-consistent</returns>
        private bool DDatabaseMaintenance_ValidateData()
        {
            // Field checks run first; the connection test only follows when they pass and the
            // connection tab was edited since Load.
            bool ok = ValidateDataHelper();

            if (ok && (tabPageChangeDatabase.Tag != null))
            {
                // The dialog gets this page as a back reference; its Result replaces ok, so a
                // failed test keeps the page open with focus on the server box.
                DChangeDatabase dChange = new DChangeDatabase(BuildCheckObject());
                dChange.DbMaintenance = this;
                dChange.ShowDialog();

                ok = dChange.Result;

                if (!ok)
                {
                    tabProperties.SelectedTab = tabPageChangeDatabase;
                    cbServer.Focus();
                }
                else
                {
                    // Notifications go out only after a successful test; SendChangeNotifications
                    // also clears the Tag marker.
                    SendChangeNotifications();
                }
            }

            return ok;
        }

        /// <summary>
        /// The auxiliary method for the validation of the consistency of the data, which
        /// displays a message when a value is invalid.
        /// </summary>
        /// <returns>consistent or non-consistent</returns>
        public bool ValidateDataHelper()
        {
            // Each later check runs only while ok is still true, so only the first failing field
            // shows a message and gets focus.
            bool ok = true;

            // Period fields are skipped when their "don't delete" option is chosen, matching
            // UpdateDialog, which disables them then.
            if (!rbMainDontDeleteEvents.Checked)
            {
                ok = ok && ValidatePeriod(edMainPeriod, cbMainPeriod, tabPageMaintenance);
            }

            if (!rbBkpDontDeleteEvents.Checked)
            {
                ok = ok && ValidatePeriod(edBkpPeriod, cbBkpPeriod, tabPageMaintenance);
            }

            ok = ok && ValidateDataChangeDbPage();

            return ok;
        }

        /// <summary>
        /// Accepts integer text in 1..24 when the unit is hours (index 0) or 1..365 when it is days
        /// (index 1). Parse failures such as empty text, "abc" or overflow land in the same catch
        /// as range failures. Example: "0" hours fails, "24" hours passes, "366" days fails.
        /// </summary>
        private bool ValidatePeriod(TextBox edValue, ComboBox cbUnit, TabPage page)
        {
            // verify if the value for the life of the events is valid
            try
            {
                int val = Convert.ToInt32(edValue.Text.Trim());

                if (cbUnit.SelectedIndex == 0)  // hours
                {
                    if ((val < 1) || (val > 24))
                    {
                        throw new Exception("Invalid period");
                    }
                }
                else   // days
                {
                    if ((val < 1) || (val > 365))
                    {
                        throw new Exception("Invalid period");
                    }
                }
            }
            catch
            {
                // The tab is switched before the message so the field that gets focus afterwards
                // is visible.
                tabProperties.SelectedTab = page;

                if (cbUnit.SelectedIndex == 0)  // hours
                {
                    MsgBox.Show(this, Resources.InvalidHours, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    MsgBox.Show(this, Resources.InvalidDays, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                edValue.SelectAll();
                edValue.Focus();

                return false;
            }

            return true;
        }

        private Boolean ValidateDataChangeDbPage()
        {
            // Connection fields are checked only when that tab was edited; server and database
            // text are trimmed in place, so the values saved later are the trimmed ones.
            if (tabPageChangeDatabase.Tag != null)
            {
                cbServer.Text = cbServer.Text.Trim();
                edDatabase.Text = edDatabase.Text.Trim();

                if (cbServer.Text.Length == 0)
                {
                    tabProperties.SelectedTab = tabPageChangeDatabase;
                    MsgBox.Show(this, Resources.SQLServerEmpty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    cbServer.Focus();
                    return false;
                }

                if (edDatabase.Text.Length == 0)
                {
                    tabProperties.SelectedTab = tabPageChangeDatabase;
                    MsgBox.Show(this, Resources.DatabaseNameEmpty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    edDatabase.Focus();
                    return false;
                }

                // With SQL authentication only the user name is required; an empty password
                // passes.
                if (rbSQL.Checked)
                {
                    if (edUser.Text.Trim().Length == 0)
                    {
                        tabProperties.SelectedTab = tabPageChangeDatabase;
                        MsgBox.Show(this, Resources.UserNameFieldEmpty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        edUser.Focus();
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Loads data into form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DDatabaseMaintenance_Load(object sender, System.EventArgs e)
        {
            // Server enumeration starts before loading; its results arrive later through
            // RunWorkerCompleted and only add entries to the drop-down list.
            backgroundWorkerSQLServers.RunWorkerAsync();

            LoadSettingsBackupPage();
            LoadSettingsChangeDbPage();
            UpdateDialog();
            // Filling the controls above fires OnChange and OnChangeDb, so both the dirty flag and
            // the Tag marker are reset afterwards; otherwise an untouched page would save and
            // retest the connection.
            IsDirty = false;
            tabPageChangeDatabase.Tag = null;
        }

        private void LoadSettingsBackupPage()
        {
            // MainDbMaintenance "1" selects delete, "2" selects backup, and anything else,
            // including empty, selects don't delete; SaveSettingsBackupPage writes the same codes.
            string disableAutomaticMaintenance = databaseSettings.GetProperty("MainDbMaintenance");
            string disableAutomaticMaintenancePeriod = databaseSettings.GetProperty("MainDbMaintenancePeriod");

            // set radio button
            rbMainDontDeleteEvents.Checked = false;
            rbMainBackupEvents.Checked = false;
            rbMainDeleteEvents.Checked = false;

            if (disableAutomaticMaintenance == "1")
            {
                rbMainDeleteEvents.Checked = true;
            }
            else if (disableAutomaticMaintenance == "2")
            {
                rbMainBackupEvents.Checked = true;
            }
            else
            {
                rbMainDontDeleteEvents.Checked = true;
            }

            // set main maintenance period
            int maintPeriod = 0;

            // Periods are stored in hours; empty text counts as 0.
            if (disableAutomaticMaintenancePeriod.Length > 0)
            {
                maintPeriod = Convert.ToInt32(disableAutomaticMaintenancePeriod);
            }

            // Multiples of 24 are shown as days: 168 shows Days "7", 30 shows Hours "30", and 0
            // shows Days "0", which ValidatePeriod rejects while the period is enabled.
            if (maintPeriod % 24 == 0) // days
            {
                cbMainPeriod.SelectedIndex = 1; // select Days

                edMainPeriod.Text = (maintPeriod / 24).ToString();
            }
            else
            {
                cbMainPeriod.SelectedIndex = 0; // select Hours

                edMainPeriod.Text = maintPeriod.ToString();
            }

            string disableAutomaticBackup = databaseSettings.GetProperty("BackupDbMaintenance");
            string disableAutomaticBackupPeriod = databaseSettings.GetProperty("BackupDbMaintenancePeriod");

            // BackupDbMaintenance "1" selects delete; any other value selects don't delete.
            if (disableAutomaticBackup == "1")
            {
                rbBkpDeleteEvents.Checked = true;
            }
            else
            {
                rbBkpDontDeleteEvents.Checked = true;
            }

            int backupPeriod = 0;

            if (disableAutomaticBackupPeriod.Length > 0)
            {
                backupPeriod = Convert.ToInt32(disableAutomaticBackupPeriod);
            }

            // Same hours-to-days rule as the main period: 48 shows Days "2".
            if (backupPeriod % 24 == 0) // days
            {
                cbBkpPeriod.SelectedIndex = 1; // select Days

                edBkpPeriod.Text = (backupPeriod / 24).ToString();
            }
            else
            {
                cbBkpPeriod.SelectedIndex = 0; // select Hours

                edBkpPeriod.Text = backupPeriod.ToString();
            }
        }

        private void LoadSettingsChangeDbPage()
        {
            string server = "";
            string user = "";
            string database = "";

            // read the current db settings
            try
            {
                server = databaseSettings.GetProperty("ServerName");
                user = databaseSettings.GetProperty("Username");
                database = databaseSettings.GetProperty("DatabaseName");
                encPass = databaseSettings.GetProperty("Password");

                // If any read or GetData call throws, the empty catch leaves each variable as it
                // was at that point. Values handled before the failure are converted, a value
                // whose conversion failed keeps the stored text, and values not yet read keep "".
                server = selmcrmi.StockEx.GetData(server,
                        passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);
                user = selmcrmi.StockEx.GetData(user,
                        passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);
                database = selmcrmi.StockEx.GetData(database,
                        passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);
            }
            catch
            {
            }

            edCurrentUser.Text = user;
            edServer.Text = server;
            edCurrentDb.Text = database;

            cbServer.Text = server;

            // fill fields for new settings
            rbWindows.Checked = (user.Length == 0);
            // An empty user name selects Windows authentication, matching
            // SaveSettingsChangeDbPage, which stores "" as the user for Windows logins.
            rbSQL.Checked = (user.Length > 0);

            edUser.Text = user;
            // An empty stored database name falls back to dbName.
            edDatabase.Text = ((database.Length > 0) ? database : dbName);

            if (edUser.Text.Length > 0)
            {
                // The real stored password stays in encPass; the box only shows the placeholder.
                edPassword.Text = dummyPassword;
            }
            else
            {
                edPassword.Text = "";
            }
        }
        #endregion Constructor and support

        #region Save
        private void DDatabaseMaintenance_SaveData(bool isNew, PropertyPageBase sender)
        {
            // notify to save the settings to the system data base or whatever else there is
            if (IsDirty == true)
            {
                // Nothing is written unless a control changed since Load.
                SaveSettings();
            }
        }

        public bool SaveSettings()
        {
            try
            {
                LANDETROLog.LogEntry(LANDETROLogType.Informative, "Saving data...");
                bool ok = true;
                // The backup-tab settings are set first and the connection settings only while ok
                // holds; SaveUpdates is called whatever ok ends up as.
                ok = SaveSettingsBackupPage();
                ok = ok && SaveSettingsChangeDbPage();
                // save all changes from one object
                databaseSettings.SaveUpdates();
                IsDirty = false;

                LANDETROLog.LogEntry(LANDETROLogType.Informative, "Save done.");

                return ok;
            }
            catch (Exception ex)
            {
                // Exceptions, for example from Convert.ToInt32 on non-numeric period text, are
                // logged and reported as false, and IsDirty stays set.
                LANDETROLog.LogEntry(LANDETROLogType.ErrorLog, ex.Message);
                return false;
            }
        }

        private Boolean SaveSettingsBackupPage()
        {
            // The radio buttons map to "0" don't delete, "1" delete and "2" backup, the codes
            // LoadSettingsBackupPage expects.
            databaseSettings.SetProperty("MainDbMaintenance",
                (rbMainDontDeleteEvents.Checked ? "0" : (rbMainDeleteEvents.Checked ? "1" : "2")));
            // A days entry is stored in hours, so 7 days becomes "168"; an hours entry is stored
            // as typed.
            databaseSettings.SetProperty("MainDbMaintenancePeriod",
                ((cbMainPeriod.SelectedIndex == 1) ? (Convert.ToInt32(edMainPeriod.Text) * 24).ToString() : edMainPeriod.Text));

            databaseSettings.SetProperty("BackupDbMaintenance",
                (rbBkpDontDeleteEvents.Checked ? "0" : "1"));
            // Same conversion for the backup period: 2 days becomes "48".
            databaseSettings.SetProperty("BackupDbMaintenancePeriod",
                ((cbBkpPeriod.SelectedIndex == 1) ? (Convert.ToInt32(edBkpPeriod.Text) * 24).ToString() : edBkpPeriod.Text));

            return true;
        }

        private Boolean SaveSettingsChangeDbPage()
        {
            // Connection settings are written only when the tab was edited, so untouched stored
            // values are never re-encoded.
            if (tabPageChangeDatabase.Tag != null)
            {
                string db = edDatabase.Text.Trim();
                // The backup database name is derived from the main one: "EventsManager" becomes
                // "EventsManagerBkp".
                string dbBkp = db + "Bkp";
                string server = cbServer.Text.Trim();
                // Windows authentication stores an empty user, which is what Load uses to select
                // Windows again.
                string user = rbSQL.Checked ? edUser.Text : "";
                string password = edPassword.Text;

                // Every value goes through Encode, which yields "" if the call throws, and "" is
                // then what gets stored.
                databaseSettings.SetProperty("DatabaseType", Encode("sql"));
                databaseSettings.SetProperty("DatabaseName", Encode(db));
                databaseSettings.SetProperty("BackupDatabaseName", Encode(dbBkp));
                databaseSettings.SetProperty("ServerName", Encode(server));
                databaseSettings.SetProperty("Username", Encode(user));

                // The case-insensitive compare leaves the stored Password untouched while the
                // placeholder is still shown.
                if (string.Compare(edPassword.Text, dummyPassword, true) != 0)
                {
                    databaseSettings.SetProperty("Password", Encode(password));
                }

                // update info about current db
                edCurrentUser.Text = user;
                // The read-only "current" boxes are updated so they show the values just saved.
                edServer.Text = server;
                edCurrentDb.Text = db;
            }

            return true;
        }

        private void SendChangeNotifications()
        {
            try
            {
                if (tabPageChangeDatabase.Tag != null)
                {
                    // tell the others about the change of the system database settings
                    LANDETROLog.LogEntry(LANDETROLogType.Informative, "Sending refresh connection notification to monitor...");
                    // Framework must already be set. A "refreshConnection" request goes to the
                    // monitor and three browser components in turn; an exception from any request
                    // stops the rest and is caught here, so validation still succeeds.
                    Framework.SendRequest("idConfigDatabase", "idMonitor", "refreshConnection", false, false, null);
                    LANDETROLog.LogEntry(LANDETROLogType.Informative, "Sending refresh connection notification to browsers...");
                    Framework.SendRequest("idConfigDatabase", "idWinBrowser", "refreshConnection", false, false, null);
                    Framework.SendRequest("idConfigDatabase", "idW3CBrowser", "refreshConnection", false, false, null);
                    Framework.SendRequest("idConfigDatabase", "idSyslogBrowser", "refreshConnection", false, false, null);
                    LANDETROLog.LogEntry(LANDETROLogType.Informative, "Notifications sent.");

                    // #1032: avoid unnessecary notifications
                    tabPageChangeDatabase.Tag = null;
                }
            }
            catch
            {
            }
        }
        #endregion Save

        #region Other functions
        /// <summary>
        /// Plain accessor for the framework field.
        /// </summary>
        public IFramework Framework
        {
            get
            {
                return framework;
            }

            set
            {
                framework = value;
            }
        }

        /// <summary>
        /// Counterpart to the StockEx.GetData calls, using the same parameter set; any exception
        /// returns "" instead of propagating.
        /// </summary>
        internal string Encode(string str)
        {
            try
            {
                return selmcrmi.StockEx.SetData(str,
                        passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);
            }
            catch
            {
            }

            return "";
        }

        private void UpdateDialog()
        {
            // Period fields are usable only when events are deleted or backed up; the backup
            // period only when backup events are deleted; login fields only with SQL
            // authentication.
            edMainPeriod.Enabled = rbMainBackupEvents.Checked || rbMainDeleteEvents.Checked;
            cbMainPeriod.Enabled = rbMainBackupEvents.Checked || rbMainDeleteEvents.Checked;

            edBkpPeriod.Enabled = rbBkpDeleteEvents.Checked;
            cbBkpPeriod.Enabled = rbBkpDeleteEvents.Checked;

            edUser.Enabled = rbSQL.Checked;
            edPassword.Enabled = rbSQL.Checked;
            lblUser.Enabled = rbSQL.Checked;
            lblPassword.Enabled = rbSQL.Checked;
        }

        private void OnChange(object sender, EventArgs e)
        {
            // Shared by every maintenance-tab control, and by the connection-tab controls through
            // OnChangeDb.
            UpdateDialog();
            IsDirty = true;
        }

        private void OnChangeDb(object sender, EventArgs e)
        {
            OnChange(sender, e);
            // Only whether Tag is non-null matters; the value 1 itself is never read.
            tabPageChangeDatabase.Tag = 1;
        }

        private void backgroundWorkerSQLServers_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and touches no controls; its result is handed over through
            // e.Result.
            SQLInfoEnumerator sqlInfoEnumerator = new SQLInfoEnumerator();
            e.Result = sqlInfoEnumerator.EnumerateSQLServers();
        }

        private void backgroundWorkerSQLServers_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The result is used only when the work neither failed nor was cancelled; otherwise
            // the list is left unchanged.
            string[] servers = (e.Error == null && !e.Cancelled) ? e.Result as string[] : null;

            if (servers != null)
            {
                // Only Items is changed, so text already typed into the server box is kept.
                cbServer.Items.AddRange(servers);
            }
        }

        #endregion Other functions
    }
}
