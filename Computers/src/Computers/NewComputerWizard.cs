/*
 * Collects a list of computer names on a single wizard page and then stores the new ones through a
 * ComputersManager. Names are typed into a text box with autocomplete, picked through
 * DSelectComputers from the domains file, or imported from a text file. All three paths add to the
 * same case-insensitive, duplicate-free list, which backs a virtual ListView. On Next the page
 * checks that the list is not empty and fits the licence, then a BackgroundWorker runs SaveData,
 * which records the Id of each new computer in ComputersIds. CrmiComputersManager and GroupId must
 * be set before Next is pressed. The form then closes with OK unless the save failed before
 * storing anything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Computers;
using CommonUtils.Wizard;
using selmcrmi.ComputersSettings;
using System.Drawing;

namespace Computers
{
	public class NewComputerWizard : System.Windows.Forms.Form
	{
        /// <summary>
        /// Lets SaveData, which runs on the worker thread, show its message on the UI thread
        /// through Invoke.
        /// </summary>
        private delegate void DelegateNotifyComputersNotAdded(string computers);

		private System.ComponentModel.IContainer components;
		private CommonUtils.Wizard.Wizard wizard;
        private CommonUtils.Wizard.WizardPage wizardPageComputers;
		private System.Windows.Forms.Panel panelComputers;
		private System.Windows.Forms.ListView lvComputers;
		private System.Windows.Forms.Button btnImport;
		private System.Windows.Forms.Button btnSelect;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.TextBox edComputer;
		private System.Windows.Forms.Label lblAddComputers;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private CommonUtils.Wizard.Header headerSelectComputers;
		private System.Windows.Forms.ImageList imageListStates;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.ComponentModel.BackgroundWorker backgroundWorkerComputers;
        /// <summary>
        /// The backing store for the virtual list. After every change, VirtualListSize must be set
        /// to its Count or the view shows stale rows.
        /// </summary>
        private List<string> computers;
        /// <summary>
        /// Loaded from toolcfg_computers.xml in the data folder. It feeds the autocomplete list and
        /// the selection dialog.
        /// </summary>
        private Domains domains;
        private selmcrmi.ComputersSettings.ComputersManager crmiComputersManager;
        private int groupId;
        private List<int> computersIds;
        private System.Windows.Forms.ImageList imageList;
        
        /// <summary>
        /// The argument for FindComputerPredicate, because List.FindIndex passes only the element.
        /// It must be set before every FindIndex call.
        /// </summary>
        private string computerToFind;
        /// <summary>
        /// Set when validation on Next fails, so that FormClosing cancels one close and then clears
        /// it.
        /// </summary>
        private bool validationError;

		public NewComputerWizard()
		{
            //
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            this.computers = new List<string>();

            // configure domain controller
            selmcrmi.GlobalConfig gsc = new selmcrmi.GlobalConfig();
            string filePath = gsc.DataFolder + @"\toolcfg_computers.xml";
            this.domains = Domains.LoadFromFile(filePath);

            this.RebuidComputersAutoComplete();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if( components != null )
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewComputerWizard));
            this.wizard = new CommonUtils.Wizard.Wizard();
            this.wizardPageComputers = new CommonUtils.Wizard.WizardPage();
            this.panelComputers = new System.Windows.Forms.Panel();
            this.lvComputers = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.btnImport = new System.Windows.Forms.Button();
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.edComputer = new System.Windows.Forms.TextBox();
            this.lblAddComputers = new System.Windows.Forms.Label();
            this.headerSelectComputers = new CommonUtils.Wizard.Header();
            this.imageListStates = new System.Windows.Forms.ImageList(this.components);
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.backgroundWorkerComputers = new System.ComponentModel.BackgroundWorker();
            this.wizard.SuspendLayout();
            this.wizardPageComputers.SuspendLayout();
            this.panelComputers.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizard
            // 
            this.wizard.Controls.Add(this.wizardPageComputers);
            resources.ApplyResources(this.wizard, "wizard");
            this.wizard.Name = "wizard";
            this.wizard.Pages.AddRange(new CommonUtils.Wizard.WizardPage[] {
            this.wizardPageComputers});
            // 
            // wizardPageComputers
            // 
            this.wizardPageComputers.Controls.Add(this.panelComputers);
            this.wizardPageComputers.Controls.Add(this.headerSelectComputers);
            resources.ApplyResources(this.wizardPageComputers, "wizardPageComputers");
            this.wizardPageComputers.IsFinishPage = false;
            this.wizardPageComputers.Name = "wizardPageComputers";
            this.wizardPageComputers.CloseFromNext += new CommonUtils.Wizard.PageEventHandler(this.wizardPageComputers_CloseFromNext);
            // 
            // panelComputers
            // 
            this.panelComputers.Controls.Add(this.lvComputers);
            this.panelComputers.Controls.Add(this.btnImport);
            this.panelComputers.Controls.Add(this.btnSelect);
            this.panelComputers.Controls.Add(this.btnRemove);
            this.panelComputers.Controls.Add(this.btnAdd);
            this.panelComputers.Controls.Add(this.edComputer);
            this.panelComputers.Controls.Add(this.lblAddComputers);
            resources.ApplyResources(this.panelComputers, "panelComputers");
            this.panelComputers.Name = "panelComputers";
            // 
            // lvComputers
            // 
            this.lvComputers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.lvComputers.FullRowSelect = true;
            this.lvComputers.HideSelection = false;
            resources.ApplyResources(this.lvComputers, "lvComputers");
            this.lvComputers.Name = "lvComputers";
            this.lvComputers.SmallImageList = this.imageList;
            this.lvComputers.UseCompatibleStateImageBehavior = false;
            this.lvComputers.View = System.Windows.Forms.View.Details;
            this.lvComputers.VirtualMode = true;
            this.lvComputers.SelectedIndexChanged += new System.EventHandler(this.lvComputers_SelectedIndexChanged);
            this.lvComputers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvComputers_KeyDown);
            this.lvComputers.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.lvComputers_RetrieveVirtualItem);
            this.lvComputers.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvComputers_ItemSelectionChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "folder16.ico");
            this.imageList.Images.SetKeyName(1, "profilewin16.ico");
            this.imageList.Images.SetKeyName(2, "Pluginw3c16.ico");
            this.imageList.Images.SetKeyName(3, "PluginSyslog16.ico");
            this.imageList.Images.SetKeyName(4, "evt.ico");
            this.imageList.Images.SetKeyName(5, "XP.ico");
            // 
            // btnImport
            // 
            resources.ApplyResources(this.btnImport, "btnImport");
            this.btnImport.Name = "btnImport";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnSelect
            // 
            resources.ApplyResources(this.btnSelect, "btnSelect");
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // edComputer
            // 
            resources.ApplyResources(this.edComputer, "edComputer");
            this.edComputer.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.edComputer.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.edComputer.Name = "edComputer";
            this.edComputer.Enter += new System.EventHandler(this.edComputer_Enter);
            this.edComputer.Leave += new System.EventHandler(this.edComputer_Leave);
            this.edComputer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edComputer_KeyPress);
            this.edComputer.TextChanged += new System.EventHandler(this.edComputer_TextChanged);
            // 
            // lblAddComputers
            // 
            resources.ApplyResources(this.lblAddComputers, "lblAddComputers");
            this.lblAddComputers.Name = "lblAddComputers";
            // 
            // headerSelectComputers
            // 
            this.headerSelectComputers.BackColor = System.Drawing.SystemColors.Control;
            this.headerSelectComputers.CausesValidation = false;
            resources.ApplyResources(this.headerSelectComputers, "headerSelectComputers");
            this.headerSelectComputers.Image = ((System.Drawing.Image)(resources.GetObject("headerSelectComputers.Image")));
            this.headerSelectComputers.Name = "headerSelectComputers";
            this.headerSelectComputers.TabStop = false;
            // 
            // imageListStates
            // 
            this.imageListStates.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStates.ImageStream")));
            this.imageListStates.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListStates.Images.SetKeyName(0, "Uncheck.ico");
            this.imageListStates.Images.SetKeyName(1, "check.ico");
            this.imageListStates.Images.SetKeyName(2, "MiddleCheck.ico");
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "*.txt";
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.ShowReadOnly = true;
            // 
            // backgroundWorkerComputers
            // 
            this.backgroundWorkerComputers.WorkerReportsProgress = true;
            this.backgroundWorkerComputers.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerComputers_DoWork);
            this.backgroundWorkerComputers.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerComputers_RunWorkerCompleted);
            this.backgroundWorkerComputers.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerComputers_ProgressChanged);
            // 
            // NewComputerWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.wizard);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewComputerWizard";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NewComputerWizard_FormClosing);
            this.Load += new System.EventHandler(this.NewComputerWizard_Load);
            this.wizard.ResumeLayout(false);
            this.wizardPageComputers.ResumeLayout(false);
            this.panelComputers.ResumeLayout(false);
            this.panelComputers.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private void NewComputerWizard_Load(object sender, System.EventArgs e)
		{
			// The Enter key means Next here. edComputer_Enter and edComputer_Leave swap it to Add
			// while the text box has focus.
			this.AcceptButton = wizard.btnNext;
			this.CancelButton = wizard.btnCancel;

            this.ActiveControl = this.edComputer;

			this.wizard.NextEnabled = true;
			this.wizard.BackEnabled = false;
			this.wizard.CancelEnabled = true;

            EnableComputersPage(true);
            LoadComputersPage();
        }
        #region Computers Page

        private void LoadComputersPage()
        {
            // Resets the list, the view size and the text box together, so the page starts empty.
            this.computers.Clear();
            this.lvComputers.VirtualListSize = 0;
            this.edComputer.Clear();
            
            this.UpdateComputersPage();
        }

        private bool ValidateComputersPage()
        {
            // In virtual mode this count is the VirtualListSize, so it tracks the computers list.
            if (this.lvComputers.Items.Count == 0)
            {
                MsgBox.Show(Properties.Resources.ComputersListEmpty, 
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Exclamation);
                this.edComputer.Focus();
                return false;
            }

            if (!this.ValidateComputersLicense())
            {
                return false;
            }
            return true;
        }

        private bool ValidateComputersLicense()
        {
            // Adds the already stored computers to every pending name, including names SaveData
            // will later skip as already stored. For example, 45 stored plus 6 pending against a
            // licence of 50 gives 51, which is rejected.
            int computerCount = this.CrmiComputersManager.GetAllComputers().Count;
            int licensedCount = GetLicensedComputersCount();
            if (computerCount + this.computers.Count > licensedCount)
            {
                MsgBox.Show(string.Format(Properties.Resources.LicenseLimit, licensedCount),
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Exclamation);
                this.edComputer.Focus();
                return false;
            }
            return true;
        }

        private void SaveData()
        {
            bool computersAdded = true;
            selmcrmi.ComputersSettings.ComputerInfo computer;
            int added = 0;
            int computersNotAdded = 0;
            string notAdded = "";

            // Cleared so the Ids describe only this run.
            this.ComputersIds.Clear();
            
            foreach (string computerName in this.Computers)
            {
                // Counts every name, skipped or not, so the progress percentage follows the
                // position in the list. For example, a new third name out of 4 reports 3*100/4 =
                // 75.
                added++;
                computer = CrmiComputersManager.GetComputerByName(computerName);
                if (computer == null)
                {
                    computer = new selmcrmi.ComputersSettings.ComputerInfo();
                    
                    computer.Enabled = true;
                    computer.Name = computerName;
                    computer.InheritCredentials = true;
                    computer.WindowsEventsInheritSettings = true;
                    computer.WindowsArchiveAllEvents = true;
                    computer.W3cInheritSettings = true;
                    computer.W3cArchiveAll = true;
                    computer.SyslogInheritSettings = true;
                    computer.SyslogArchiveAll = true;
                    computer.SyslogProcessEvents = true;
                            
                    computer.Profiles = new List<int>();
                    computer.GroupId = this.GroupId;
                    CrmiComputersManager.AddComputer(computer);
                    // The Id is read from the record fetched back by name after AddComputer.
                    computer = CrmiComputersManager.GetComputerByName(computerName);
                    this.ComputersIds.Add(computer.Id);

                    this.backgroundWorkerComputers.ReportProgress(added * 100 / this.Computers.Count);
                }
                else
                {
                    computersAdded = false;
                    // Only the first seven skipped names are listed, each uppercased and prefixed
                    // by ", ". The eighth adds ",... " and the rest are dropped, so 9 skipped
                    // names show 7 names followed by the ellipsis.
                    if (computersNotAdded < 7)
                    {
                        notAdded += ", " + computerName.ToUpper();
                    }
                    else
                        if (computersNotAdded == 7)
                        {
                            notAdded += ",... ";
                        }
                    computersNotAdded++;
                }
            }

            if (!computersAdded)
            {
                // Strips the comma that precedes the first name.
                notAdded = notAdded.Trim(",".ToCharArray());
                DelegateNotifyComputersNotAdded dl = new DelegateNotifyComputersNotAdded(NotifyComputersNotAdded);
                // Invoke runs the message box on the UI thread and holds the worker until it
                // returns.
                this.Invoke(dl, notAdded);
            }
        }

        private void NotifyComputersNotAdded(string computers)
        {
            MsgBox.Show(Properties.Resources.ComputersAlreadyMonitored + "\n\n" + computers, 
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Asterisk);
        }

        private void UpdateComputersPage()
        {
            // Add needs non-blank text and Remove needs a selection.
            this.btnAdd.Enabled = this.edComputer.Text.Trim().Length > 0;
            this.btnRemove.Enabled = this.lvComputers.SelectedIndices.Count > 0;
        }

        /// <summary>
        /// Trims the text, then keeps only the characters IsValidChar accepts with suppressShift
        /// on. For example, "pc-01; x" becomes "pc-01x".
        /// </summary>
        private string GetValidString(string Value)
        {
            Value = Value.Trim();
            string result = "";
            for (int i = 0; i < Value.Length; i++)
            {
                if (IsValidChar(Value[i], true))
                {
                    result = result + Value[i];
                }
            }
            return result;
        }

        /// <summary>
        /// Rejects the listed punctuation and space. With suppressShift off, codes 0 to 31 pass,
        /// which lets control keys such as Backspace (8) through KeyPress. With it on, they are
        /// dropped.
        /// </summary>
        private bool IsValidChar(int Value, bool suppressShift)
        {
            string invalidChars = "`~!@#$^&*()=+[]{}\\|;:'\",<>/?% ";
            if (suppressShift && (Value <= 31))
            {
                return false;
            }
            for (int i = 0; i < invalidChars.Length; i++)
            {
                if (invalidChars[i] == Value)
                {
                    return false;
                }
            }
            return true;
        }

        private void RebuidComputersAutoComplete()
        {
            // Rebuilt from scratch, so names from a reloaded or edited domains list replace the
            // old ones.
            this.edComputer.AutoCompleteCustomSource.Clear();
            List<Computer> computers = domains.GetAllComputers();
            foreach (Computer c in computers)
            {
                this.edComputer.AutoCompleteCustomSource.Add(c.Name);
            }
        }

        private void EnableComputersPage(bool enable)
        {
            // While saving, the panel, Next and Cancel are all disabled and the header shows the
            // wait title.
            this.panelComputers.Enabled = enable;
            this.wizard.NextEnabled = enable;
            this.wizard.CancelEnabled = enable;
            if (enable)
            {
                headerSelectComputers.Title = global::Computers.Properties.Resources.SelectComputers;
            }
            else
            {
                headerSelectComputers.Title = global::Computers.Properties.Resources.PleaseWait;
            }
        }

        private int GetLicensedComputersCount()
        {
            // The allowed count comes from the stored licence key.
            selmcrmi.Licensing lic = new selmcrmi.Licensing();
            General.LicenseValidator lv = new General.LicenseValidator(lic.LicenseKey);
            return lv.ComputersAllowed;
        }

        #endregion

        #region Public Properties

        public List<string> Computers
        {
            get { return this.computers; }
        }

        public List<int> Profiles
        {
            get 
            { 
                return null;
            }
        }

        public selmcrmi.ComputersSettings.ComputersManager CrmiComputersManager
        {
            get { return crmiComputersManager; }
            set { crmiComputersManager = value;}
        }

        public int GroupId
        {
            get { return groupId; }
            set { groupId = value;}
        }

        /// <summary>
        /// Created on first read, so the getter never returns null unless a caller sets it to null.
        /// </summary>
        public List<int> ComputersIds
        {
            get 
            {
                if (computersIds == null)
                {
                    computersIds = new List<int>();
                }
                return computersIds;
            }
            set { computersIds = value;}
        }

        #endregion

        #region UI events

        private bool FindComputerPredicate(string computer)
        {
            // Compares case-insensitively, so "PC1" and "pc1" count as the same computer.
            return String.Compare(computerToFind, computer, true) == 0;
        }

        // Computers Page
        private void btnAdd_Click(object sender, System.EventArgs e)
		{
            if (this.edComputer.Text.Trim().Length > 0)
            {
                // The trimmed text is both the search key and the name stored.
                this.computerToFind = this.edComputer.Text.Trim();
                int result = -1;
                result = computers.FindIndex(FindComputerPredicate);
                // A name already in the list is selected and scrolled into view instead of being
                // added twice.
                if (result > -1)
                {
                    lvComputers.SelectedIndices.Clear();
                    lvComputers.SelectedIndices.Add(result);
                    lvComputers.EnsureVisible(result);
                }
                else
                {
                    this.computers.Add(this.computerToFind);
                    this.lvComputers.VirtualListSize = this.computers.Count;
                }
                // Keeps the text selected in the focused box, so the next name typed replaces it.
                this.edComputer.SelectAll();
                this.edComputer.Focus();
            }
        }

        private void lvComputers_RetrieveVirtualItem(object sender, System.Windows.Forms.RetrieveVirtualItemEventArgs e)
        {
            e.Item = new ListViewItem(this.computers[e.ItemIndex]);
            // Index 5 is the "XP.ico" image of imageList.
            e.Item.ImageIndex = 5;
        }

        private void wizardPageComputers_CloseFromNext(object sender, PageEventArgs e)
        {
            this.validationError = false;
            if (!this.ValidateComputersPage())
            {
                // Pointing e.Page back at this page keeps the wizard on it.
                e.Page = this.wizardPageComputers;
                this.validationError = true;
                return;
            }

            // SaveData runs on the worker. The page is disabled and the wait cursor stays until
            // RunWorkerCompleted.
            this.backgroundWorkerComputers.RunWorkerAsync();
            this.EnableComputersPage(false);
            this.UseWaitCursor = true;
        }

        private void btnSelect_Click(object sender, System.EventArgs e)
        {
            // configure domain controller
            selmcrmi.GlobalConfig gsc = new selmcrmi.GlobalConfig();
            string filePath = gsc.DataFolder + @"\toolcfg_computers.xml";

            DSelectComputers dlg = new DSelectComputers();
            // The dialog shares this Domains object, so edits made in it are saved below and show
            // up in the autocomplete.
            dlg.Domains = this.domains;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                int result;
                foreach (string s in dlg.SelectedComputers)
                {
                    this.computerToFind = s;
                    result = computers.FindIndex(FindComputerPredicate);
                    // Only names not already listed, compared case-insensitively, are added.
                    if (result < 0)
                    {
                        this.computers.Add(s);
                    }
                }
                this.lvComputers.VirtualListSize = this.computers.Count;
            }

            // The domains file is written whether the dialog returned OK or not.
            dlg.Domains.SaveToFile(filePath);

            this.RebuidComputersAutoComplete();
        }

        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            // Removes from the last selected index backwards. While the indices ascend, each
            // removal leaves the lower indices still pointing at the same names.
            for (int i = this.lvComputers.SelectedIndices.Count - 1; i >= 0; i--)
            {
                this.computers.RemoveAt(this.lvComputers.SelectedIndices[i]);
            }
            this.lvComputers.VirtualListSize = this.computers.Count;
            this.UpdateComputersPage();
        }

        private void btnImport_Click(object sender, System.EventArgs e)
        {
            if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(this.openFileDialog.FileName))
                {
                    string line;
                    string[] testSplit;
                    int result;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Each line is cleaned first and accepted only if something remains and it
                        // forms a single token. Duplicates are skipped case-insensitively.
                        line = GetValidString(line);
                        testSplit = line.Trim().Split(" ,/;".ToCharArray());
                        if ((line.Trim().Length > 0) && (testSplit.Length == 1))
                        {
                            this.computerToFind = line;
                            result = computers.FindIndex(FindComputerPredicate);
                            if (result < 0)
                            {
                                this.computers.Add(line);
                            }
                        }
                    }
                    // Set once after the whole file, rather than per line.
                    this.lvComputers.VirtualListSize = this.computers.Count;
                }
            }
        }

        private void edComputer_TextChanged(object sender, System.EventArgs e)
        {
            UpdateComputersPage();
        }

        private void lvComputers_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.UpdateComputersPage();
        }

        private void lvComputers_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            this.UpdateComputersPage();
        }

        private void lvComputers_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // Delete acts like the Remove button. The handler does not read its arguments, so
                // null is passed.
                this.btnRemove_Click(sender, null);
                return;
            }
            if ((e.KeyCode == Keys.A) && (e.Control))
            {
                // Ctrl+A selects every row by index, because the virtual list has no item objects
                // to select.
                for (int i = 0; i < this.lvComputers.VirtualListSize; i++)
                {
                    this.lvComputers.SelectedIndices.Add(i);
                }
            }
        }

        // Worker's events
        private void backgroundWorkerComputers_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs on the worker thread. An exception ends up in e.Error of RunWorkerCompleted.
            SaveData();
        }

        private void backgroundWorkerComputers_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
        }

        private void backgroundWorkerComputers_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            this.UseWaitCursor = false;
            if (e.Error != null)
            {
                MsgBox.Show(e.Error.Message,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Error);
                // The wizard stays open only when nothing was stored; computers already stored
                // close it with OK, so the page queues and lists them.
                if (this.ComputersIds.Count == 0)
                {
                    this.EnableComputersPage(true);
                    return;
                }
            }
            // Reached after success, or after an error once at least one computer was stored.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void NewComputerWizard_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Closing is refused while the save is still running.
            if (this.backgroundWorkerComputers.IsBusy)
            {
                e.Cancel = true;
            }
            if (this.validationError)
            {
                this.validationError = false;
                e.Cancel = true;
            }
        }

        private void edComputer_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!IsValidChar(e.KeyChar, false))
            {
                // Marking the key handled drops the rejected character from the text box, and the
                // beep signals it.
                e.Handled = true;
                MsgBox.MessageBeep(int.MaxValue);
            }
        }

        private void edComputer_Enter(object sender, EventArgs e)
        {
            // While the text box has focus, Enter adds the typed name instead of moving to the
            // next page.
            this.AcceptButton = this.btnAdd;
        }

        private void edComputer_Leave(object sender, EventArgs e)
        {
            this.AcceptButton = this.wizard.btnNext;
        }

        #endregion
    }
}
