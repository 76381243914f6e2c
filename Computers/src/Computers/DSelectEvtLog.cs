/*
 * Lets the user check event logs among those GetLogTablesInfo returns for LogType.Windows, and add
 * a custom log by name. The checked ids are kept in selectedLogs. LoadLogs rebuilds the list from
 * the database and checks the items whose id is in selectedLogs, and SaveChecks copies the current
 * checks back into it. So the checks must be saved before every rebuild, which is why adding a log
 * and OK both call SaveChecks first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using selmcrmi.DbStructure;

namespace Computers
{
    /// <summary>
    /// Picks the Windows event logs to collect among the logs of the database structure (the
    /// Windows logs and the custom logs), by id. A custom log typed here is stored at once as a
    /// CUSTOM_LOGS table, checked, and reported through CustomLogAdded so that the caller can
    /// tell the events browser, even when the dialog is then cancelled.
    /// </summary>
    public class DSelectEvtLog : Form
    {
        private CheckedListBox clbLogs;
        private TextBox edCustomLog;
        private Button btnAddCustomLog;
        private Button btnOK;
        private Button btnCancel;

        private List<int> selectedLogs = new List<int>();
        private bool customLogAdded;

        public DSelectEvtLog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The ids of the checked logs. Set before showing the dialog; read after OK.
        /// </summary>
        public List<int> SelectedLogs
        {
            get { return selectedLogs; }
            // The setter copies the caller's list, so the caller's own list is left alone while
            // the user checks items. The getter hands out the dialog's list itself.
            set { selectedLogs = new List<int>(value); }
        }

        public bool CustomLogAdded
        {
            get { return customLogAdded; }
        }

        private void LoadLogs()
        {
            clbLogs.Items.Clear();
            DbStructureInfo dbStructure = new DbStructureInfo();
            foreach (LogTableInfo log in dbStructure.GetLogTablesInfo(LogType.Windows))
            {
                // The list is refilled from the database on each call, and an item starts checked
                // only when its id is in selectedLogs. Items show their DisplayString, because
                // that is set as DisplayMember.
                clbLogs.Items.Add(log, selectedLogs.Contains(log.Id));
            }
        }

        private void SaveChecks()
        {
            // Replaces selectedLogs with exactly the checked items, so ids that are not in the
            // list are dropped.
            selectedLogs.Clear();
            foreach (LogTableInfo log in clbLogs.CheckedItems)
            {
                selectedLogs.Add(log.Id);
            }
        }

        private void btnAddCustomLog_Click(object sender, EventArgs e)
        {
            string name = edCustomLog.Text.Trim();
            if (name.Length == 0)
            {
                return;
            }
            // Saved first because LoadLogs at the end rebuilds the list from selectedLogs. Without
            // this, checks changed since the last load would be lost.
            SaveChecks();
            // A name that is already stored is only checked.
            DbStructureInfo dbStructure = new DbStructureInfo();
            int id = dbStructure.GetLogIdFromName(name);
            // -1 means the name is not stored yet. The new log is then read back by name to get
            // the id the database gave it.
            if (id == -1)
            {
                LogTableInfo log = new LogTableInfo();
                log.LogName = name;
                log.DisplayString = "";
                log.Type = LogType.CustomLogs;
                log.TableName = "CUSTOM_LOGS";
                dbStructure.AddLogTableInfo(log);
                id = dbStructure.GetLogIdFromName(name);
                customLogAdded = true;
            }
            // Avoids a duplicate id when the name was already stored and already checked.
            if (!selectedLogs.Contains(id))
            {
                selectedLogs.Add(id);
            }
            edCustomLog.Clear();
            LoadLogs();
        }

        private void DSelectEvtLog_Load(object sender, EventArgs e)
        {
            LoadLogs();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Runs before the form closes, because btnOK's DialogResult closes the form only after
            // this click handler returns.
            SaveChecks();
        }

        private void InitializeComponent()
        {
            Label lblLogs = new Label();
            Label lblCustomLog = new Label();
            this.clbLogs = new CheckedListBox();
            this.edCustomLog = new TextBox();
            this.btnAddCustomLog = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            lblLogs.Text = "Event &logs to collect:";
            lblLogs.SetBounds(12, 10, 300, 16);
            this.clbLogs.SetBounds(12, 28, 320, 160);
            this.clbLogs.CheckOnClick = true;
            this.clbLogs.DisplayMember = "DisplayString";
            lblCustomLog.Text = "&Custom log:";
            lblCustomLog.SetBounds(12, 200, 300, 16);
            this.edCustomLog.SetBounds(12, 218, 234, 20);
            this.btnAddCustomLog.Text = "&Add";
            this.btnAddCustomLog.SetBounds(252, 216, 80, 23);
            this.btnAddCustomLog.Click += new EventHandler(this.btnAddCustomLog_Click);
            this.btnOK.Text = "OK";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.SetBounds(176, 256, 75, 23);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.SetBounds(257, 256, 75, 23);

            this.Controls.AddRange(new Control[] { lblLogs, this.clbLogs, lblCustomLog, this.edCustomLog, this.btnAddCustomLog, this.btnOK, this.btnCancel });
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(344, 290);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select event logs";
            this.Load += new EventHandler(this.DSelectEvtLog_Load);
            this.ResumeLayout(false);
        }
    }
}
