/*
 * Builds a rule that watches native Windows event logs, on top of a generic new-rule wizard. At
 * load, two pages are moved so that they come right after the first page: one picks log tables,
 * and one sets the event conditions. Each page checks its input when the user presses Next and
 * keeps the wizard on that page if the check fails. Save first runs the base save, then stores the
 * ids of the checked logs and a serialized condition on Rule. It then parses the same inputs into
 * a filter that is added or updated through FiltersSettings.
 */
namespace ScanningProfiles.Wizards
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using CommonUtils;
    using CommonUtils.Wizard;
    using ConfigCustomLogs;
    using GarreNo;
    using ScanningProfiles.Properties;
    using selmcrmi;
    using selmcrmi.DbStructure;

    /// <summary>
    /// This wizard handles creating a custom rule based on native log monitoring.
    /// </summary>
    public class NewWindowsRuleWizard : NewRuleWizardBase
    {
        #region Variables

        private IContainer components = null;

        private WizardPage wizardPageLogs;
        private WizardPage wizardPageConditions;
        private Header header2;
        private Label label3;
        private ListView lvLogs;
        private ImageList imageList;
        private Header header3;
        private Button btnAdvancedConditions;
        private Label label4;
        protected internal TextBox edEvents;
        private Button btnSelectEvents;
        protected internal ListView lvEventTypes;
        private Label lblEventType;
        private Label lblUser;
        private Label lblCategory;
        protected internal TextBox edUser;
        private Label lblSource;
        private TextBox edCategory;
        private TextBox edSource;
        private Button btnAddCustom;
        /// <summary>
        /// Stays null until the advanced conditions dialog returns OK. It is passed unchanged to
        /// both the serialized condition and the parser, and ValidateConditionsPage treats null and
        /// empty alike.
        /// </summary>
        private List<WindowsFilterLine> extendedFilters;
        /// <summary>
        /// Reset to false on Load and set to true once btnAddCustom_Click has registered a custom
        /// log.
        /// </summary>
        private bool customLogAdded;

        #endregion



        #region Constructor

        public NewWindowsRuleWizard()
            : base()
        {
            InitializeComponent();
        }

        #endregion


        
        #region Methods

        /// <summary>
        /// Removing before inserting prevents the same page from being listed twice. Inserting at 1
        /// and 2 puts both pages after whatever sits at index 0, whatever order InitializeComponent
        /// added them in.
        /// </summary>
        private void NewWindowsRuleWizard_Load(object sender, EventArgs e)
        {
            // Remove generic monitoring related pages
            wizard.Pages.Remove(wizardPageLogs);
            wizard.Pages.Remove(wizardPageConditions);

            // Insert specific pages for windows
            wizard.Pages.Insert(1, wizardPageLogs);
            wizard.Pages.Insert(2, wizardPageConditions);

            // Move to the first custom page
            wizard.NextTo(wizardPageWelcome);

            CustomLogAdded = false;
        }

        public bool CustomLogAdded
        {
            get { return customLogAdded; }
            set { customLogAdded = value; }
        }

        protected override void Save()
        {
            // The base save runs first, so the Rule fields it sets are in place before the log
            // ids, Tag and filter are written.
            base.Save();

            SaveLogsPage();
            SaveConditionsPage();
        }

        protected void SaveLogsPage()
        {
            // Replaces the stored list of log ids outright; any earlier selection on Rule is not
            // merged.
            Rule.EventsLogs = GetSelectedLogs();
        }

        protected void SaveConditionsPage()
        {
            WindowsRuleCondition condition = new WindowsRuleCondition();
            condition.EventIds = this.edEvents.Text;
            condition.Users = this.edUser.Text;
            condition.Category = this.edCategory.Text;
            condition.Source = this.edSource.Text;
            // The five event types are read by position, so the order of the lvEventTypes items
            // loaded in InitializeComponent fixes which flag each checkbox sets. A list with fewer
            // than five items would throw here.
            condition.Type = new EventTypes(lvEventTypes.Items[0].Checked, lvEventTypes.Items[1].Checked, lvEventTypes.Items[2].Checked, lvEventTypes.Items[3].Checked, lvEventTypes.Items[4].Checked);
            condition.ExtendedFilters = extendedFilters;
            // The condition keeps the text boxes exactly as typed, untrimmed, while
            // SaveConditionFilters trims each value before parsing.
            Rule.Tag = RuleCondition.Serialize(condition, typeof(WindowsRuleCondition));

            // Runs after Rule.Tag is set; a failure in it is caught inside and does not undo the
            // Tag or log ids.
            this.SaveConditionFilters();
        }

        protected override void SaveGeneral()
        {
            base.SaveGeneral();
            Rule.Type = RulesSettings.RuleType.WindowsEvents;
        }

        /// <summary>
        /// Save the filters for the Windows Events monitoring.
        /// </summary>
        private void SaveConditionFilters()
        {
            // Create a new filtering condition
            try
            {
                WindowsEventsParser parser = new WindowsEventsParser();
                parser.AddEvents(this.edEvents.Text.Trim());
                parser.AddCategories(this.edCategory.Text.Trim());
                parser.AddSources(this.edSource.Text.Trim());
                parser.AddUsers(this.edUser.Text.Trim());
                parser.AddEventTypes(new EventTypes(lvEventTypes.Items[0].Checked, lvEventTypes.Items[1].Checked, lvEventTypes.Items[2].Checked, lvEventTypes.Items[3].Checked, lvEventTypes.Items[4].Checked));
                parser.AddExtended(extendedFilters);
                // Rule.Filter picks the branch. When it is null, the new filter is added and its
                // Id is written to Rule.FilterId; otherwise the existing filter is updated in
                // place.
                FiltersSettings.Filter filter = parser.GetFilter(Rule.Filter);
                if (Rule.Filter == null)
                {
                    FiltersSettings.AddFilter(filter);
                    Rule.FilterId = filter.Id;
                }
                else
                {
                    FiltersSettings.UpdateFilter(filter);
                }
            }
            catch (Exception e)
            {
                // A failure here is logged and shown to the user but never reaches Save, so the
                // rule is kept without a matching filter.
                LANDETROLog.LogEntry(LANDETROLogType.Error, "Failed to save the filtering conditions " + e.Message);
                MsgBox.Show("Failed to save the filtering conditions " + e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Load the content of the database logs list.
        /// </summary>
        private void LoadLogsList()
        {
            // Only load the page on first display
            if (lvLogs.Items.Count == 0)
            {
                DbStructureInfo dbStructure = new DbStructureInfo();
                // Only tables of LogType.Native are listed, and each item's Tag holds the table
                // id.
                System.Collections.ArrayList logsInfo = dbStructure.GetLogTablesInfo(LogType.Native);
                foreach (LogTableInfo logInfo in logsInfo)
                {
                    AddLogInList(logInfo.DisplayString, logInfo.Id);
                }

                // The first log is checked by default, so the logs page passes validation without
                // any user action.
                if (lvLogs.Items.Count > 0)
                    lvLogs.Items[0].Checked = true;
            }
        }


        /// <summary>
        /// Add a log in the logs list.
        /// </summary>
        /// <param name="name">The name displayed.</param>
        /// <param name="id">The identifier of the table.</param>
        private void AddLogInList(string name, int id)
        {
            // Every item must carry an int Tag, because GetSelectedLogs unboxes it with a direct
            // cast.
            ListViewItem item = lvLogs.Items.Add(name);
            item.ImageIndex = 0;
            item.StateImageIndex = 0;
            item.Tag = id;
        }

        /// <summary>
        /// Return the list of selected logs.
        /// </summary>
        private List<int> GetSelectedLogs()
        {
            List<int> selectedLogs = new List<int>();

            foreach (ListViewItem item in lvLogs.Items)
            {
                if (item.Checked)
                {
                    // Unchecked logs are skipped, so an empty list means nothing is checked;
                    // ValidateLogsPage rejects that case.
                    selectedLogs.Add((int)item.Tag);
                }
            }

            return selectedLogs;
        }

        /// <summary>
        /// Validate the logs list page of the wizard.
        /// </summary>
        /// <returns>True when the page is valid.</returns>
        public bool ValidateLogsPage()
        {
            // Verify that at least one log is selected
            if (GetSelectedLogs().Count == 0)
            {
                MsgBox.Show(Resources.NoLogSelected, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                lvLogs.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validate the conditions page of the wizard.
        /// </summary>
        /// <returns>True when the page is valid.</returns>
        public bool ValidateConditionsPage()
        {
            // Make sure the filters are valid by parsing them
            WindowsEventsParser parser = new WindowsEventsParser();
            // Only the event id list is parsed here. Category, source and user are parsed only at
            // save, where a failure is reported but does not stop the wizard.
            try
            {
                parser.AddEvents(edEvents.Text.Trim());
            }
            catch
            {
                MsgBox.Show(Resources.InvalidEventsList, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                edEvents.Focus();
                return false;
            }
            bool anyEventSelected = false;
            bool allEventSelected = true;
            foreach (ListViewItem item in lvEventTypes.Items)
            {
                if (item.Checked)
                    anyEventSelected = true;
                else
                    allEventSelected = false;
            }
            // Counts the type checkboxes as a filter only when some but not all are checked. For
            // example, two of five checked gives true; all five or none gives false.
            anyEventSelected &= !allEventSelected;

            // Make sure a least one filter is set
            if (edEvents.Text.Trim().Length == 0 &&
                edCategory.Text.Trim().Length == 0 &&
                edSource.Text.Trim().Length == 0 &&
                edUser.Text.Trim().Length == 0 &&
                !anyEventSelected)
            {
                // Extended filters count as a filter too. With none at all, the user is asked to
                // confirm; answering Yes accepts a rule with no filtering.
                if (extendedFilters == null || extendedFilters.Count == 0)
                {
                    if (MsgBox.Show(Resources.NoFiltersConfigured, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    {
                        edEvents.Focus();
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion

        #region Events

        private void wizardPageLogs_ShowFromNext(object sender, System.EventArgs e)
        {
            // Load the list of logs
            LoadLogsList();
        }

        /// <summary>
        /// Setting e.Page back to this page keeps the wizard from moving on after a failed check.
        /// </summary>
        private void wizardPageLogs_CloseFromNext(object sender, CommonUtils.Wizard.PageEventArgs e)
        {
            // Make sure the page is validated. Otherwise, do not close it.
            if (!ValidateLogsPage())
                e.Page = wizardPageLogs;
        }

        /// <summary>
        /// Update the action display if it is inited.
        /// </summary>
        private void wizardPageActions_ShowFromNext(object sender, EventArgs e)
        {
            UpdateActionsPage();
        }

        private void btnSelectEvents_Click(object sender, EventArgs e)
        {
            // The dialog starts with the current text, and Cancel leaves the text box unchanged.
            DSelectEvents dlg = new DSelectEvents();
            dlg.SelectedEvents = edEvents.Text;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.edEvents.Text = dlg.SelectedEvents;
            }
        }

        private void btnAdvancedConditions_Click(object sender, EventArgs e)
        {
            // On OK the field takes whatever list the dialog returns, which may replace the
            // earlier one.
            DWinAdvancedConditions dlg = new DWinAdvancedConditions();
            dlg.ExtendedFilters = this.extendedFilters;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.extendedFilters = dlg.ExtendedFilters;
            }
        }

        private void wizardPageConditions_CloseFromNext(object sender, CommonUtils.Wizard.PageEventArgs e)
        {
            // Make sure the page is validated. Otherwise, do not close it.
            if (!ValidateConditionsPage())
                e.Page = wizardPageConditions;
        }

        private void wizardPageConditions_ShowFromNext(object sender, EventArgs e)
        {
            this.edEvents.Focus();
        }

        private void btnAddCustom_Click(object sender, EventArgs e)
        {
            // This local named wizard hides the inherited wizard field for the rest of the method.
            DNewCustomLog wizard = new DNewCustomLog();
            if (wizard.ShowDialog() == DialogResult.OK)
            {
                DbStructureInfo structureInfo = new DbStructureInfo();
                LogTableInfo logInfo = new LogTableInfo();
                // The display string is left empty and the list shows LogName instead; the id is
                // then looked up by that name after the table info is stored.
                logInfo.DisplayString = String.Empty;
                logInfo.LogName = wizard.LogName;
                logInfo.Type = LogType.Native;
                logInfo.TableName = "CUSTOM_LOGS";
                structureInfo.AddLogTableInfo(logInfo);
                int id = structureInfo.GetLogIdFromName(logInfo.LogName);
                // The new item starts unchecked, so the user must check it for it to be saved with
                // the rule.
                AddLogInList(logInfo.LogName, id);

                this.CustomLogAdded = true;
            }
        }

        #endregion

        /// <summary>
        /// Disposes the component container that owns imageList, then lets the base class release
        /// the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds both custom pages to the wizard and wires their Show and Close events, plus the
        /// actions page's ShowFromNext. It also loads the five event-type items from resources in
        /// the order that SaveConditionsPage and SaveConditionFilters rely on. The two page lists
        /// share imageList, so log items use icon 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewWindowsRuleWizard));
            this.wizardPageLogs = new CommonUtils.Wizard.WizardPage();
            this.btnAddCustom = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.lvLogs = new System.Windows.Forms.ListView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.header2 = new CommonUtils.Wizard.Header();
            this.wizardPageConditions = new CommonUtils.Wizard.WizardPage();
            this.edCategory = new System.Windows.Forms.TextBox();
            this.edSource = new System.Windows.Forms.TextBox();
            this.btnAdvancedConditions = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.edEvents = new System.Windows.Forms.TextBox();
            this.btnSelectEvents = new System.Windows.Forms.Button();
            this.lvEventTypes = new System.Windows.Forms.ListView();
            this.lblEventType = new System.Windows.Forms.Label();
            this.lblUser = new System.Windows.Forms.Label();
            this.lblCategory = new System.Windows.Forms.Label();
            this.edUser = new System.Windows.Forms.TextBox();
            this.lblSource = new System.Windows.Forms.Label();
            this.header3 = new CommonUtils.Wizard.Header();
            this.wizard.SuspendLayout();
            this.wizardPageWelcome.SuspendLayout();
            this.wizardPageLogs.SuspendLayout();
            this.wizardPageConditions.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizard
            // 
            this.wizard.Controls.Add(this.wizardPageConditions);
            this.wizard.Controls.Add(this.wizardPageLogs);
            this.wizard.Pages.AddRange(new CommonUtils.Wizard.WizardPage[] {
            this.wizardPageConditions,
            this.wizardPageLogs});
            this.wizard.Controls.SetChildIndex(this.wizardPageActions, 0);
            this.wizard.Controls.SetChildIndex(this.wizardPageEventOccurance, 0);
            this.wizard.Controls.SetChildIndex(this.wizardPageWelcome, 0);
            this.wizard.Controls.SetChildIndex(this.wizardPageFinish, 0);
            this.wizard.Controls.SetChildIndex(this.wizardPageLogs, 0);
            this.wizard.Controls.SetChildIndex(this.wizardPageConditions, 0);
            // 
            // wizardPageActions
            // 
            this.wizardPageActions.ShowFromNext += new System.EventHandler(this.wizardPageActions_ShowFromNext);
            // 
            // wizardPageLogs
            // 
            this.wizardPageLogs.Controls.Add(this.btnAddCustom);
            this.wizardPageLogs.Controls.Add(this.label3);
            this.wizardPageLogs.Controls.Add(this.lvLogs);
            this.wizardPageLogs.Controls.Add(this.header2);
            resources.ApplyResources(this.wizardPageLogs, "wizardPageLogs");
            this.wizardPageLogs.IsFinishPage = false;
            this.wizardPageLogs.Name = "wizardPageLogs";
            this.wizardPageLogs.CloseFromNext += new CommonUtils.Wizard.PageEventHandler(this.wizardPageLogs_CloseFromNext);
            this.wizardPageLogs.ShowFromNext += new System.EventHandler(this.wizardPageLogs_ShowFromNext);
            // 
            // btnAddCustom
            // 
            resources.ApplyResources(this.btnAddCustom, "btnAddCustom");
            this.btnAddCustom.Name = "btnAddCustom";
            this.btnAddCustom.UseVisualStyleBackColor = true;
            this.btnAddCustom.Click += new System.EventHandler(this.btnAddCustom_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // lvLogs
            // 
            this.lvLogs.CheckBoxes = true;
            resources.ApplyResources(this.lvLogs, "lvLogs");
            this.lvLogs.Name = "lvLogs";
            this.lvLogs.SmallImageList = this.imageList;
            this.lvLogs.UseCompatibleStateImageBehavior = false;
            this.lvLogs.View = System.Windows.Forms.View.List;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "evt.ico");
            this.imageList.Images.SetKeyName(1, "error.ico");
            this.imageList.Images.SetKeyName(2, "warning.ico");
            this.imageList.Images.SetKeyName(3, "Icon19.ico");
            this.imageList.Images.SetKeyName(4, "success.ico");
            this.imageList.Images.SetKeyName(5, "failure.ico");
            // 
            // header2
            // 
            this.header2.BackColor = System.Drawing.SystemColors.Control;
            this.header2.CausesValidation = false;
            resources.ApplyResources(this.header2, "header2");
            this.header2.Image = global::ScanningProfiles.Properties.Resources.ieframe48;
            this.header2.Name = "header2";
            this.header2.TabStop = false;
            // 
            // wizardPageConditions
            // 
            this.wizardPageConditions.Controls.Add(this.edCategory);
            this.wizardPageConditions.Controls.Add(this.edSource);
            this.wizardPageConditions.Controls.Add(this.btnAdvancedConditions);
            this.wizardPageConditions.Controls.Add(this.label4);
            this.wizardPageConditions.Controls.Add(this.edEvents);
            this.wizardPageConditions.Controls.Add(this.btnSelectEvents);
            this.wizardPageConditions.Controls.Add(this.lvEventTypes);
            this.wizardPageConditions.Controls.Add(this.lblEventType);
            this.wizardPageConditions.Controls.Add(this.lblUser);
            this.wizardPageConditions.Controls.Add(this.lblCategory);
            this.wizardPageConditions.Controls.Add(this.edUser);
            this.wizardPageConditions.Controls.Add(this.lblSource);
            this.wizardPageConditions.Controls.Add(this.header3);
            resources.ApplyResources(this.wizardPageConditions, "wizardPageConditions");
            this.wizardPageConditions.IsFinishPage = false;
            this.wizardPageConditions.Name = "wizardPageConditions";
            this.wizardPageConditions.CloseFromNext += new CommonUtils.Wizard.PageEventHandler(this.wizardPageConditions_CloseFromNext);
            this.wizardPageConditions.ShowFromNext += new System.EventHandler(this.wizardPageConditions_ShowFromNext);
            // 
            // edCategory
            // 
            resources.ApplyResources(this.edCategory, "edCategory");
            this.edCategory.Name = "edCategory";
            // 
            // edSource
            // 
            resources.ApplyResources(this.edSource, "edSource");
            this.edSource.Name = "edSource";
            // 
            // btnAdvancedConditions
            // 
            resources.ApplyResources(this.btnAdvancedConditions, "btnAdvancedConditions");
            this.btnAdvancedConditions.Name = "btnAdvancedConditions";
            this.btnAdvancedConditions.UseVisualStyleBackColor = true;
            this.btnAdvancedConditions.Click += new System.EventHandler(this.btnAdvancedConditions_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // edEvents
            // 
            resources.ApplyResources(this.edEvents, "edEvents");
            this.edEvents.Name = "edEvents";
            // 
            // btnSelectEvents
            // 
            resources.ApplyResources(this.btnSelectEvents, "btnSelectEvents");
            this.btnSelectEvents.Name = "btnSelectEvents";
            this.btnSelectEvents.UseVisualStyleBackColor = true;
            this.btnSelectEvents.Click += new System.EventHandler(this.btnSelectEvents_Click);
            // 
            // lvEventTypes
            // 
            this.lvEventTypes.CheckBoxes = true;
            this.lvEventTypes.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("lvEventTypes.Items"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("lvEventTypes.Items1"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("lvEventTypes.Items2"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("lvEventTypes.Items3"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("lvEventTypes.Items4")))});
            resources.ApplyResources(this.lvEventTypes, "lvEventTypes");
            this.lvEventTypes.Name = "lvEventTypes";
            this.lvEventTypes.SmallImageList = this.imageList;
            this.lvEventTypes.UseCompatibleStateImageBehavior = false;
            this.lvEventTypes.View = System.Windows.Forms.View.List;
            // 
            // lblEventType
            // 
            resources.ApplyResources(this.lblEventType, "lblEventType");
            this.lblEventType.Name = "lblEventType";
            // 
            // lblUser
            // 
            resources.ApplyResources(this.lblUser, "lblUser");
            this.lblUser.Name = "lblUser";
            // 
            // lblCategory
            // 
            resources.ApplyResources(this.lblCategory, "lblCategory");
            this.lblCategory.Name = "lblCategory";
            // 
            // edUser
            // 
            resources.ApplyResources(this.edUser, "edUser");
            this.edUser.Name = "edUser";
            // 
            // lblSource
            // 
            resources.ApplyResources(this.lblSource, "lblSource");
            this.lblSource.Name = "lblSource";
            // 
            // header3
            // 
            this.header3.BackColor = System.Drawing.SystemColors.Control;
            this.header3.CausesValidation = false;
            resources.ApplyResources(this.header3, "header3");
            this.header3.Image = global::ScanningProfiles.Properties.Resources.ieframe48;
            this.header3.Name = "header3";
            this.header3.TabStop = false;
            // 
            // NewWindowsRuleWizard
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "NewWindowsRuleWizard";
            this.Load += new System.EventHandler(this.NewWindowsRuleWizard_Load);
            this.wizard.ResumeLayout(false);
            this.wizardPageWelcome.ResumeLayout(false);
            this.wizardPageWelcome.PerformLayout();
            this.wizardPageLogs.ResumeLayout(false);
            this.wizardPageLogs.PerformLayout();
            this.wizardPageConditions.ResumeLayout(false);
            this.wizardPageConditions.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
