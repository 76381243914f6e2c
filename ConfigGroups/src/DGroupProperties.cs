/*
 * Edits one group's name, description and member list on a property page. On load it fills the
 * users list, which backs the virtual list view, from a UsersManager; add and remove change only
 * that list and set IsDirty. On save it compares the list with the members stored for the group,
 * then updates each user whose membership changed and finally the group itself. The userIdToFind
 * field is shared state read by the FindUser predicate, so it must be set before every
 * Exists(FindUser) call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CommonUtils;
using selmcrmi.UsersSettings;

namespace ConfigGroups
{
    public partial class DGroupProperties : CommonUtils.PropertyPage.PropertyPageBase
    {
        #region Private variables

        List<User> users;
        UsersManager crmiUsers;
        /// <summary>
        /// Holds the Id that FindUser matches against; each caller assigns it just before calling
        /// List.Exists.
        /// </summary>
        int userIdToFind;

        public UsersManager CrmiUsers
        {
            get { return crmiUsers; }
            set { crmiUsers = value; }
        }
        
        #endregion

        #region Constructor & Destructor

        public DGroupProperties()
        {
            InitializeComponent();
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Creates a new UsersManager on every load, replacing any value assigned to CrmiUsers
        /// before the page was shown.
        /// </summary>
        private void DGroupProperties_Load(object sender, EventArgs e)
        {
            // Read CrmiUsers settings
            // ------------------------
            CrmiUsers = new UsersManager();

            if (!IsNew)
            {
                Group group = (DataObject as Group);
                edGroupName.Text = group.Name;
                edDescription.Text = group.Description;
                users = CrmiUsers.GetUsersByGroup(group.Id);
                lvMembers.VirtualListSize = users.Count;
                // Reset after filling the text boxes, because their TextChanged handlers set
                // IsDirty.
                IsDirty = false;
                this.Text = group.Name + " " + Properties.Resources.Properties;
            }
            else
            {
                edGroupName.Text = "";
                edDescription.Text = "";
                users = new List<User>();
                lvMembers.VirtualListSize = 0;
                this.Text = Properties.Resources.NewGroup;
            }

            UpdateDialog();
        }

        /// <summary>
        /// Writes the edited name, description and membership through crmiUsers, then stores the
        /// saved group back in DataObject.
        /// </summary>
        void DGroupProperties_SaveData(bool isNew, CommonUtils.PropertyPage.PropertyPageBase sender)
        {
            Group group;

            if (isNew)
            {
                group = new Group();
                group.Name = edGroupName.Text;
                this.Text = edGroupName.Text + " " + Properties.Resources.Properties;
                crmiUsers.AddGroup(group);
                // Reads the group back by name after adding it, so that group.Id below refers to
                // the stored record.
                group = crmiUsers.GetGroupByName(group.Name);
            }
            else
            {
                group = DataObject as Group;
            }

            group.Name = edGroupName.Text;
            group.Description = edDescription.Text;

            // dbUsers are the stored members before this save. Example: stored Ids {1,2}, list
            // {2,3}: user 1 loses the group Id, user 3 gains it, and user 2 is not updated.
            List<User> dbUsers = crmiUsers.GetUsersByGroup(group.Id);

            // Remove group from user
            foreach (User dbUser in dbUsers)
            {
                userIdToFind = dbUser.Id;

                if (!users.Exists(FindUser)) 
                { 
                    dbUser.Groups.Remove(group.Id);
                    crmiUsers.UpdateUser(dbUser);
                }
            }

            // Add group to users
            foreach (User user in users)
            {
                userIdToFind = user.Id;

                if (!dbUsers.Exists(FindUser))
                {
                    // A user who has no groups may have a null Groups list.
                    if (user.Groups == null) user.Groups = new List<int>();
                    user.Groups.Add(group.Id);
                    crmiUsers.UpdateUser(user);
                }
            }

            crmiUsers.UpdateGroup(group);

            DataObject = group;
        }

        bool DGroupProperties_ValidateData()
        {
            // The trimmed name is written back into the text box, so surrounding spaces are not
            // saved. This also raises TextChanged, which sets IsDirty.
            edGroupName.Text = edGroupName.Text.Trim(); 
            if (edGroupName.Text.Length == 0)
            {
                MsgBox.Show(Properties.Resources.InvalidGroupName,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                edGroupName.Focus();
                return false;
            }
            
            if (!ValidateGroupName(edGroupName.Text))
            {
                MsgBox.Show(Properties.Resources.GroupExists,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                edGroupName.Focus();
                return false;
            }

            return true;
        }

        bool ValidateGroupName(string name)
        {
            Group group = crmiUsers.GetGroupByName(name);
            
            // The name is accepted if no group has it, or if the match is the group being edited.
            // When DataObject is null, any existing match counts as a clash.
            return (group == null || (DataObject != null && group.Id == (DataObject as Group).Id));
        }

        private void UpdateDialog()
        {
            btnRemove.Enabled = (lvMembers.SelectedIndices.Count > 0);
        }

        private void RemoveUsers()
        {
            if (lvMembers.SelectedIndices.Count > 0)
            {
                // Removes entries from the highest selected index down, so each removal leaves the
                // smaller indexes still to be removed unchanged.
                for (int i = lvMembers.SelectedIndices.Count - 1; i >= 0; i--)
                {
                    users.RemoveAt(lvMembers.SelectedIndices[i]);
                    IsDirty = true;
                }

                lvMembers.VirtualListSize = users.Count;
                // Clears the selection, whose indexes no longer match the shortened list.
                lvMembers.SelectedIndices.Clear();  // update list
            }
        }

        private bool FindUser(User u)
        {
            if (u.Id == userIdToFind)
                return true;
            else
                return false;
        }

        #endregion

        #region Event handlers

        private void OnChange(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        private void lvMembers_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // In virtual mode the list view asks for each row by index. Every row uses image 0,
            // the only image in imageList.
            e.Item = new ListViewItem(users[e.ItemIndex].Name);
            e.Item.ImageIndex = 0;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The current members are passed in as the starting selection. Only returned users
            // whose Id is not already in the list are appended.
            DSelectUsers dialog = new DSelectUsers(CrmiUsers);
            dialog.SelectedUsers = users;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                List<User> retUsers = dialog.SelectedUsers;
                foreach (User user in retUsers)
                {
                    userIdToFind = user.Id;
                    if (!users.Exists(FindUser)) 
                    { 
                        users.Add(user);
                        IsDirty = true;
                    }
                }

                // Resizing the virtual list makes the view request the new rows.
                lvMembers.VirtualListSize = users.Count;
            }
        }

        private void lvMembers_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            UpdateDialog();
        }

        private void lvMembers_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateDialog();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            RemoveUsers();
        }

        private void lvMembers_KeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key does the same as the Remove button.
            if (e.KeyCode == Keys.Delete) RemoveUsers();
        }

        #endregion
    }
}
