/*
 * Shows the stored license key in a modal dialog and lets the user change it. On load it reads the
 * key from a Licensing object, checks it with LicenseValidator and fills the status and
 * computer-limit labels. Pressing OK validates the edited key by checking that it is valid,
 * whether an evaluation key has expired, and whether more computers are configured than the key
 * allows. Only if those checks pass is the key written back through the same Licensing instance
 * and the dialog closed with OK; Cancel closes through the button's DialogResult without saving.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using General.Properties;
using selmcrmi;
using CommonUtils;
using selmcrmi.ComputersSettings;

namespace General
{
	/// <summary>
	/// Dialog for entering and validating the product license key.
	/// </summary>
	public class DEditLicenseKey : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label lblIpsLimit;
		public System.Windows.Forms.TextBox edLicenseKey;
		private System.Windows.Forms.Label lblLicenseKey;
		private System.Windows.Forms.Label lblEvalPeriod;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label lblUp;
		private System.Windows.Forms.PictureBox pictureBox;
		/// <summary>
		/// Created in the constructor and used by both the Load handler, to read the current key,
		/// and SaveData, to write the new one.
		/// </summary>
		private Licensing crmiLicense;


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DEditLicenseKey));
			this.lblIpsLimit = new System.Windows.Forms.Label();
			this.edLicenseKey = new System.Windows.Forms.TextBox();
			this.lblLicenseKey = new System.Windows.Forms.Label();
			this.lblEvalPeriod = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.lblUp = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// lblIpsLimit
			// 
			this.lblIpsLimit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.lblIpsLimit, "lblIpsLimit");
			this.lblIpsLimit.Name = "lblIpsLimit";
			// 
			// edLicenseKey
			// 
			resources.ApplyResources(this.edLicenseKey, "edLicenseKey");
			this.edLicenseKey.Name = "edLicenseKey";
			// 
			// lblLicenseKey
			// 
			this.lblLicenseKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.lblLicenseKey, "lblLicenseKey");
			this.lblLicenseKey.Name = "lblLicenseKey";
			// 
			// lblEvalPeriod
			// 
			this.lblEvalPeriod.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.lblEvalPeriod, "lblEvalPeriod");
			this.lblEvalPeriod.Name = "lblEvalPeriod";
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// lblUp
			// 
			this.lblUp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.lblUp, "lblUp");
			this.lblUp.Name = "lblUp";
			// 
			// pictureBox
			// 
			resources.ApplyResources(this.pictureBox, "pictureBox");
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.TabStop = false;
			// 
			// DEditLicenseKey
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblIpsLimit);
			this.Controls.Add(this.edLicenseKey);
			this.Controls.Add(this.lblLicenseKey);
			this.Controls.Add(this.lblEvalPeriod);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblUp);
			this.Controls.Add(this.pictureBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DEditLicenseKey";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.DEditLicenseKey_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public DEditLicenseKey()
		{
			InitializeComponent();
			crmiLicense = new Licensing();
		}


		private void DEditLicenseKey_Load(object sender, System.EventArgs e)
		{
			// Enter routes to btnOK_Click, so the same validation runs as for a mouse click, and
			// Escape closes with Cancel.
			AcceptButton = this.btnOK;
			CancelButton = this.btnCancel;

			LicenseValidator licenseValidator = new LicenseValidator(crmiLicense.LicenseKey);

			edLicenseKey.Text = crmiLicense.LicenseKey;
			lblIpsLimit.Text = "";
			if (licenseValidator.IsValid)
			{
				if (licenseValidator.IsEvaluation)
				{
					lblEvalPeriod.Text = String.Format(Resources.EvaluationVersion, licenseValidator.DaysPassed, licenseValidator.EvaluationDays);
				}
				else
				{
					lblEvalPeriod.Text = Resources.ProductStatus + " " + Resources.VersionLicensed;
				}
				if (licenseValidator.IsUnlimited)
				{
					lblIpsLimit.Text = String.Format(Resources.ComputersLimit, Resources.Unlimited);
				}
				else
				{
					// A negative allowance is shown as 0; for example, ComputersAllowed of -1
					// shows a limit of 0.
					lblIpsLimit.Text = String.Format(Resources.ComputersLimit, licenseValidator.ComputersAllowed > 0 ? licenseValidator.ComputersAllowed : 0);
				}
			}
			else
			{
				lblEvalPeriod.Text = Resources.InvalidKey;
				// An invalid key is reported as allowing zero computers.
				lblIpsLimit.Text = String.Format(Resources.ComputersLimit, 0);
			}
		}

		private void SaveData()
		{
			string licenseKey = edLicenseKey.Text.Trim();
			// A blank box is saved as "EVALUATION", the same substitution ValidateDialog makes, so
			// the key that was validated is the key that is stored.
			if (licenseKey.Length == 0)
			{
				licenseKey = "EVALUATION";
			}
			crmiLicense.LicenseKey = licenseKey;
			crmiLicense.SaveUpdates();
		}

		/// <summary>
		/// Called when the user clicks the OK button.
		/// </summary>
		private bool ValidateDialog()
		{
			// Check if the license is valid
			string licenseKey = edLicenseKey.Text.Trim();
			if (licenseKey.Length == 0)
			{
				licenseKey = "EVALUATION";
			}
			LicenseValidator licenseValidator = new LicenseValidator(licenseKey);
			// On an invalid key, warn and select the text so the user can retype it without
			// clearing the box first.
			if ( ! licenseValidator.IsValid)
			{
				MsgBox.Show(Resources.InvalidLicenseMsg, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				edLicenseKey.SelectAll();
				edLicenseKey.Focus();
				return false;
			}

			// Check if evaluation has expired
			if (licenseValidator.IsEvaluation && licenseValidator.IsExpired)
			{
				// For an expired evaluation key, Yes accepts it at once and skips the
				// computer-count check below; No returns focus to the key box.
				if (MsgBox.Show(Resources.EvaluationExpiredKey, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					return true;
				}
				else
				{
					edLicenseKey.SelectAll();
					edLicenseKey.Focus();
					return false;
				}
			}

			// Check if the number of configured computers exceeds the number to which this license is limited.
			ComputersManager cm = new ComputersManager();
			int computersCount = cm.GetAllComputers().Count;
			// For example, with 5 computers configured and 3 allowed, the message reports 2
			// computers over the limit and the dialog stays open.
			if (licenseValidator.ComputersAllowed < computersCount)
			{
				MsgBox.Show(String.Format(Resources.MoreComputersConfigured, computersCount - licenseValidator.ComputersAllowed), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				edLicenseKey.Focus();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Called when the user clicks the OK button.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// If validation fails, DialogResult is not set, so the modal dialog stays open for
			// another attempt.
			bool success = ValidateDialog();
			if (success)
			{
				// Perform a save and close the window
				SaveData();
				DialogResult = DialogResult.OK;
			}
		}
	}
}
