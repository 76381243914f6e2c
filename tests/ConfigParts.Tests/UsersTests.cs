/*
 * Creates a user through the users page and DUserProperties: a name, email addresses, Monday 9 to
 * 16 working hours, channels and a group. It then reads the stored User back through UsersManager
 * and NormalOpTimeEncoder. The first OK, whose address list contains text that is not an address,
 * is refused with a warning; the second, with two valid addresses, saves. Nested WhenShown
 * handlers answer the group picker and the warning inside the user dialog.
 */
using System;
using System.Windows.Forms;
using CommonUtils;
using ConfigUsers;
using selmcrmi;
using selmcrmi.UsersSettings;
using Xunit;

namespace ConfigParts.Tests
{
    public class UsersTests : Selmcrmi.Tests.TempStore
    {
        [Fact]
        public void NewUsersHoursChannelsAndGroupsAreStoredAsTheAlerterReadsThem()
        {
            bool warned = false;
            using (Form host = new Form())
            {
                UsersPage page = new UsersPage();
                host.Controls.Add(page);
                host.Show();
                page.OnSelect();

                UI.WhenShown("DUserProperties", delegate(Form dlg)
                {
                    UI.Get<TextBox>(dlg, "edUserName").Text = "Operator";
                    UI.Get<TextBox>(dlg, "edEmail").Text = "op@example.com;not an address";
                    CalendarList hours = UI.Get<CalendarList>(dlg, "calendarList");
                    // Hours 9 through 16 of day 1, which the later asserts read as Monday.
                    for (int hour = 9; hour < 17; hour++)
                        hours[1, hour] = true;
                    UI.Get<CheckBox>(dlg, "ckEmailWorkingHours").Checked = true;
                    UI.Get<CheckBox>(dlg, "ckSMSoutsideWork").Checked = true;
                    UI.WhenShown("DSelectGroups", delegate(Form pick)
                    {
                        UI.Get<ListView>(pick, "lvGroups").Items[0].Selected = true;
                        UI.Get<Button>(pick, "btnOK").PerformClick();
                    });
                    // The groups tab is shown first so btnAdd is clicked from the groups page.
                    UI.Get<TabControl>(dlg, "tabProperties").SelectedTab = UI.Get<TabPage>(dlg, "tabPageGroups");
                    UI.Get<Button>(dlg, "btnAdd").PerformClick();

                    EventHandler warning = UI.WhenShown("MessageBoxForm", delegate(Form box) { warned = true; box.Close(); });
                    UI.Get<Button>(dlg, "btnOK").PerformClick();
                    Application.Idle -= warning;
                    UI.Get<TextBox>(dlg, "edEmail").Text = "op@example.com; ops@example.com";
                    UI.Get<Button>(dlg, "btnOK").PerformClick();
                });
                ((ToolStripMenuItem)page.ContextMenuStrip.Items["mnuCreateUser"]).PerformClick();
                // Two rows: the existing user plus Operator.
                Assert.Equal(2, UI.Get<ListView>(page, "lvUsers").VirtualListSize);
            }
            Assert.True(warned);

            // read as Alerter.CreateUserDefinitionsFromIds reads them (day 0 = Sunday)
            User user = new UsersManager().GetUserByName("Operator");
            NormalOpTimeEncoder noe = new NormalOpTimeEncoder(user.WorkingHours);
            Assert.True(noe[(int)DayOfWeek.Monday, 9] && noe[(int)DayOfWeek.Monday, 16]);
            // Hour 17 and the other days stay off, so only the eight hours set were stored.
            Assert.False(noe[(int)DayOfWeek.Monday, 17] || noe[(int)DayOfWeek.Sunday, 9] || noe[(int)DayOfWeek.Tuesday, 9]);
            // Email is on only in working hours and SMS only outside them, matching the two check
            // boxes set.
            Assert.Equal(new[] { true, false, false }, new[] { user.SendEmailWorkingHours, user.NetSendWorkingHours, user.SendSMSWorkingHours });
            Assert.Equal(new[] { false, false, true }, new[] { user.SendEmailNotWorkingHours, user.NetSendNotWorkingHours, user.SendSMSNotWorkingHours });
            Assert.Equal(new[] { 1 }, user.Groups);
            Assert.Equal("op@example.com; ops@example.com", user.EmailAddress);
        }
    }
}
