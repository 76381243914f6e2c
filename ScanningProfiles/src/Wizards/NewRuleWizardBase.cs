/*
 * Runs four pages in this order: welcome, event occurrence, actions, finish. Leaving the welcome
 * page is refused for an empty name or for a name that a rule of Rule.ProfileId already has,
 * compared without case. Finish calls the virtual Save to fill the rule, with its name and the
 * action profile of the chosen classification, and then adds the rule through RulesManager. The
 * classification box and the classifications array match by position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Wizard;
using ScanningProfiles.Properties;
using selmcrmi;
using selmcrmi.ProfilesSettings;

namespace ScanningProfiles.Wizards
{
    /// <summary>
    /// The pages every new-rule wizard shares: welcome (the rule's name), event occurrence (the
    /// classification of the events the rule matches), actions (what that classification does)
    /// and finish. A derived wizard inserts its own pages after the welcome page and adds its
    /// parts of the rule in Save. Finish saves the rule and stores it under Rule.ProfileId.
    /// </summary>
    public class NewRuleWizardBase : Form
    {
        /// <summary>The default action profiles a rule can classify its events as.</summary>
        private static readonly string[] classifications = { "<!Critical!>", "<!High!>", "<!Medium!>", "<!Low!>", "<!Noise!>" };

        protected Wizard wizard;
        protected WizardPage wizardPageWelcome;
        protected WizardPage wizardPageEventOccurance;
        protected WizardPage wizardPageActions;
        protected WizardPage wizardPageFinish;
        private TextBox edRuleName;
        /// <summary>
        /// Its SelectedIndex indexes the classifications array, so both must keep the same five
        /// entries in the same order.
        /// </summary>
        private ComboBox cbClassification;
        private ActionsControl actionsControl;

        /// <summary>
        /// Created with the form; the caller sets ProfileId and reads the rule after Finish.
        /// </summary>
        private RulesSettings.Rule rule = new RulesSettings.Rule();
        private FiltersSettings filtersSettings = new FiltersSettings();

        public NewRuleWizardBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The rule being created; the caller sets its ProfileId before showing the wizard.
        /// </summary>
        public RulesSettings.Rule Rule
        {
            get { return rule; }
        }

        /// <summary>
        /// The filters store, where derived wizards keep the filter of the rule.
        /// </summary>
        protected FiltersSettings FiltersSettings
        {
            get { return filtersSettings; }
        }

        protected virtual void Save()
        {
            SaveGeneral();
            ActionProfile profile = SelectedActionProfile();
            // When no action profile has that name, the rule stores 0.
            Rule.ActionProfileId = profile != null ? profile.Id : 0;
        }

        protected virtual void SaveGeneral()
        {
            // Trimmed the same way as in the welcome check, so the stored name is the one that was
            // checked.
            Rule.Name = edRuleName.Text.Trim();
        }

        /// <summary>
        /// Shows the actions of the chosen classification.
        /// </summary>
        public void UpdateActionsPage()
        {
            ActionProfile profile = SelectedActionProfile();
            if (profile != null)
                actionsControl.Initialize(profile, cbClassification.SelectedIndex >= 3);
        }

        private ActionProfile SelectedActionProfile()
        {
            // For example, index 2 looks up "<!Medium!>".
            return new ProfilesManager().GetActionProfileByName(classifications[cbClassification.SelectedIndex]);
        }

        private void wizardPageWelcome_CloseFromNext(object sender, PageEventArgs e)
        {
            string name = edRuleName.Text.Trim();
            string message = null;
            if (name.Length == 0)
                message = Resources.InvalidRuleName;
            else if (new RulesSettings.RulesManager().GetRules(Rule.ProfileId).Exists(delegate(RulesSettings.Rule r) { return String.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase); }))
                message = Resources.RuleExists;
            if (message != null)
            {
                MsgBox.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                edRuleName.Focus();
                // Setting e.Page to the welcome page keeps the wizard on it.
                e.Page = wizardPageWelcome;
            }
        }

        private void wizardPageFinish_CloseFromNext(object sender, PageEventArgs e)
        {
            // Save runs first so the stored rule has its name, action profile and any parts a
            // derived wizard adds.
            Save();
            new RulesSettings.RulesManager().AddRule(Rule);
        }

        private static WizardPage NewPage(string title, string text, Control[] controls)
        {
            Header header = new Header();
            header.Title = title;
            header.Text = text;
            header.Image = Resources.ieframe48;
            WizardPage page = new WizardPage();
            page.Controls.AddRange(controls);
            // The header is added after the page's own controls.
            page.Controls.Add(header);
            return page;
        }

        private static Label NewLabel(string text, int top)
        {
            Label label = new Label();
            label.SetBounds(24, top, 430, 16);
            label.Text = text;
            return label;
        }

        /// <summary>
        /// The name box and the classification box share a position because they sit on different
        /// pages. The actions control is disabled, so it only shows the actions.
        /// </summary>
        private void InitializeComponent()
        {
            this.wizard = new Wizard();
            this.edRuleName = new TextBox();
            this.cbClassification = new ComboBox();
            this.actionsControl = new ActionsControl();
            this.wizard.Name = "wizard";
            this.edRuleName.Name = "edRuleName";
            this.cbClassification.Name = "cbClassification";
            this.edRuleName.SetBounds(24, 100, 300, 20);
            this.cbClassification.SetBounds(24, 100, 160, 21);
            this.cbClassification.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbClassification.Items.AddRange(new object[] { Resources.ImportanceCritical, Resources.ImportanceHigh, Resources.ImportanceMedium, Resources.ImportanceLow, Resources.ImportanceNoise });
            this.cbClassification.SelectedIndex = 0;
            this.actionsControl.SetBounds(24, 76, 430, 260);
            this.actionsControl.Enabled = false;

            this.wizardPageWelcome = NewPage("Welcome to the New Rule Wizard", "This wizard creates a rule of the selected profile.",
                new Control[] { NewLabel("Rule name:", 80), edRuleName });
            this.wizardPageEventOccurance = NewPage("Event Occurrence", "Choose how the events that match the rule are classified.",
                new Control[] { NewLabel("Classify the events as:", 80), cbClassification });
            this.wizardPageActions = NewPage("Actions", "These are the actions of the chosen classification; change them under Configurations, Default Classification Actions.",
                new Control[] { actionsControl });
            this.wizardPageFinish = NewPage("Completing the New Rule Wizard", "Click Finish to create the rule.", new Control[0]);
            this.wizardPageFinish.IsFinishPage = true;
            this.wizardPageWelcome.CloseFromNext += new PageEventHandler(this.wizardPageWelcome_CloseFromNext);
            this.wizardPageFinish.CloseFromNext += new PageEventHandler(this.wizardPageFinish_CloseFromNext);

            this.wizard.Dock = DockStyle.Fill;
            this.wizard.Controls.AddRange(new Control[] { wizardPageWelcome, wizardPageEventOccurance, wizardPageActions, wizardPageFinish });
            this.wizard.Pages.AddRange(new WizardPage[] { wizardPageWelcome, wizardPageEventOccurance, wizardPageActions, wizardPageFinish });
            this.Controls.Add(this.wizard);
            this.ClientSize = new Size(480, 400);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "New Rule";
        }
    }
}
