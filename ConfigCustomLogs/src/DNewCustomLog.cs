using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils;
using selmcrmi.DbStructure;
using ConfigCustomLogs.Properties;

namespace ConfigCustomLogs
{
    /// <summary>
    /// Dialog box used for add or edit a new custom log
    /// </summary>
    public class DNewCustomLog : Form
    {
        /// <summary>
        /// -1 means the log is not stored yet. For an edit it is set to the stored id, so
        /// ValidateData does not reject the log for matching its own row.
        /// </summary>
        private int logId = -1;
        /// <summary>
        /// Holds the name passed to the LogName setter, which is the name before editing, and stays
        /// null when adding. The getter reads the text box instead.
        /// </summary>
        private string logName;
        private List<string> newAddedLogs;  // newAddedLogs is required to check if the name of the new log is not repeat with the previous logs

        private System.ComponentModel.IContainer components;
        private TextBox edLogName;
        private Label label3;
        private Button btnOK;
        private Button btnCancel;
        private PictureBox pictureBox1;

        /// <summary>
        /// Constructor of the DNewCustomLog dialog box
        /// </summary>
        public DNewCustomLog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Load the information for this dialog box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DNewCustomLog_Load(object sender, EventArgs e)
        {
            // Enter still goes through btnOK_Click, so the validation also runs from the keyboard.
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.UpdateDialog();
            this.ActiveControl = edLogName;
        }

        /// <summary>
        /// Update the dialog information. Enable/disable the ok button depending on the
        /// data entered in the onscreen form. Called when the form for editing notifications
        /// fields changes state
        /// </summary>
        private void UpdateDialog()
        {
            // LogName is already trimmed, so a name of only spaces keeps OK disabled.
            btnOK.Enabled = (this.LogName.Trim().Length > 0);
        }

        #region properties

        /// <summary>
        /// Get/Set the log name
        /// </summary>
        public string LogName
        {
            get
            {
                return edLogName.Text.Trim();
            }
            set
            {
                edLogName.Text = value;
                logName = value;
            }
        }

        /// <summary>
        /// Get/Set the id of the current edit log
        /// </summary>
        public int LogId
        {
            get
            {
                return logId;
            }
            set
            {
                logId = value;
            }
        }

        /// <summary>
        /// Get/set the new log added. This is required to validate the name of the new/editted log
        /// </summary>
        public List<string> NewAddedLogs
        {
            get
            {
                // Created on first use so that ValidateData can call Exists without a null check.
                if (newAddedLogs == null)
                {
                    newAddedLogs = new List<string>();
                }
                return newAddedLogs;
            }
            set
            {
                newAddedLogs = value;
            }
        }
        #endregion

        /// <summary>
        /// Validate the data befor save
        /// </summary>
        public bool ValidateData()
        {
            DbStructureInfo dbStructure = new DbStructureInfo();
            // get the log id if the log already exist
            foreach (LogTableInfo logTableInfo in dbStructure.GetLogTablesInfo(LogType.CustomLogs))
            {
                // The check ignores case and excludes the log's own id. With stored "App" as id 5,
                // renaming id 5 to "app" passes, while adding "APP" (id -1) fails.
                if (string.Compare(logTableInfo.LogName, this.LogName, true) == 0 &&
                    logTableInfo.Id != this.LogId)
                {
                    MsgBox.Show(Resources.LogAlreadyExist, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.edLogName.Focus();
                    return false;
                }
            }

            // validate if the log name correspond to a new added log, if yes the validation is required
            if (this.NewAddedLogs.Exists(this.FindLog) &&
                string.Compare(this.logName, this.NewAddedLogs.Find(this.FindLog), true) != 0)
            {
                // A match in the in-memory list is accepted only if it equals the name the dialog
                // opened with, so an edited log may keep its name. When adding, logName is null,
                // so any match rejects.
                MsgBox.Show(Resources.LogAlreadyExist, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.edLogName.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Find if the log name already exist
        /// </summary>
        private bool FindLog(string logName)
        {
            // The parameter hides the field of the same name. The comparison uses the trimmed
            // LogName property and ignores case.
            return string.Compare(this.LogName, logName, true) == 0;
        }

        /// <summary>
        /// Validate the data before close the dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // On failure DialogResult stays unset, so the dialog stays open.
            if (!ValidateData()) return;

            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Called when the text changes in the edit box for log name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void edLogName_TextChanged(object sender, EventArgs e)
        {
            UpdateDialog();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DNewCustomLog));
            this.edLogName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // edLogName
            // 
            resources.ApplyResources(this.edLogName, "edLogName");
            this.edLogName.Name = "edLogName";
            this.edLogName.TextChanged += new System.EventHandler(this.edLogName_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ConfigCustomLogs.Properties.Resources._event;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // DNewCustomLog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.edLogName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DNewCustomLog";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DNewCustomLog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
