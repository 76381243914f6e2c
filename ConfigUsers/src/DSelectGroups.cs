/*
 * Shows a dialog listing the groups from the UsersManager that are not already in SelectedGroups,
 * so the user can pick more. On load, LoadGroups filters GetGroups through the findGroupId field
 * and the FindGroup predicate, then sizes the virtual list, and RetrieveVirtualItem draws each row
 * from the filtered groups list by index. Pressing OK or double-clicking adds the selected rows to
 * SelectedGroups. Any groups placed in SelectedGroups before the dialog loads are therefore hidden
 * from the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using selmcrmi.UsersSettings;

namespace ConfigUsers
{
    public partial class DSelectGroups : Form
    {
        #region Private variables

        UsersManager crmiUsers;
        List<Group> groups;
        /// <summary>
        /// Holds the Id that FindGroup compares against; the predicate takes no other input, so
        /// this must be set just before each Exists call.
        /// </summary>
        int findGroupId;
        #endregion

        #region Constructor

        public DSelectGroups(UsersManager crmiUsers)
        {
            InitializeComponent();

            this.crmiUsers = crmiUsers;
        }

        #endregion

        #region Event Handlers

        private void DSelectUsers_Load(object sender, EventArgs e)
        {
            // Configure Dialog
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            LoadGroups();
        }

        private void LoadGroups()
        {
            List<Group> tmpGroups = crmiUsers.GetGroups();
            
            // The list is created on the first load and cleared on later calls, so a reload does
            // not duplicate entries.
            if (groups == null)
            {
                groups = new List<Group>();
            }
            else
            {
                groups.Clear();
            }
            
            foreach (Group group in tmpGroups)
            {
                // For example, if SelectedGroups holds Id 3 and GetGroups returns Ids 1, 3 and 5,
                // only 1 and 5 are listed.
                findGroupId = group.Id;

                if (!SelectedGroups.Exists(FindGroup))
                {
                    groups.Add(group);
                }
            }

            // RetrieveVirtualItem indexes groups with the row indices the list asks for, so the
            // virtual size must equal groups.Count.
            lvGroups.VirtualListSize = groups.Count;

            btnOK.Enabled = lvGroups.SelectedIndices.Count > 0;
            lblEmptyList.Visible = groups.Count == 0;
        }

        private bool FindGroup(Group group)
        {
            return group.Id == findGroupId;
        }

        #endregion

        #region Properties
        private List<Group> selectedGroups;

        public List<Group> SelectedGroups
        {
            get
            {
                if (selectedGroups == null)
                {
                    selectedGroups = new List<Group>();
                }
                
                return selectedGroups;
            }
            // Appends each group in value to the existing list instead of replacing it, so
            // btnOK_Click adds its picks to the groups given earlier.
            set
            {
                foreach (Group group in value)
                {
                    SelectedGroups.Add(group);
                }
            }
        }
        #endregion

        #region List Handling
        private void lvGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnOK.Enabled = lvGroups.SelectedIndices.Count > 0;
        }

        private void lvGroups_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            e.Item = new ListViewItem(groups[e.ItemIndex].Name);
            e.Item.ImageIndex = 0;
        }

        private void lvGroups_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            btnOK.Enabled = lvGroups.SelectedIndices.Count > 0;
        }
        #endregion

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<Group> selgroups = new List<Group>();

            foreach (int index in lvGroups.SelectedIndices)
            {
                selgroups.Add(groups[index]);
            }
                        
            SelectedGroups = selgroups;
        }

        private void lvGroups_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Calling the click handler directly does not close the form, so DialogResult is set
            // here to close it as the OK button would.
            if (lvGroups.SelectedIndices.Count > 0)
            {
                btnOK_Click(sender, null);
                DialogResult = DialogResult.OK;
            }
        }
    }
}
