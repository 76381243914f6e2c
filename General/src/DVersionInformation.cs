using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CalvaTro.Services;
using selmcrmi;
using CommonUtils.PropertyPage;

namespace General
{
	/// <summary>
	/// General information about the product.
	/// </summary>
	public class DVersionInformation : PropertyPageBase
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabPage tabPage1;
		private CommonUtils.PropertyPage.PropertyPageHeader propertyPageHeader1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox chkCheckForNewerBuilds;
		private System.Windows.Forms.Button btnCheckUpdate;
		private System.Windows.Forms.Label lblBuild;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblCopyright;
		private System.Windows.Forms.RichTextBox txProduct;
		private System.Windows.Forms.Label lblProduct;
		/// <summary>
		/// When true, the Load handler starts an update check at once; callers set it through
		/// CheckForUpdates before the page loads.
		/// </summary>
		private bool checkForUpdates = false;
		private Branding brandInfo;
		private string productName;
		/// <summary>
		/// Holds the product name, a blank line and the status line; the callback rewrites only
		/// index 2 and reassigns the whole array so the first two lines stay.
		/// </summary>
		private string[] statusLines;
		/// <summary>
		/// If this is null, StartUpdatesCheck does nothing, so neither the button nor the startup
		/// check has any effect.
		/// </summary>
		private CheckForUpdatesService updatesCheckingService;
		/// <summary>
		/// Its BuildNumber is the local build that the build number reported by the service is
		/// compared against.
		/// </summary>
		private GlobalConfig globalConfig;

