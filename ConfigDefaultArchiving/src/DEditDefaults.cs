/*
 * Lets the user edit six default action profiles in one dialog, choosing a profile from the combo
 * box and editing it in actionsControl. The constructor fetches the six profiles by name and
 * creates any that are missing. The selection handler copies the edits for the previous item back
 * into the list before loading the next item. SaveData writes every profile back through the
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ScanningProfiles;
using CommonUtils.PropertyPage;
using selmcrmi;
using selmcrmi.ProfilesSettings;

namespace ConfigDefaultArchiving
{
	public partial class DEditDefaults : PropertyPageBase
	{
		ProfilesManager crmiProfiles;
		/// <summary>
		/// Read by combo position in the selection handler and SaveProfileData, so its order must
		/// match the combo items.
		/// </summary>
		List<ActionProfile> profiles;
		/// <summary>
		/// Stays -1 until the first selection; it marks the item whose edits so far exist only in
		/// actionsControl.
		/// </summary>
		int selectedIdx;

		public DEditDefaults()
		{
			InitializeComponent();

			crmiProfiles = new ProfilesManager();
			LoadProfiles();

			selectedIdx = -1;
		}

		void DEditDefaults_Load(object sender, EventArgs e)
		{
			// Replaces the list built in the constructor with the manager's config profiles.
			profiles = crmiProfiles.GetConfigActionProfiles();
			if (cbProfiles.SelectedIndex == -1)
			{
				if (cbProfiles.Items.Count > 0)
				{
					// Setting the index raises SelectedIndexChanged, which loads item 0 without
					// saving anything because selectedIdx is still -1.
					cbProfiles.SelectedIndex = 0;
					selectedIdx = 0;
				}
			}
		}

		void LoadProfiles()
		{
			profiles = new List<ActionProfile>();

			// Six names, one per combo item; the first five share their order with the image keys.
			LoadProfile("<!Critical!>");
			LoadProfile("<!High!>");
			LoadProfile("<!Medium!>");
			LoadProfile("<!Low!>");
			LoadProfile("<!Unclassified!>");
			LoadProfile("<!Noise!>");
		}

		void LoadProfile(string name)
		{
			ActionProfile profile = crmiProfiles.GetActionProfileByName(name);

			profiles.Add(profile);

			// A missing profile is added as null first so positions stay fixed, then replaced at
			// that index by a newly created one.
			if (profile == null)
			{
				AddNewProfile(profiles.Count - 1, name);
			}
		}

		void AddNewProfile(int idx, string name)
		{
			ActionProfile newProfile = new ActionProfile();
			newProfile.Name = name;
			newProfile.IsDefaultProfile = 1;
			// The profile is read back by name after it is added, and that copy is the one the
			// list keeps.
			crmiProfiles.AddActionProfile(newProfile);

			profiles[idx] = crmiProfiles.GetActionProfileByName(name);
		}

		void SaveProfileData()
		{
			profiles[selectedIdx].Archive = actionsControl.Archive;
			// Archive is saved for every item, the notification fields only for indexes 0 to 2,
			// matching the flag passed to Initialize; index 4, for example, saves Archive alone.
			if (selectedIdx < 3)
			{
				profiles[selectedIdx].SendEmailNotification = actionsControl.SendEmail;
				profiles[selectedIdx].EmailNotificationGroups = actionsControl.EmailGroups;
				profiles[selectedIdx].EmailNotificationUsers = actionsControl.EmailUsers;
				profiles[selectedIdx].SendNetMessage = actionsControl.SendNetMessage;
				profiles[selectedIdx].NetMessageGroups = actionsControl.NetMessageGroups;
				profiles[selectedIdx].NetMessageUsers = actionsControl.NetMessageUsers;
				profiles[selectedIdx].SendSMSNotification = actionsControl.SendSMSMessage;
				profiles[selectedIdx].SmsMessageGroups = actionsControl.SmsGroups;
				profiles[selectedIdx].SmsMessageUsers = actionsControl.SmsUsers;
				profiles[selectedIdx].RunFile = actionsControl.RunFile;
				profiles[selectedIdx].RunFilePath = actionsControl.FileToExecute;
			}
		}

		private void actionsControl_DataChanged(object sender, EventArgs e)
		{
			IsDirty = true;
		}



		private void cbProfiles_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Stores the previous item's edits before actionsControl is reloaded for the new one.
			if (selectedIdx != -1)
			{
				SaveProfileData();
			}

			selectedIdx = cbProfiles.SelectedIndex;
			actionsControl.Initialize(profiles[selectedIdx], (cbProfiles.SelectedIndex >= 3));
		}

		private void DEditDefaults_SaveData(bool isNew, PropertyPageBase sender)
		{
			//First update the last current item
			SaveProfileData();

			// Every profile is written back, not only the changed ones.
			foreach (ActionProfile profile in profiles)
			{
				crmiProfiles.UpdateActionProfile(profile);
			}
		}

		private void cbProfiles_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			e.DrawFocusRectangle();

			// There are five images for six items, so the last item gets no icon, but its text
			// keeps the same indent.
			if (imageList.Images.Count > e.Index)
			{
				e.Graphics.DrawImage(imageList.Images[e.Index], e.Bounds.Left, e.Bounds.Top);
			}

			//write the text for all items
			e.Graphics.DrawString(cbProfiles.Items[e.Index].ToString(), cbProfiles.Font, new SolidBrush(e.ForeColor), new RectangleF(e.Bounds.Left + imageList.ImageSize.Width + 1, e.Bounds.Top + 1, e.Bounds.Width, e.Bounds.Height));
		}
	}
}
