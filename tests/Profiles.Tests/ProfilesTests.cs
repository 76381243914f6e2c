/*
 * Drives the Windows rule wizard and the default-actions dialog through their controls in a
 * TempStore, then reads the stored results back through new manager objects. Find looks up
 * controls by name through all nesting levels. CloseNextMessageBox arms a timer that closes the
 * next modal form, so a step that blocks on a message box can return. The rule test turns the
 * stored filter lines back into readable text and compares them with the conditions typed into the
 * wizard.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils.Wizard;
using ConfigDefaultArchiving;
using ScanningProfiles;
using ScanningProfiles.Wizards;
using selmcrmi;
using selmcrmi.ProfilesSettings;
using Selmcrmi.Tests;
using Xunit;

namespace Profiles.Tests
{
    public class ProfilesTests : TempStore
    {
        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Find with true searches nested children as well; indexing [0] throws if no control
            // has that name.
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Closes the message box that the next step shows, so that the step returns.
        /// </summary>
        private static void CloseNextMessageBox(Form owner)
        {
            // The timer stops once it has closed a modal form, so it closes just one box.
            Timer timer = new Timer();
            timer.Interval = 200;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form != owner && form.Modal)
                    {
                        timer.Stop();
                        form.Close();
                        return;
                    }
                }
            };
            timer.Start();
        }

        [Fact]
        public void TheWindowsRuleWizardStoresTheRuleWithTheFilterOfItsCondition()
        {
            using (NewWindowsRuleWizard wizard = new NewWindowsRuleWizard())
            {
                // ProfileId 1 is the profile whose rules are read back below.
                wizard.Rule.ProfileId = 1;
                wizard.Show();
                Wizard pages = Find<Wizard>(wizard, "wizard");
                Find<TextBox>(wizard, "edRuleName").Text = "Logons";
                pages.btnNext.PerformClick();
                // Two Next clicks reach the page that holds the event, source and type fields.
                pages.btnNext.PerformClick();
                Find<TextBox>(wizard, "edEvents").Text = "528, 4624-4625";
                Find<TextBox>(wizard, "edSource").Text = "Security";
                ListView types = Find<ListView>(wizard, "lvEventTypes");
                // Items 3 and 4 of the event type list come back as TYPE 8 and TYPE 16 in the
                // filter.
                types.Items[3].Checked = true;
                types.Items[4].Checked = true;
                // Four more Next clicks run through the remaining pages, and the last one closes
                // the wizard with OK.
                for (int i = 0; i < 4; i++)
                    pages.btnNext.PerformClick();
                Assert.Equal(DialogResult.OK, wizard.DialogResult);
            }

            RulesSettings.Rule rule = Assert.Single(new RulesSettings.RulesManager().GetRules(1));
            Assert.Equal("Logons", rule.Name);
            Assert.Equal(RulesSettings.RuleType.WindowsEvents, rule.Type);
            Assert.Equal(new List<int> { 1 }, rule.EventsLogs);
            Assert.Contains("<Source>Security</Source>", rule.Tag);
            // No action profile was chosen in the wizard, and the rule carries the id of
            // <!Critical!>.
            Assert.Equal(new ProfilesManager().GetActionProfileByName("<!Critical!>").Id, rule.ActionProfileId);
            List<string> lines = new List<string>();
            foreach (FiltersSettings.FilterLine line in new FiltersSettings().GetFilterLines(rule.FilterId).Lines)
            {
                // Each line is rebuilt as brackets, field, operator, value, brackets and link, so
                // it can be compared as text.
                string op = line.FieldOperator == FiltersSettings.FieldOperator.Equal ? "=" : line.FieldOperator == FiltersSettings.FieldOperator.GreaterThan ? ">" : "<";
                string link = line.LineLinkOperator == FiltersSettings.LineLinkOperator.And ? "AND" : "OR";
                lines.Add(new string('(', line.OpenBracketsCount) + line.SqlFieldName + " " + op + " " + line.Value + new string(')', line.ClosedBracketsCount) + " " + link);
            }
            // The list 528, 4624-4625 becomes EVENTID = 528 OR a range written as > 4623 AND <
            // 4626, one outside each end. Each condition group is bracketed, and the groups are
            // joined by AND, including the last line.
            Assert.Equal(new List<string> {
                "(EVENTID = 528 OR", "(EVENTID > 4623 AND", "EVENTID < 4626)) AND",
                "(SOURCE = Security) AND",
                "(TYPE = 8 OR", "TYPE = 16) AND" }, lines);
        }

        [Fact]
        public void TheConditionsPageRejectsABadEventIdList()
        {
            using (NewWindowsRuleWizard wizard = new NewWindowsRuleWizard())
            {
                wizard.Show();
                // A non-number in the list, and a range whose start is above its end, are both
                // refused; each refusal shows a message box.
                foreach (string events in new string[] { "12,abc", "20-10" })
                {
                    Find<TextBox>(wizard, "edEvents").Text = events;
                    CloseNextMessageBox(wizard);
                    // ValidateConditionsPage blocks on the message box, so the timer is armed
                    // before the call.
                    Assert.False(wizard.ValidateConditionsPage());
                }
            }
        }

        [Fact]
        public void DefaultsDialogStoresAChangedActionOfOneProfileAndLeavesTheOthers()
        {
            string before = System.IO.File.ReadAllText(System.IO.Path.Combine(Home, "Data", "actionprofiles.xml"));
            using (DEditDefaults dialog = new DEditDefaults())
            {
                dialog.Show();
                ComboBox profiles = Find<ComboBox>(dialog, "cbProfiles");
                // Index 1 is <!High!> in the stored level order, and its Archive is on before the
                // change.
                profiles.SelectedIndex = 1;
                ActionsControl actions = Find<ActionsControl>(dialog, "actionsControl");
                Assert.True(actions.Archive);
                actions.Archive = false;
                actions.RunFile = true;
                actions.FileToExecute = "/bin/true";
                // Moving to profile 4 before OK still keeps the edits made to profile 1.
                profiles.SelectedIndex = 4;
                Find<Button>(dialog, "btnOK").PerformClick();
            }

            List<ActionProfile> stored = new ProfilesManager().GetConfigActionProfiles();
            Assert.False(stored[1].Archive);
            Assert.True(stored[1].RunFile);
            Assert.Equal("/bin/true", stored[1].RunFilePath);
            // The other profiles keep their stored values: archiving on for 0 and 2 to 4, no run
            // file for 0, and archiving off for the profile at 5.
            Assert.True(stored[0].Archive && stored[2].Archive && stored[3].Archive && stored[4].Archive);
            Assert.False(stored[0].RunFile || stored[5].Archive);
        }
    }
}
