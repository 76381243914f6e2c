/*
 * Edits one user record in a tabbed property dialog. On load it creates the users manager, puts a
 * fresh User in DataObject when the page is new, then fills the general, working-hours, alert and
 * group tabs from that object. Every edit event funnels into OnChange to set IsDirty. On save,
 * each tab is copied back into the same User, which is then passed to AddUser or UpdateUser. The
 * group tab works on a local list of Group objects that backs a virtual list view and is turned
 * into ids only at save time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using CommonUtils;
using CommonUtils.PropertyPage;

using selmcrmi.UsersSettings;

using System.Net.Mail;

namespace ConfigUsers
{
    public partial class DUserProperties : PropertyPageBase
    {        
        /// <summary>
        /// Created in the Load handler and shared by group lookup, name validation, saving and the
        /// group picker dialog.
        /// </summary>
        selmcrmi.UsersSettings.UsersManager crmiUsers;
        /// <summary>
        /// Working copy of the user's groups; every change to it must be followed by resetting
        /// lvMembers.VirtualListSize so the view matches.
        /// </summary>
        List<selmcrmi.UsersSettings.Group> groups;
        /// <summary>
        /// Read by FindGroup, so it must be set just before each call that uses that predicate.
        /// </summary>
        int groupIdToFind;
 
        public DUserProperties()
        {
            InitializeComponent();                      
        }

        /// <summary>
        /// Yields null when DataObject is not a User.
        /// </summary>
        private selmcrmi.UsersSettings.User UserData
        {
            get
            {
                return DataObject as selmcrmi.UsersSettings.User;               
            }
        }
        private void DUserProperties_Load(object sender, EventArgs e)
        {
            // Must run before the Load* calls, because LoadGroupsPage resolves group ids through
            // it.
            crmiUsers = new selmcrmi.UsersSettings.UsersManager();

            // A new page starts from a blank User so that every later read of UserData has an
            // object to work on.
            if(IsNew)
            {                                                
                DataObject = new selmcrmi.UsersSettings.User();               
                this.Text = Properties.Resources.NewUser;               
            }
            else
            {               
                this.Text = UserData.Name + " " + Properties.Resources.Properties;
            }

            LoadGeneralPage();
            LoadWorkingHoursPage();
            LoadAlertingOptionsPage();
            LoadGroupsPage();

            // Filling the boxes fires TextChanged and CheckedChanged, which set IsDirty; it is
            // reset here, and a new user stays dirty so it can be saved without edits.
            UpdateDialog();
            IsDirty = IsNew;
        }

        private void LoadGeneralPage()
        {
            edUserName.Text = UserData.Name;
            edDescription.Text = UserData.Description;
            edEmail.Text = UserData.EmailAddress;
            edMobileNumber.Text = UserData.MobileNumber;
            edNetMessage.Text = UserData.NetworkMessage;
        }

        private void LoadWorkingHoursPage()
        {
            // Missing working hours are treated as an empty string, and the 7 × 24 grid is copied
            // hour by hour into the calendar control.
            selmcrmi.NormalOpTimeEncoder wktime = new selmcrmi.NormalOpTimeEncoder(UserData.WorkingHours != null ? UserData.WorkingHours : "");
            
            for(short day = 0; day < 7; day++)
            {
                for(short hr = 0; hr < 24; hr++)
                {
                    calendarList[day,hr] = wktime[day,hr];
                }
            }
        }

        private void LoadAlertingOptionsPage()
        {
            ckEmailOutsideWork.Checked = UserData.SendEmailNotWorkingHours;
            ckEmailWorkingHours.Checked = UserData.SendEmailWorkingHours;
            ckNetSendOutsideWork.Checked = UserData.NetSendNotWorkingHours;
            ckNetSendWork.Checked = UserData.NetSendWorkingHours;
            ckSMSoutsideWork.Checked = UserData.SendSMSNotWorkingHours;
            ckSMSWork.Checked = UserData.SendSMSWorkingHours;            
        }

        private void LoadGroupsPage()
        {
            groups = new List<Group>();

            if(UserData.Groups != null)
            {
                Group g;

                // Each stored id is resolved to a Group object, and the result is added to the
                // working list as returned.
                foreach(int groupId in UserData.Groups)
                {
                    g = crmiUsers.GetGroupById(groupId);
                    groups.Add(g);
                }
            }

            // The virtual list view asks for rows through lvMembers_RetrieveVirtualItem, up to
            // this count.
            lvMembers.VirtualListSize = groups.Count;
        }

        /// <summary>
        /// All four tabs are written into UserData before the manager call, so it receives the
        /// complete record; the title switches from the new-user text to the saved name.
        /// </summary>
        private void DUserProperties_SaveData(bool isNew, PropertyPageBase sender)
        {           
            SaveGeneralPage();
            SaveWorkingHoursPage();
            SaveAlertingOptionsPage();
            SaveGroupsPage();

            if (isNew)
            {
                crmiUsers.AddUser(UserData);                
                this.Text = UserData.Name + " " + Properties.Resources.Properties;
            }
            else
            {
                crmiUsers.UpdateUser(UserData);
            }           
        }

        private void SaveGeneralPage()
        {
            UserData.Name = edUserName.Text;
            UserData.Description = edDescription.Text;
            UserData.EmailAddress = edEmail.Text;
            UserData.MobileNumber = edMobileNumber.Text;
            UserData.NetworkMessage = edNetMessage.Text;
        }

        private void SaveWorkingHoursPage()
        {
            // Starting from an empty encoder and setting all 168 cells keeps none of the previous
            // value.
            selmcrmi.NormalOpTimeEncoder wktime = new selmcrmi.NormalOpTimeEncoder("");
                  
            for (short day = 0; day < 7; day++)
            {
                for (short hr = 0; hr < 24; hr++)
                {
                    wktime[day, hr] = calendarList[day, hr];
                }
            }

            UserData.WorkingHours = wktime.ToString();
        }

        private void SaveAlertingOptionsPage()
        {
            UserData.SendEmailNotWorkingHours = ckEmailOutsideWork.Checked;
            UserData.SendEmailWorkingHours = ckEmailWorkingHours.Checked;
            UserData.NetSendNotWorkingHours = ckNetSendOutsideWork.Checked;
            UserData.NetSendWorkingHours = ckNetSendWork.Checked;
            UserData.SendSMSNotWorkingHours = ckSMSoutsideWork.Checked;
            UserData.SendSMSWorkingHours = ckSMSWork.Checked;
        }

        private void SaveGroupsPage()
        {
            // An existing list is cleared and refilled in the order of the working group list.
            if (UserData.Groups == null)
                UserData.Groups = new List<int>();
            else
                UserData.Groups.Clear();

            foreach (Group g in groups)
            {
                UserData.Groups.Add(g.Id);
            }
        }

        private bool DUserProperties_ValidateData()
        {
            if (!ValidateGeneralPage())
                return false;

            return true;
        }

        private bool ValidateGeneralPage()
        {
            // The trimmed name is written back into the box, so later reads of edUserName.Text see
            // it trimmed.
            edUserName.Text = edUserName.Text.Trim();

            // Each check stops at the first failure, shows the General tab, warns, and focuses the
            // field at fault.
            if(edUserName.Text.Length == 0)
            {
                tabProperties.SelectedTab = tabPageGeneral;
                MsgBox.Show(Properties.Resources.InvalidUserName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                edUserName.Focus();
                return false;
            }

            if(!ValidateUser(edUserName.Text))
            {
                tabProperties.SelectedTab = tabPageGeneral;
                MsgBox.Show(Properties.Resources.UserExists, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                edUserName.Focus();
                return false;
            }

            if(!ValidateEmailAddress())
            {
                tabProperties.SelectedTab = tabPageGeneral;
                MsgBox.Show(Properties.Resources.InvalidEmail, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                edEmail.Focus();
                return false;
            }

            return true;
        }

        private bool ValidateUser(string name)
        {
            // A name passes when no user has it, or when the user holding it has this record's Id,
            // so keeping one's own name is allowed.
            User user = crmiUsers.GetUserByName(name);

            if (user == null)
                return true;

            if(UserData != null && UserData.Id == user.Id)            
                return true;

            return false;
        }

        private bool ValidateEmailAddress()
        {
            if (edEmail.Text.Trim().Length == 0)
                return true;

            string[] emailAddresses = edEmail.Text.Trim().Split(";".ToCharArray());
                        
            bool ret = true;
            int valid = 0;

            foreach(string email in emailAddresses)
            {
                if(!ValidateEmail(email))
                {
                    ret = false;
                }
                else
                {
                    valid++;
                }                                                    
            }

            // Passes only when every entry parses and at least one does.
            return (ret) && (valid > 0);
        }

        private bool ValidateEmail(string text)
        {
            try
            {
                // The constructor is used only as a parser; any exception it throws marks the text
                // invalid.
                MailAddress m = new MailAddress(text);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Predicate for List.Exists that matches on Id against groupIdToFind.
        /// </summary>
        private bool FindGroup(Group g)
        {
            if (g.Id == groupIdToFind)
                return true;
            else
                return false;
        }

        private void RemoveGroups()
        {
            if(lvMembers.SelectedIndices.Count > 0)
            {                
                        
                // Removing from the last selected index down keeps earlier indices valid. With
                // [A,B,C,D] and rows 1 and 3 selected, removing 3 then 1 leaves [A,C]; going
                // forward would remove B first and then hit index 3 in a three-item list.
                for(int i = lvMembers.SelectedIndices.Count - 1; i >= 0; i--)
                {                    
                    groups.RemoveAt(lvMembers.SelectedIndices[i]);
                    IsDirty = true;
                }

                // Shrinking the view and clearing the selection stops stale indices from pointing
                // past the end of the list.
                lvMembers.VirtualListSize = groups.Count;
                lvMembers.SelectedIndices.Clear();
            }
         }

        private void UpdateDialog()
        {
            // Called after load and on both selection events, so Remove is enabled only while rows
            // are selected.
            btnRemove.Enabled = lvMembers.SelectedIndices.Count > 0; 
        }

        private void lvMembers_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // Rows are built on demand from the working list, using image 0 of imageList.
            e.Item = new ListViewItem(groups[e.ItemIndex].Name);          
            e.Item.ImageIndex = 0;            
        }

        private void OnChange(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The picker gets the current list as its starting selection; the groups it returns
            // are merged in, and any Id already present is skipped.
            DSelectGroups dlg = new DSelectGroups(crmiUsers);
            dlg.SelectedGroups = groups;
            if(dlg.ShowDialog() == DialogResult.OK)
            {
                List<Group> selGroups = dlg.SelectedGroups;
                                
                foreach(Group g in selGroups)
                {
                    // Set before Exists because FindGroup compares against this field.
                    groupIdToFind = g.Id;                    
                    if(!groups.Exists(FindGroup))
                    {
                        groups.Add(g);
                        IsDirty = true;
                    }
                }

                lvMembers.VirtualListSize = groups.Count;
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {            
            RemoveGroups();                     
        }

        private void lvMembers_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
                RemoveGroups();
        }

        private void lvMembers_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {            
            UpdateDialog();
        }

        private void lvMembers_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateDialog();
        }

        private void edMobileNumber_KeyPress(object sender, KeyPressEventArgs e)
        {                      
            // Control characters such as Backspace (8) pass through. Other keys are limited to
            // digits and ( ) + *, so typing '-' is swallowed with a beep.
            if (e.KeyChar > 31)
            {   
                if ((e.KeyChar < '0' || e.KeyChar > '9') && "()+*".IndexOf(e.KeyChar)==-1)
                {
                    e.Handled = true;
                    MsgBox.MessageBeep(int.MaxValue);
                }
            }
        }

        private void edNetMessage_KeyPress(object sender, KeyPressEventArgs e)
        {                    
            string invalidChars = "`~!@#$^&*()=+[]{}\\|:'\",<>/?%";

            // Any listed character is dropped and a beep is played; all other keys reach the box.
            if(invalidChars.IndexOf(e.KeyChar)!=-1)
            {
                e.Handled = true;
                MsgBox.MessageBeep(int.MaxValue);
            }            
        }
    }
}
