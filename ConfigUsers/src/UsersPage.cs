/*
 * Lists users from a UsersManager in a virtual ListView and offers create, edit and delete through
 * action links, context menus, double-click and keys. OnSelect creates the manager if needed, then
 * reloads and sorts usersList. RetrieveVirtualItem builds rows from usersList by index, so the
 * order of that list is the order on screen. Column clicks change sortColumn and sortAscending,
 * re-sort, and repaint. Creating and editing share one DUserProperties dialog, whose SaveData
 * event appends new users and refreshes the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ConfigUsers.Properties;
using CalvaTro;
using CalvaTro.UI;
using CommonUtils;
using CommonUtils.PropertyPage;
using selmcrmi.UsersSettings;

namespace ConfigUsers
{
    [PagePart]
    public partial class UsersPage : PageControl
    {
        #region Private variables

        UsersManager crmiUsers;
        List<User> usersList;
        DUserProperties dlgUserProperties;
        private bool sortAscending = true;
        /// <summary>
        /// Starts at 0 with ascending order, so the first load is sorted by Name from A to Z.
        /// </summary>
        private int sortColumn;

        #endregion

        #region Constructor

        public UsersPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Builds the dialog on first use and subscribes SaveData only then, so the handler is
        /// attached once however often the dialog is shown.
        /// </summary>
        public DUserProperties DlgUserProperties
        {
            get
            {
                if (dlgUserProperties == null)
                {
                    dlgUserProperties = new DUserProperties();
                    dlgUserProperties.SaveData += new PropertyPageBase.SaveDataDelegate(dlgUserProperties_SaveData);
                }

                return dlgUserProperties;
            }
        }

        #endregion

        #region Override Methods

        public override void OnSelect()
        {
            base.OnSelect();

            if (crmiUsers == null)
            {
                crmiUsers = new UsersManager();
            }

            LoadUsersList();
            UpdateState();
            UpdateDescription();
        }

        private void LoadUsersList()
        {
            usersList = crmiUsers.GetUsers();

            // Sorts by the current sortColumn, so a reload keeps the order chosen by earlier
            // header clicks.
            usersList.Sort(CompareUsers);

            lvUsers.VirtualListSize = usersList.Count;
        }

        public override object OnRequest(string senderId, string method, params object[] list)
        {
            // Acts only on method "select" with "adminProperties" as its first argument; every
            // request returns null.
            if (method == "select" && list.Length > 0 && list[0] is string)
            {
                string value = list[0] as string;

                if (value == "adminProperties")
                {
                    EditAdminProperties();
                }
            }

            return null;
        }

        #endregion

        #region Events Handlers

        private void EditAdminProperties()
        {
            if (crmiUsers == null)
            {
                crmiUsers = new UsersManager();
            }

            // Looks the account up by a fixed name; if none is found, no dialog opens.
            User admin = crmiUsers.GetUserByName("EventsManagerAdministrator");
            
            if (admin != null)
            {
                DlgUserProperties.Initialize(false, admin);
                DlgUserProperties.ShowDialog();
            }
        }

        private void EditUser()
        {
            if (lvUsers.SelectedIndices.Count == 1)
            {
                // The selected row index maps directly into usersList because rows are drawn from
                // it in order.
                DlgUserProperties.Initialize(false, usersList[lvUsers.SelectedIndices[0]]);
                
                DlgUserProperties.ShowDialog();
                
            }
        }

        private void RemoveUser()
        {
            if (lvUsers.SelectedIndices.Count > 0)
            {
                // The question defaults to No (Button2). After deletion the list is reloaded from
                // the manager instead of being edited locally, which keeps row indices matching
                // usersList.
                if (MsgBox.Show(Resources.DeleteUserQuestion, 
                    MessageBoxButtons.YesNo, 
                    MessageBoxIcon.Question, 
                    MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    foreach (int index in lvUsers.SelectedIndices)
                    {
                        crmiUsers.DeleteUser(usersList[index]);
                    }

                    LoadUsersList();
                    UpdateState();
                }
            }
        }

        private void CreateUser()
        {
            // Passing true with no user opens the dialog for a new user; SaveData then reports
            // isNew so the user is appended.
            DlgUserProperties.Initialize(true, null);
            DlgUserProperties.ShowDialog();
        }

        private void UpdateState()
        {
            // Both actions need exactly one selected user, matching what EditUser requires.
            actionDeleteUser.Enabled = lvUsers.SelectedIndices.Count == 1;
            actionEditUser.Enabled = lvUsers.SelectedIndices.Count == 1;
        }

        private void UpdateDescription()
        {
            // Places the list 7 px below the description label and fills the panel. For example, a
            // label bottom of 60 and a panel height of 400 give a top of 67 and a height of 329.
            lvUsers.Top = autoLabel.Bottom + 7;
            lvUsers.Height = panelPageContent.Height - autoLabel.Bottom - 11;
        }

        #endregion

        #region Private Methods

        void dlgUserProperties_SaveData(bool isNew, PropertyPageBase sender)
        {
            // A new user is appended at the end without re-sorting, so it shows last until the
            // next sort or reload. Refresh repaints edited rows because virtual items are rebuilt
            // from usersList.
            if (isNew)
            {
                usersList.Add(sender.DataObject as User);
                lvUsers.VirtualListSize = usersList.Count;
            }
            lvUsers.Refresh();
        }

        private int CompareUsers(User x, User y)
        {
            int result = 0;

            // Cases 0 to 3 follow the column order Name, Description, Email, Mobile; any other
            // column leaves result at 0 and the order is unchanged.
            switch (sortColumn)
            {
                case 0:
                    result = string.Compare(x.Name, y.Name);
                    break;
                case 1:
                    result = string.Compare(x.Description, y.Description);
                    break;
                case 2:
                    result = string.Compare(x.EmailAddress, y.EmailAddress);
                    break;
                case 3:
                    result = string.Compare(x.MobileNumber, y.MobileNumber);
                    break;
            }

            // Negating the result reverses the order for descending sorts.
            if (!sortAscending)
            {
                return result * -1;
            }

            return result;
        }

        private void ClearListHeader()
        {
            if (sortColumn != -1)
            {
                lvUsers.Columns[sortColumn].ImageIndex = -1;
            }
        }

        private void UpdateListHeader()
        {
            if (sortColumn != -1)
            {
                // Images 1 and 2 of imageList mark ascending and descending on the sorted column's
                // header.
                lvUsers.Columns[sortColumn].ImageIndex = sortAscending ? 1 : 2;
            }
        }

        #endregion

        #region List Callbacks

        private void lvUsers_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            e.Item = new ListViewItem();
            e.Item.Text = usersList[e.ItemIndex].Name;
            e.Item.ImageIndex = 0;
            // Subitems are added in the same order as the columns after Name.
            e.Item.SubItems.Add(usersList[e.ItemIndex].Description);
            e.Item.SubItems.Add(usersList[e.ItemIndex].EmailAddress);
            e.Item.SubItems.Add(usersList[e.ItemIndex].MobileNumber);
        }

        private void lvUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateState();
        }

        private void lvUsers_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            UpdateState();
        }

        private void lvUsers_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            EditUser();
        }

        private void lvUsers_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                RemoveUser();
            }
            else if (e.KeyCode == Keys.Enter)
            {
                EditUser();
            }
        }

        #endregion

        #region Menu Handling

        private void menuList_Opening(object sender, CancelEventArgs e)
        {
            // With nothing selected, only Create is shown; otherwise Delete, Properties and the
            // separator are shown, and they are enabled only for exactly one selection.
            mnuListCreateUser.Visible = lvUsers.SelectedIndices.Count == 0;
            mnuDelete.Visible = lvUsers.SelectedIndices.Count > 0;
            mnuProperties.Visible = lvUsers.SelectedIndices.Count > 0;
            mnuListSeparator.Visible = lvUsers.SelectedIndices.Count > 0;

            mnuDelete.Enabled = lvUsers.SelectedIndices.Count == 1;
            mnuProperties.Enabled = lvUsers.SelectedIndices.Count == 1;
        }

        private void actionCreateUser_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CreateUser();
        }

        private void actionDeleteUser_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RemoveUser();
        }

        private void actionEditUser_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            EditUser();
        }

        private void mnuDelete_Click(object sender, EventArgs e)
        {
            RemoveUser();
        }

        private void mnuProperties_Click(object sender, EventArgs e)
        {
            EditUser();
        }

        private void mnuCreateUser_Click(object sender, EventArgs e)
        {
            CreateUser();
        }

        #endregion

        #region Control Events

        private void autoLabel_SizeChanged(object sender, EventArgs e)
        {
            UpdateDescription();
        }

        private void lvUsers_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the sorted column flips the direction; another column clears the old header
            // icon first and starts ascending. For example, with Name ascending, clicking Name
            // gives descending, and then clicking Email gives Email ascending.
            if (e.Column == sortColumn)
            {
                sortAscending = !sortAscending;
            }
            else
            {
                ClearListHeader();
                sortColumn = e.Column;
                sortAscending = true;
            }

            UpdateListHeader();
            // The list is re-sorted before Refresh, so the virtual rows are re-read in the new
            // order.
            usersList.Sort(CompareUsers);
            lvUsers.Refresh();
        }

        #endregion
    }
}
