/*
 * Lists the stored custom logs and stages adds, renames and removals in memory, writing nothing to
 * the database until SaveData fires. Load fills the list view from DbStructureInfo with CustomLogs
 * entries whose table name matches CUSTOM_LOGS, and tags each item with a LogsData record. Adding
 * and renaming go through DNewCustomLog, which is given the names currently listed; removing a
 * stored log queues its ID in deletedLogs. SaveData applies the queued deletions, then inserts
 * each new item and updates every stored one.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using CommonUtils;
using CommonUtils.PropertyPage;
using selmcrmi.DbStructure;
using ConfigCustomLogs.Properties;

namespace ConfigCustomLogs
{
    /// <summary>
    /// Property Windows for manage custom logs
    /// </summary>
    public class DCustomLogsProperties : PropertyPageBase
    {
        private DbStructureInfo dbStructure;
        private List<int> deletedLogs;  // store the id of the logs to delete
        /// <summary>
        /// Used twice: as the case-insensitive filter when loading and as the table name written
        /// for every saved log.
        /// </summary>
        private const string CUSTOM_LOGS = "CUSTOM_LOGS";

        private System.ComponentModel.IContainer components;
        private TabPage tabPageGeneral;
        private PropertyPageHeader propertyPageHeader1;
        private Button btnRemove;
        private Button btnEdit;
        private Button btnAdd;
        private ListView lvLogs;
        private ImageList imageList;
        private Label lblEmptyList;
        private ColumnHeader columnHeader1;

        /// <summary>
        /// helper class for hold extra data in the list view
        /// </summary>
        private class LogsData
        {
            /// <summary>
            /// Holds -1 for a log added in this session until SaveData replaces it with the id
            /// looked up after the insert.
            /// </summary>
            public int ID;
            public string LogName;
            public bool IsNew;
        }

        /// <summary>
        /// Constructor of the DCustomLogsProperties window
        /// </summary>
        public DCustomLogsProperties()
        {
            InitializeComponent();

            dbStructure = new DbStructureInfo();
        }

        #region properties

        /// <summary>
        /// get the newly added custom logs
        /// Note: This is important to avoid repeat custom logs name. Because the logs are saved
        /// in the data base only when the user click to the ok/apply button the validation by name
        /// needs to be done in memory in the list view
        /// </summary>
        private List<string> NewAddedCustomLogs
        {
            get
            {
                List<string> newAddedCustomLogs = new List<string>();
                // Collects the name of every listed item, stored or new, so a log removed this
                // session no longer blocks its name and a renamed log counts under its new name.
                foreach (ListViewItem lvCurrentItem in lvLogs.Items)
                {
                    LogsData itemLogData = lvCurrentItem.Tag as LogsData;
                    newAddedCustomLogs.Add(itemLogData.LogName);
                }

                return newAddedCustomLogs;
            }
        }
        #endregion

        /// <summary>
        /// Called when the load the property window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DCustomLogsProperties_Load(object sender, EventArgs e)
        {
            this.UpdateDialog();
            this.LoadCustomLogs();
        }

        /// <summary>
        /// Load the custom logs in the list view
        /// </summary>
        private void LoadCustomLogs()
        {
            // deletedLogs is created here, so it exists only once the Load event has run, and it
            // starts empty each time the window loads.
            deletedLogs = new List<int>();
            foreach (LogTableInfo logTableInfo in dbStructure.GetLogTablesInfo(LogType.CustomLogs))
            {
                if (string.Compare(logTableInfo.TableName, CUSTOM_LOGS, true) == 0)
                {
                    // Both the item text and LogsData.LogName come from the stored LogName.
                    this.AddLogInList(logTableInfo.LogName, logTableInfo.Id, false);
                }
            }

            lblEmptyList.Visible = lvLogs.Items.Count == 0;
        }

        /// <summary>
        /// Add a new item in the list view
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <param name="isNew"></param>
        private void AddLogInList(string name, int id, bool isNew)
        {
            ListViewItem lvNewItem = lvLogs.Items.Add(name);
            lvNewItem.ImageIndex = 0;
            LogsData logData = new LogsData();
            logData.ID = id;
            logData.IsNew = isNew;
            logData.LogName = name;
            lvNewItem.Tag = logData;
        }

        /// <summary>
        /// Add a new log
        /// </summary>
        private void AddLog()
        {
            DNewCustomLog dlgNewLog = new DNewCustomLog();
            dlgNewLog.NewAddedLogs = this.NewAddedCustomLogs;
            if (dlgNewLog.ShowDialog() == DialogResult.OK)
            {
                // A log not yet in the database gets ID -1 and IsNew true; the database is touched
                // only in SaveData.
                AddLogInList(dlgNewLog.LogName, -1, true);
                lvLogs.SelectedItems.Clear();
                lvLogs.Items[lvLogs.Items.Count - 1].Selected = true;
                this.UpdateDialog();
                this.IsDirty = true;
            }
        }

        /// <summary>
        /// Remove the selected logs
        /// </summary>
        private void RemoveLog()
        {
            DialogResult dlgResult = MsgBox.Show(Resources.DeleteLogQuestion, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dlgResult == DialogResult.Yes)
            {
                // Walks backwards because removing an item from Items also drops it from
                // SelectedItems; with two items selected, index 1 goes first and then index 0, so
                // no index shifts under the loop.
                for (int i = lvLogs.SelectedItems.Count -1; i >= 0; i--)
                {
                    ListViewItem lvCurrentItem = lvLogs.SelectedItems[i];
                    LogsData logData = lvCurrentItem.Tag as LogsData;

                    // A log added this session never reached the database, so dropping it from the
                    // list is enough.
                    if (!logData.IsNew)
                    {
                        deletedLogs.Add(logData.ID);
                    }

                    lvLogs.Items.Remove(lvCurrentItem);
                }
                UpdateDialog();
                this.IsDirty = true;
            }
        }

        /// <summary>
        /// Edit a custom log name
        /// </summary>
        private void EditLog()
        {
            // Assumes a selection exists: the Edit button is enabled only for exactly one selected
            // item, and double-click checks the same.
            LogsData logData = lvLogs.SelectedItems[0].Tag as LogsData;
            DNewCustomLog dlgNewLog = new DNewCustomLog();
            dlgNewLog.Text = Resources.EditCustomLog;
            // Passing the ID lets DNewCustomLog skip this log's own database row when checking for
            // duplicate names; for an unsaved log it is -1.
            dlgNewLog.LogId = logData.ID;
            // Setting LogName also records it as the dialog's original name, so this log's
            // unchanged entry in NewAddedLogs is not reported as a duplicate.
            dlgNewLog.LogName = lvLogs.SelectedItems[0].Text;
            dlgNewLog.NewAddedLogs = this.NewAddedCustomLogs;
            if (dlgNewLog.ShowDialog() == DialogResult.OK)
            {
                // Only the in-memory name changes here; SaveData later writes it by update, or by
                // insert if the log is still new.
                logData.LogName = dlgNewLog.LogName;
                lvLogs.SelectedItems[0].Text = logData.LogName;
                this.IsDirty = true;
            }
        }

        /// <summary>
        /// Save the custom log information in the database
        /// </summary>
        /// <param name="isNew"></param>
        /// <param name="sender"></param>
        private void DCustomLogsProperties_SaveData(bool isNew, PropertyPageBase sender)
        {
            // First delete the logs
            foreach (int logId in deletedLogs)
            {
                // Deletions run before inserts, so a new log reusing a removed log's name is added
                // after the old row is gone.
                dbStructure.DeleteLogTableInfo(logId);
            }

            // Then save the loga as add or update
            foreach (ListViewItem lvCurrentItem in lvLogs.Items)
            {
                LogsData logData = lvCurrentItem.Tag as LogsData;
                LogTableInfo logTableInfo = new LogTableInfo();
                logTableInfo.DisplayString = "";
                logTableInfo.LogName = logData.LogName;
                logTableInfo.Type = LogType.CustomLogs;
                logTableInfo.TableName = CUSTOM_LOGS;
                if (logData.IsNew)
                {
                    dbStructure.AddLogTableInfo(logTableInfo);
                    // The new row's id is read back by name, which depends on names being unique,
                    // as DNewCustomLog checks before an item reaches the list.
                    logTableInfo.Id = dbStructure.GetLogIdFromName(logTableInfo.LogName);
                    logData.ID = logTableInfo.Id;
                    // Marking the item as stored makes a later save in the same window update it
                    // instead of inserting it again.
                    logData.IsNew = false;
                }
                else
                {
                    logTableInfo.Id = logData.ID;
                    dbStructure.UpdateLogTableInfo(logTableInfo);
                }
            }

            deletedLogs.Clear();
        }

        /// <summary>
        /// Update the dialog information (enable/disable the controls depending on the
        /// selected items in the list view)
        /// </summary>
        private void UpdateDialog()
        {
            // Edit needs exactly one selected item because EditLog works on SelectedItems[0];
            // Remove accepts any number.
            btnEdit.Enabled = lvLogs.SelectedItems.Count == 1;
            btnRemove.Enabled = lvLogs.SelectedItems.Count > 0;
            lblEmptyList.Visible = lvLogs.Items.Count == 0;
        }

        /// <summary>
        /// Accepts the data as is; duplicate names are rejected earlier, in DNewCustomLog, before
        /// an item enters the list.
        /// </summary>
        private bool DCustomLogsProperties_ValidateData()
        {
            return true;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            this.AddLog();
        }

        private void lvLogs_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateDialog();
        }

        private void lvLogs_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            this.UpdateDialog();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            this.RemoveLog();
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            this.EditLog();
        }

        private void lvLogs_DoubleClick(object sender, EventArgs e)
        {
            if (lvLogs.SelectedItems.Count == 1)
            {
                this.EditLog();
            }
        }

        private void lvLogs_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete behaves like the Remove button, including the confirmation prompt, and is
            // ignored when nothing is selected.
            if (e.KeyCode == Keys.Delete && lvLogs.SelectedItems.Count > 0)
            {
                this.RemoveLog();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DCustomLogsProperties));
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.lblEmptyList = new System.Windows.Forms.Label();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.lvLogs = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.propertyPageHeader1 = new CommonUtils.PropertyPage.PropertyPageHeader();
            this.tabProperties.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabProperties
            // 
            this.tabProperties.Controls.Add(this.tabPageGeneral);
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Controls.Add(this.lblEmptyList);
            this.tabPageGeneral.Controls.Add(this.btnRemove);
            this.tabPageGeneral.Controls.Add(this.btnEdit);
            this.tabPageGeneral.Controls.Add(this.btnAdd);
            this.tabPageGeneral.Controls.Add(this.lvLogs);
            this.tabPageGeneral.Controls.Add(this.propertyPageHeader1);
            resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // lblEmptyList
            // 
            resources.ApplyResources(this.lblEmptyList, "lblEmptyList");
            this.lblEmptyList.BackColor = System.Drawing.SystemColors.Window;
            this.lblEmptyList.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblEmptyList.Name = "lblEmptyList";
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // lvLogs
            // 
            this.lvLogs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.lvLogs.FullRowSelect = true;
            this.lvLogs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvLogs.HideSelection = false;
            resources.ApplyResources(this.lvLogs, "lvLogs");
            this.lvLogs.Name = "lvLogs";
            this.lvLogs.SmallImageList = this.imageList;
            this.lvLogs.UseCompatibleStateImageBehavior = false;
            this.lvLogs.View = System.Windows.Forms.View.Details;
            this.lvLogs.DoubleClick += new System.EventHandler(this.lvLogs_DoubleClick);
            this.lvLogs.SelectedIndexChanged += new System.EventHandler(this.lvLogs_SelectedIndexChanged);
            this.lvLogs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvLogs_KeyDown);
            this.lvLogs.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvLogs_ItemSelectionChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "evt.ico");
            // 
            // propertyPageHeader1
            // 
            resources.ApplyResources(this.propertyPageHeader1, "propertyPageHeader1");
            this.propertyPageHeader1.Image = global::ConfigCustomLogs.Properties.Resources._event;
            this.propertyPageHeader1.Name = "propertyPageHeader1";
            this.propertyPageHeader1.TabStop = false;
            // 
            // DCustomLogsProperties
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Name = "DCustomLogsProperties";
            this.SaveData += new CommonUtils.PropertyPage.PropertyPageBase.SaveDataDelegate(this.DCustomLogsProperties_SaveData);
            this.ValidateData += new CommonUtils.PropertyPage.PropertyPageBase.ValidateDataDelegate(this.DCustomLogsProperties_ValidateData);
            this.Load += new System.EventHandler(this.DCustomLogsProperties_Load);
            this.tabProperties.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
