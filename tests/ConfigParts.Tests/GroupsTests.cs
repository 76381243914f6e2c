/*
 * Creates a group through the groups page menu and its DGroupProperties and DSelectUsers dialogs,
 * then edits it to remove the member. Nested WhenShown handlers answer each modal dialog in turn.
 * UsersManager then confirms the trimmed name and the membership, and afterwards that the user
 * keeps only group 1.
 */
using System.Linq;
using System.Windows.Forms;
using ConfigGroups;
using selmcrmi.UsersSettings;
using Xunit;

namespace ConfigParts.Tests
{
    public class GroupsTests : Selmcrmi.Tests.TempStore
    {
        [Fact]
        public void GroupCreatedWithAMemberIsListedAndLosesTheMemberRemovedOnEdit()
        {
            UsersManager users = new UsersManager();
            using (Form host = new Form())
            {
                GroupsPage page = new GroupsPage();
                host.Controls.Add(page);
                host.Show();
                page.OnSelect();

                UI.WhenShown("DGroupProperties", delegate(Form dlg)
                {
                    UI.Get<TextBox>(dlg, "edGroupName").Text = " Operators ";
                    // Registered before btnAdd is clicked so the picker is answered as soon as it
                    // opens modally.
                    UI.WhenShown("DSelectUsers", delegate(Form pick)
                    {
                        UI.Get<ListView>(pick, "lvMembers").Items[0].Selected = true;
                        UI.Get<Button>(pick, "btnOK").PerformClick();
                    });
                    UI.Get<Button>(dlg, "btnAdd").PerformClick();
                    UI.Get<Button>(dlg, "btnOK").PerformClick();
                });
                ((ToolStripMenuItem)page.ContextMenuStrip.Items["mnuCreateGroup"]).PerformClick();

                Group group = users.GetGroupByName("Operators");
                Assert.Equal(new[] { "EventsManagerAdministrator" }, users.GetUsersByGroup(group.Id).Select(u => u.Name));
                ListView list = UI.Get<ListView>(page, "lvGroups");
                // Two rows: the group already in the store plus Operators.
                Assert.Equal(2, list.VirtualListSize);

                // Row 1 is the new group, as the empty membership of group.Id below confirms.
                list.Items[1].Selected = true;
                UI.WhenShown("DGroupProperties", delegate(Form dlg)
                {
                    UI.Get<ListView>(dlg, "lvMembers").Items[0].Selected = true;
                    UI.Get<Button>(dlg, "btnRemove").PerformClick();
                    UI.Get<Button>(dlg, "btnOK").PerformClick();
                });
                ((ToolStripMenuItem)list.ContextMenuStrip.Items["mnuProperties"]).PerformClick();

                Assert.Empty(users.GetUsersByGroup(group.Id));
                Assert.Equal(new[] { 1 }, users.GetUserByName("EventsManagerAdministrator").Groups);
            }
        }
    }
}
