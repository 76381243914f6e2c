/*
 * Shows the nine audit categories of an AuditPolicy as rows of a two-column check list: column 0
 * is success auditing and column 1 is failure auditing. The constructor creates the rows through
 * LoadItems. Callers then push a policy into the boxes with LoadAudit and read the boxes back with
 * SaveAudit. LoadItems, GetDefaultPolicy, LoadAudit and SaveAudit all use the same fixed category
 * order, so row i always means the same category. The defaults button builds a fresh policy,
 * applies GetDefaultPolicy to it and loads it into the rows.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CommonUtils;
using selmcrmi.ComputersSettings;

namespace Computers
{
    public class DlgAuditPolicy : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label labelProfilesHeader;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBoxProfiles;
        /// <summary>
        /// Each row holds two check values. LoadItems creates exactly nine rows, and LoadAudit and
        /// SaveAudit index them as 0 to 8.
        /// </summary>
        private MultiCheckListBox multiCheckListBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnSetDefaults;

        private System.ComponentModel.IContainer components;

        public DlgAuditPolicy()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The rows must exist before LoadAudit or SaveAudit index Items[0..8], so they are
            // created right after the controls.
            this.LoadItems();
        }

        /// <summary>
        /// Works on the AuditFlags reached through the policy's nine properties, in the same order
        /// as the list rows.
        /// </summary>
        public static void GetDefaultPolicy(AuditPolicy policy)
        {
            AuditFlags[] flags = new AuditFlags[]
            {
                policy.AccountLogon,
                policy.DirectoryServicesAccess,
                policy.AccountManagement,
                policy.LogonEvents,
                policy.ObjectAccess,
                policy.PolicyChange,
                policy.PrivilegeUse,
                policy.ProcessTracking,
                policy.SystemEvents
            };
            for (int i = 0; i < 9; i++)
            {
                // Indices 6 and 7 (PrivilegeUse and ProcessTracking) get false and every other
                // index gets true. For example, i=3 (LogonEvents) gets Success and Failure both
                // true, and i=6 gets both false.
                flags[i].Success = (i != 6) && (i != 7);
                flags[i].Failure = (i != 6) && (i != 7);
            }
        }

        public void LoadAudit(AuditPolicy policy)
        {
            // A null policy leaves the check boxes as they are.
            if (policy == null)
            {
                return;
            }

            AuditFlags[] flags = new AuditFlags[]
            {
                policy.AccountLogon,
                policy.DirectoryServicesAccess,
                policy.AccountManagement,
                policy.LogonEvents,
                policy.ObjectAccess,
                policy.PolicyChange,
                policy.PrivilegeUse,
                policy.ProcessTracking,
                policy.SystemEvents
            };
            
            for (int i = 0; i < 9; i++)
            {
                // Column 0 takes Success and column 1 takes Failure, matching the two cells each
                // CheckItem is built with.
                this.multiCheckListBox.Items[i][0] = flags[i].Success;
                this.multiCheckListBox.Items[i][1] = flags[i].Failure; 
            }
        }

        public void SaveAudit(AuditPolicy policy)
        {
            AuditFlags[] flags = new AuditFlags[]
            {
                policy.AccountLogon,
                policy.DirectoryServicesAccess,
                policy.AccountManagement,
                policy.LogonEvents,
                policy.ObjectAccess,
                policy.PolicyChange,
                policy.PrivilegeUse,
                policy.ProcessTracking,
                policy.SystemEvents
            };
            for (int i = 0; i < 9; i++)
            {
                // The cast needs each cell to hold a bool.
                flags[i].Success = (bool)this.multiCheckListBox.Items[i][0];
                flags[i].Failure = (bool)this.multiCheckListBox.Items[i][1];
            }
        }

        private void LoadItems()
        {
            // This order fixes which category each row index means, and it must stay in step with
            // the flag arrays in the other three methods.
            string[] names = new string[]
            {
                Properties.Resources.AuditAccountLogonEvents,
                Properties.Resources.AuditDirectoryAccess,
                Properties.Resources.AuditAccountManagement,
                Properties.Resources.AuditLogonEvents,
                Properties.Resources.AuditObjectAccess,
                Properties.Resources.AuditPolicyChange,
                Properties.Resources.AuditPrivilegeUse,
                Properties.Resources.AuditProcessTracking,
                Properties.Resources.AuditSystemEvents
            };
            foreach (string name in names)
            {
                // The 2 gives each row one cell per column, matching ColumnsCount on the list box.
                MultiCheckListBox.CheckItem ci = new MultiCheckListBox.CheckItem(name, 2);
                this.multiCheckListBox.Items.Add(ci);
            }
        }

        private void SetDefaults()
        {
            AuditPolicy policy = new AuditPolicy();
            GetDefaultPolicy(policy);
            LoadAudit(policy);
            // The list box is owner-drawn, so Refresh is needed to repaint the new check states.
            this.multiCheckListBox.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgAuditPolicy));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.labelProfilesHeader = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBoxProfiles = new System.Windows.Forms.PictureBox();
            this.multiCheckListBox = new CommonUtils.MultiCheckListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.btnSetDefaults = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProfiles)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // labelProfilesHeader
            // 
            resources.ApplyResources(this.labelProfilesHeader, "labelProfilesHeader");
            this.labelProfilesHeader.Name = "labelProfilesHeader";
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pictureBoxProfiles
            // 
            this.pictureBoxProfiles.Image = global::Computers.Properties.Resources.ieframe_36866;
            resources.ApplyResources(this.pictureBoxProfiles, "pictureBoxProfiles");
            this.pictureBoxProfiles.Name = "pictureBoxProfiles";
            this.pictureBoxProfiles.TabStop = false;
            // 
            // multiCheckListBox
            // 
            this.multiCheckListBox.ColumnsCount = 2;
            this.multiCheckListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.multiCheckListBox.FormattingEnabled = true;
            resources.ApplyResources(this.multiCheckListBox, "multiCheckListBox");
            this.multiCheckListBox.Name = "multiCheckListBox";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // btnSetDefaults
            // 
            resources.ApplyResources(this.btnSetDefaults, "btnSetDefaults");
            this.btnSetDefaults.Name = "btnSetDefaults";
            this.btnSetDefaults.UseVisualStyleBackColor = true;
            this.btnSetDefaults.Click += new System.EventHandler(this.btnSetDefaults_Click);
            // 
            // DlgAuditPolicy
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnSetDefaults);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.multiCheckListBox);
            this.Controls.Add(this.labelProfilesHeader);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBoxProfiles);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgAuditPolicy";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DlgAuditPolicy_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxProfiles)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        private void DlgAuditPolicy_Load(object sender, System.EventArgs e)
        {
        }

        private void btnSetDefaults_Click(object sender, System.EventArgs e)
        {
            SetDefaults();
        }


    }
}
