/*
 * Adds a defaults page whose task link, link label, picture and context menu item all open the
 * DEditDefaults dialog modally.
 */
using System;
using System.Windows.Forms;
using CalvaTro;
using CalvaTro.UI;
using CommonUtils;

namespace ConfigDefaultArchiving
{
	[PagePart]
	public partial class DefaultPage : CalvaTro.UI.PageControl
	{
		public DefaultPage()
		{
			InitializeComponent();
		}

		private void actionEditDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			DEditDefaults dEditDefaults = new DEditDefaults();
			dEditDefaults.ShowDialog();
		}

		private void mnuEdit_Click(object sender, EventArgs e)
		{
			actionEditDefaults_LinkClicked(sender, null);
		}

		/// <summary>
		/// A "select" request whose first argument is "properties" opens the same dialog; every
		/// request returns null.
		/// </summary>
		public override object OnRequest(string senderId, string method, params object[] list)
		{
			//Check to see if we are being asked to show details.
			if (method == "select" && list.Length > 0 && (list[0] is String))
			{
				string strToDo = list[0] as string;

				if (strToDo == "properties")
				{
					actionEditDefaults_LinkClicked(null, null);
				}
			}

			return null;
		}        	
	}
}