		/// <summary>
		/// Cleans up any resources being used.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DVersionInformation));
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkCheckForNewerBuilds = new System.Windows.Forms.CheckBox();
			this.btnCheckUpdate = new System.Windows.Forms.Button();
			this.lblBuild = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.txProduct = new System.Windows.Forms.RichTextBox();
			this.lblProduct = new System.Windows.Forms.Label();
			this.propertyPageHeader1 = new CommonUtils.PropertyPage.PropertyPageHeader();
			this.tabProperties.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabProperties
			// 
			this.tabProperties.Controls.Add(this.tabPage1);
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.groupBox1);
			this.tabPage1.Controls.Add(this.btnCheckUpdate);
			this.tabPage1.Controls.Add(this.lblBuild);
			this.tabPage1.Controls.Add(this.lblVersion);
			this.tabPage1.Controls.Add(this.lblCopyright);
			this.tabPage1.Controls.Add(this.txProduct);
			this.tabPage1.Controls.Add(this.lblProduct);
			this.tabPage1.Controls.Add(this.propertyPageHeader1);
			resources.ApplyResources(this.tabPage1, "tabPage1");
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.chkCheckForNewerBuilds);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// chkCheckForNewerBuilds
			// 
			resources.ApplyResources(this.chkCheckForNewerBuilds, "chkCheckForNewerBuilds");
			this.chkCheckForNewerBuilds.Name = "chkCheckForNewerBuilds";
			this.chkCheckForNewerBuilds.CheckedChanged += new System.EventHandler(this.chkCheckForNewerBuilds_CheckedChanged);
			// 
			// btnCheckUpdate
			// 
			resources.ApplyResources(this.btnCheckUpdate, "btnCheckUpdate");
			this.btnCheckUpdate.Name = "btnCheckUpdate";
			this.btnCheckUpdate.Click += new System.EventHandler(this.btnCheckUpdate_Click);
			// 
			// lblBuild
			// 
			resources.ApplyResources(this.lblBuild, "lblBuild");
			this.lblBuild.Name = "lblBuild";
			// 
			// lblVersion
			// 
			resources.ApplyResources(this.lblVersion, "lblVersion");
			this.lblVersion.Name = "lblVersion";
			// 
			// lblCopyright
			// 
			resources.ApplyResources(this.lblCopyright, "lblCopyright");
			this.lblCopyright.Name = "lblCopyright";
			// 
			// txProduct
			// 
			this.txProduct.BackColor = System.Drawing.SystemColors.ControlLight;
			resources.ApplyResources(this.txProduct, "txProduct");
			this.txProduct.Name = "txProduct";
			this.txProduct.ReadOnly = true;
			// 
			// lblProduct
			// 
			resources.ApplyResources(this.lblProduct, "lblProduct");
			this.lblProduct.Name = "lblProduct";
			// 
			// propertyPageHeader1
			// 
			resources.ApplyResources(this.propertyPageHeader1, "propertyPageHeader1");
			this.propertyPageHeader1.Image = ((System.Drawing.Image)(resources.GetObject("propertyPageHeader1.Image")));
			this.propertyPageHeader1.Name = "propertyPageHeader1";
			this.propertyPageHeader1.TabStop = false;
			// 
			// DVersionInformation
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.btnCancel;
			this.Name = "DVersionInformation";
			this.SaveData += new CommonUtils.PropertyPage.PropertyPageBase.SaveDataDelegate(this.DVersionInformation_SaveData);
			this.Load += new System.EventHandler(this.DVersionInformation_Load);
			this.tabProperties.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		///  Constructor
		/// </summary>
		public DVersionInformation()
		{
			InitializeComponent();
			brandInfo = new Branding();
			// Three entries to match the status layout used by StartUpdatesCheck and the BuildData
			// callback.
			statusLines = new string[3];
			globalConfig = new GlobalConfig();
		}

		/// <summary>
		/// Indicates if the dialog should automatically check for new builds
		/// </summary>
		public bool CheckForUpdates
		{
			get {return checkForUpdates;}
			set {checkForUpdates = value;}
		}

		/// <summary>
		/// Starts a process that connects to the internet looking for newer builds
		/// </summary>
		public CheckForUpdatesService UpdatesCheckingService
		{
			set {updatesCheckingService = value;}
			get {return updatesCheckingService;}
		}

		private void btnCheckUpdate_Click(object sender, System.EventArgs e)
		{
			StartUpdatesCheck();
		}

		/// <summary>
		/// Initializes the control
		/// </summary>
		private void DVersionInformation_Load(object sender, System.EventArgs e)
		{
			this.Icon = null;

			productName = brandInfo.GetProperty("ProductNameLong");
			lblCopyright.Text = brandInfo.GetProperty("Copyright");
			lblProduct.Text = productName;
			txProduct.Text = productName;
			lblBuild.Text = Properties.Resources.Build + globalConfig.BuildNumber;
			// For example, a major version of 3 and a minor version of 1 append "3.1" after the
			// Version resource text.
			lblVersion.Text = Properties.Resources.Version + " " + brandInfo.GetProperty("ProductMajorVer") + "." + brandInfo.GetProperty("ProductMinorVer");

			// Are we checking for newer builds automatically on startup?
			if (checkForUpdates)
			{
				// Driven by the CheckForUpdates property, not by the saved checkbox, which is read
				// only after this point.
				StartUpdatesCheck();
			}

			// Determine whether or not we will check for newer builds automatically on startup
			ConfigNVPs configNVPs = new ConfigNVPs();
			System.Collections.Generic.Dictionary<string, string> nvps = configNVPs.GetConfigNVPsForModule("versionInfo");
			if (nvps.ContainsKey("checkAtStartup"))
			{
				// Only a stored "1" checks the box; any other value unchecks it, and a missing key
				// defaults to checked.
				chkCheckForNewerBuilds.Checked = (nvps["checkAtStartup"] == "1");
			}
			else
			{
				chkCheckForNewerBuilds.Checked = true;
			}

			// Reset here because setting Checked above fires CheckedChanged, which would otherwise
			// mark the page dirty during loading.
			IsDirty = false;
		}

		#region Checking for Updates

		private void StartUpdatesCheck()
		{
			if (UpdatesCheckingService != null)
			{
				GlobalConfig globalConfig = new GlobalConfig();

				// Stays disabled until the BuildData callback re-enables it, so a second request
				// cannot be started while one is pending.
				btnCheckUpdate.Enabled = false;

				UpdatesCheckingService.BuildData += new CheckForUpdatesService.BuildDataDelegate(UpdatesCheckingService_BuildData);
				// Sends the product signature, the language id and whether the current license is
				// an evaluation license.
				UpdatesCheckingService.GetBuildNumberAsync(brandInfo.GetProperty("ProductSignature"), globalConfig.LanguageId, IsEvaluation());

				// The status is written right after the request starts; the callback later
				// overwrites only the third line.
				txProduct.Clear();
				statusLines[0] = productName;
				statusLines[1] = "";
				statusLines[2] = Properties.Resources.CheckForNewerBuild;
				txProduct.Lines = statusLines;
			}
		}

		private bool IsEvaluation()
		{
			try
			{
				Licensing crmiLicensing = new Licensing();
				LicenseValidator licenseValidator = new LicenseValidator(crmiLicensing.LicenseKey);
				return licenseValidator.IsEvaluation;
			}
			catch
			{
				// Any failure while reading or validating the license is treated as an evaluation
				// license.
				return true;
			}
		}

		private void UpdatesCheckingService_BuildData(int buildNumber, Exception error)
		{
			if (error == null)
			{
				// For example, a reported build of 1200 against a local "1150" shows the new-build
				// message with 1200; an equal or lower number shows the no-new-build text.
				if (buildNumber > Convert.ToInt32(globalConfig.BuildNumber))
				{
					statusLines[2] = Properties.Resources.NewBuildAvailable + buildNumber.ToString();
				} 
				else
				{
					statusLines[2] = Properties.Resources.NoNewBuild;
				}
			}
			else
			{
				// On failure, the error message is placed into the InternalError resource text.
				statusLines[2] = String.Format(Properties.Resources.InternalError, error.Message);
			}

			txProduct.Lines = statusLines;

			btnCheckUpdate.Enabled = true;
		}
		#endregion

		#region Save updated data
		
		/// <summary>
		///  Let the parent form know we're dirty
		/// </summary>
		private void chkCheckForNewerBuilds_CheckedChanged(object sender, System.EventArgs e)
		{
			IsDirty = true;
		}

		/// <summary>
		///  Save the data!
		/// </summary>
		private void DVersionInformation_SaveData(bool isNew, PropertyPageBase sender)
		{
			ConfigNVPs configNVPs = new ConfigNVPs();
			// Stored as "1" or "0", which matches the test made in the Load handler.
			configNVPs.SetValue("versionInfo", "checkAtStartup", chkCheckForNewerBuilds.Checked  ? "1" : "0");
		}

		#endregion
	}
}
