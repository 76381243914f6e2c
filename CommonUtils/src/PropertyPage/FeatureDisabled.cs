/*
 * Displays a fixed message and two links, and turns each LinkLabel click into one of its own
 * events, raised with the control itself as sender, so the hosting dialog handles both links
 * without reaching into the child controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils.PropertyPage
{
    /// <summary>
    /// Shown in place of a tab's settings when the license lacks the feature: a message and two
    /// links, one to update the license and one to read about the feature. The dialog decides
    /// what each link opens.
    /// </summary>
    public class FeatureDisabled : UserControl
    {
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.LinkLabel lnkUpdateLicense;
        private System.Windows.Forms.LinkLabel lnkMoreDetails;

        public event EventHandler UpdateLicenseLinkClicked;
        public event EventHandler MoreDetailsLinkClicked;

        public FeatureDisabled()
        {
            InitializeComponent();
        }

        private void lnkUpdateLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // With no subscriber the click does nothing; a handler shared by several of these
            // controls can tell them apart by sender.
            if (UpdateLicenseLinkClicked != null)
                UpdateLicenseLinkClicked(this, EventArgs.Empty);
        }

        private void lnkMoreDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (MoreDetailsLinkClicked != null)
                MoreDetailsLinkClicked(this, EventArgs.Empty);
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.lnkUpdateLicense = new System.Windows.Forms.LinkLabel();
            this.lnkMoreDetails = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Location = new System.Drawing.Point(0, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(350, 40);
            this.lblMessage.Text = "This feature is not included in your current license.";
            // 
            // lnkUpdateLicense
            // 
            this.lnkUpdateLicense.AutoSize = true;
            this.lnkUpdateLicense.Location = new System.Drawing.Point(0, 44);
            this.lnkUpdateLicense.Name = "lnkUpdateLicense";
            this.lnkUpdateLicense.TabIndex = 0;
            this.lnkUpdateLicense.TabStop = true;
            this.lnkUpdateLicense.Text = "Update your license";
            this.lnkUpdateLicense.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkUpdateLicense_LinkClicked);
            // 
            // lnkMoreDetails
            // 
            this.lnkMoreDetails.AutoSize = true;
            this.lnkMoreDetails.Location = new System.Drawing.Point(0, 66);
            this.lnkMoreDetails.Name = "lnkMoreDetails";
            this.lnkMoreDetails.TabIndex = 1;
            this.lnkMoreDetails.TabStop = true;
            this.lnkMoreDetails.Text = "More details about this feature";
            this.lnkMoreDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMoreDetails_LinkClicked);
            // 
            // FeatureDisabled
            // 
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lnkUpdateLicense);
            this.Controls.Add(this.lnkMoreDetails);
            this.Name = "FeatureDisabled";
            this.Size = new System.Drawing.Size(350, 90);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
