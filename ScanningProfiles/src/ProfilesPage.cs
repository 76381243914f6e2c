/*
 * Shows profile folders as top tree nodes and their profiles as child nodes; each node's Tag holds
 * the folder or profile object. Every selection of the page rebuilds the tree and then the rule
 * list. Each node selection reloads the rules of that node's profile, while a folder node clears
 * them. The new-rule link is on only for a Windows profile, and the rules are reloaded after the
 * wizard ends with OK.
 */
using System;
using System.Windows.Forms;
using CalvaTro;
using CalvaTro.UI;
using ScanningProfiles.Properties;
using ScanningProfiles.Wizards;
using selmcrmi;
using selmcrmi.ProfilesSettings;

namespace ScanningProfiles
{
    /// <summary>
    /// The scanning profiles page: the profile folders with their profiles, the rules of the
    /// selected profile, and "New Windows rule..." that runs the rule wizard on a Windows profile.
    /// </summary>
    [Page]
    public class ProfilesPage : PageControl
    {
        private ActionsNavigationPanel navCommonTasks;
        private ActionLinkLabel actionNewWindowsRule;
        private TreeView tvProfiles;
        private Splitter splitterRules;
        private ListView lvRules;

        public ProfilesPage()
        {
            InitializeComponent();
        }

        public override void OnSelect()
        {
            base.OnSelect();
            LoadProfiles();
        }

        private void LoadProfiles()
        {
            tvProfiles.Nodes.Clear();
            ProfilesManager profiles = new ProfilesManager();
            foreach (ProfileFolder folder in profiles.GetProfileFolders())
            {
                TreeNode node = tvProfiles.Nodes.Add(folder.Name);
                node.Tag = folder;
                foreach (Profile profile in profiles.GetProfiles(folder.Id))
                    node.Nodes.Add(profile.Name).Tag = profile;
                node.Expand();
            }
            // Fills the rule list and sets the link for the selection as it stands after the
            // rebuild.
            LoadRules();
        }

        private Profile SelectedProfile
        {
            // Folder nodes carry a ProfileFolder, so the cast gives null for them.
            get { return tvProfiles.SelectedNode != null ? tvProfiles.SelectedNode.Tag as Profile : null; }
        }

        private void LoadRules()
        {
            lvRules.Items.Clear();
            Profile profile = SelectedProfile;
            // This check means the link can only be clicked with a profile selected, and
            // SelectedProfile.Id below relies on that.
            actionNewWindowsRule.Enabled = profile != null && profile.Type == ProfileType.Windows;
            if (profile == null)
                return;
            foreach (RulesSettings.Rule rule in new RulesSettings.RulesManager().GetRules(profile.Id))
                lvRules.Items.Add(rule.Name).SubItems.Add(rule.Type == RulesSettings.RuleType.WindowsEvents ? Resources.TypeWindows : "");
        }

        private void actionNewWindowsRule_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (NewWindowsRuleWizard wizard = new NewWindowsRuleWizard())
            {
                // Must be set before ShowDialog, because the welcome page checks the rule name
                // against the rules of this profile.
                wizard.Rule.ProfileId = SelectedProfile.Id;
                if (wizard.ShowDialog(this) == DialogResult.OK)
                    LoadRules();
            }
        }

        private void InitializeComponent()
        {
            this.navCommonTasks = new ActionsNavigationPanel();
            this.actionNewWindowsRule = new ActionLinkLabel();
            this.tvProfiles = new TreeView();
            this.splitterRules = new Splitter();
            this.lvRules = new ListView();
            this.SuspendLayout();

            this.actionNewWindowsRule.Text = "New Windows rule...";
            this.actionNewWindowsRule.Enabled = false;
            this.actionNewWindowsRule.LinkClicked += new LinkLabelLinkClickedEventHandler(this.actionNewWindowsRule_LinkClicked);
            this.navCommonTasks.Title = "Common Tasks:";
            this.navCommonTasks.ActionsList.Add(this.actionNewWindowsRule);
            this.navigationControl.Controls.Add(this.navCommonTasks);
            this.navigationControl.Controls.SetChildIndex(this.navCommonTasks, 0);

            this.tvProfiles.Dock = DockStyle.Left;
            this.tvProfiles.Width = 220;
            this.tvProfiles.HideSelection = false;
            this.tvProfiles.AfterSelect += delegate { LoadRules(); };
            this.splitterRules.Dock = DockStyle.Left;
            this.lvRules.Dock = DockStyle.Fill;
            this.lvRules.View = View.Details;
            this.lvRules.FullRowSelect = true;
            this.lvRules.Columns.Add("Rule", 240);
            this.lvRules.Columns.Add("Type", 120);
            this.panelPageContent.Controls.Add(this.lvRules);
            this.panelPageContent.Controls.Add(this.splitterRules);
            this.panelPageContent.Controls.Add(this.tvProfiles);

            this.Caption = "Scanning Profiles";
            this.Name = "ProfilesPage";
            this.ResumeLayout(false);
        }
    }
}
