/*
 * Starts the console through UI.StartConsole and checks that each configuration id resolves to its
 * page part. It then sends select requests as the menus do: the users admin request opens
 * DUserProperties for the administrator, and the syslog properties request opens DSyslogProperties
 * showing featureDisabled instead of panelSyslog.
 */
using System.Windows.Forms;
using CalvaTro;
using ConfigCustomLogs;
using ConfigGroups;
using ConfigSyslog;
using ConfigUsers;
using Xunit;

namespace ConfigParts.Tests
{
    /// <summary>
    /// The parts as the console loads them by the ids of the Configurations tree and its menus.
    /// </summary>
    public class ConsoleTests : Selmcrmi.Tests.TempStore
    {
        [Fact]
        public void ConsoleLoadsEachPartByItsIdAndTheAdminMenuOpensTheAdministrator()
        {
            Form mainForm;
            // The using block below disposes mainForm, closing the console after the test.
            IFramework console = UI.StartConsole(out mainForm);
            using (mainForm)
            {
                Assert.IsType<CustomLogsConfigPage>(console.GetPagePart("idConfigCustomLogs"));
                Assert.IsType<GroupsPage>(console.GetPagePart("idConfigGroups"));
                Assert.IsType<SyslogPage>(console.GetPagePart("idConfigSyslog"));
                Assert.Equal("idConfigUsers", console.GetPagePart("idConfigUsers").ID);

                string name = null;
                UI.WhenShown("DUserProperties", delegate(Form dlg)
                {
                    name = UI.Get<TextBox>(dlg, "edUserName").Text;
                    dlg.Close();
                });
                // The handler registered above answers the modal dialog from its idle loop, so
                // name is already set when the request returns.
                console.SendRequest("mainFramework", "idConfigUsers", "select", true, "adminProperties");
                Assert.Equal("EventsManagerAdministrator", name);
            }
        }

        [Fact]
        public void SyslogMenuWithTheLicenceStandInShowsTheFeatureDisabledView()
        {
            Form mainForm;
            IFramework console = UI.StartConsole(out mainForm);
            using (mainForm)
            {
                bool disabledView = false;
                UI.WhenShown("DSyslogProperties", delegate(Form dlg)
                {
                    disabledView = UI.Get<Control>(dlg, "featureDisabled").Visible && !UI.Get<Control>(dlg, "panelSyslog").Visible;
                    // OK closes the dialog so the request can return.
                    UI.Get<Button>(dlg, "btnOK").PerformClick();
                });
                console.SendRequest("mainFramework", "idConfigSyslog", "select", true, "properties");
                Assert.True(disabledView);
            }
        }
    }
}
