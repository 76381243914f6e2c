/*
 * Edits the syslog settings in a property-page dialog. If IsSyslogsEnable is set before the form
 * loads, Load reads the "syslogConfiguration" module through ConfigNVPs into the checkbox and port
 * box; otherwise the FeatureDisabled panel is shown instead. Edits mark the page dirty,
 * ValidateData checks the port, and SaveData writes both values back through the ConfigNVPs
 * instance that Load created, so the flag must be set before the dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.PropertyPage;

using GarreNo;
using selmcrmi;
using ConfigSyslog.Properties;

namespace ConfigSyslog
{
    public class DSyslogProperties : PropertyPageBase
    {
        /// <summary>
        /// Module and key names shared by Load and SaveData, so both sides read and write the same
        /// entries.
        /// </summary>
        class SyslogConfig
        {
            public static string Configuration = "syslogConfiguration";
            public static string Enabled = "enabled";
            public static string Port = "port";            
        }

        public DSyslogProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Created only in Load when the feature is enabled, and used by SaveData under the same
        /// condition; it stays null on a disabled page.
        /// </summary>
        ConfigNVPs crmiDefaults = null;

        private bool isSyslogsEnable;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabPage tabPageGeneral;
        private CommonUtils.PropertyPage.PropertyPageHeader propertyPageHeader1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkEnable;
        private System.Windows.Forms.TextBox edPort;
        private System.Windows.Forms.GroupBox groupBox;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Panel panelSyslog;
        private CommonUtils.PropertyPage.FeatureDisabled featureDisabled;

        public bool IsSyslogsEnable
        {
            get { return isSyslogsEnable; }
            set { isSyslogsEnable = value; }
        }

        private void OnChange(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        private bool DSyslogProperties_ValidateData()
        {
            // The trimmed text is written back into the box, so the trimmed value is the one that
            // gets saved.
            edPort.Text = edPort.Text.Trim();

            // With syslog unchecked, no checks run, so an empty or invalid port can still be saved
            // alongside "0".
            if (chkEnable.Checked)
            {
                if (edPort.Text.Length == 0)
                {
                    MsgBox.Show(Resources.InvalidPort, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    edPort.Focus();
                    return false;
                }
                try
                {
                    // Non-numeric text or an int overflow throws here, and out-of-range ports are
                    // turned into an exception too, so every failure shows the same message; "0"
                    // and "70000" fail, "514" passes.
                    int port = Convert.ToInt32(edPort.Text);
                    if ((port <= 0) || (port > 65535))
                        throw new Exception();
                }
                catch
                {
                    MsgBox.Show(Resources.InvalidPort, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    edPort.Focus();
                    return false;
                }
            }
            return true;
        }

        private void DSyslogProperties_SaveData(bool isNew, PropertyPageBase sender)
        {
            // With the feature off nothing is written, and any stored configuration is left as it
            // was.
            if (IsSyslogsEnable)
            {
                // Enabled is stored as "1" or "0"; Load treats any stored value other than "1" as
                // unchecked.
                crmiDefaults.SetValue(SyslogConfig.Configuration, SyslogConfig.Enabled, chkEnable.Checked ? "1" : "0");
                crmiDefaults.SetValue(SyslogConfig.Configuration, SyslogConfig.Port, edPort.Text);
            }            
        }

        private void DSyslogProperties_Load(object sender, EventArgs e)
        {
            if (IsSyslogsEnable)
            {
                crmiDefaults = new ConfigNVPs();

                // Load values
                Dictionary<string, string> options_list = crmiDefaults.GetConfigNVPsForModule(SyslogConfig.Configuration);

                // Check whether the configured values exist, assign them else assig defaut values
                if (options_list.ContainsKey(SyslogConfig.Enabled))
                {
                    this.chkEnable.Checked = options_list[SyslogConfig.Enabled] == "1";
                }
                else
                {
                    this.chkEnable.Checked = false;
                }
                if (options_list.ContainsKey(SyslogConfig.Port))
                {
                    this.edPort.Text = options_list[SyslogConfig.Port];
                }
                else
                {
                    // 514, the standard syslog port, is used when no port was stored.
                    this.edPort.Text = "514";
                }
            }

            // Filling the controls above fires OnChange, so the dirty flag is cleared only after
            // they are set.
            IsDirty = false;
            panelSyslog.Visible = IsSyslogsEnable;
            featureDisabled.Visible = !(IsSyslogsEnable);
        }

        private void edPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Codes up to 31 are control keys such as backspace (8) and pass through, while any
            // other non-digit is swallowed with a beep; pasted text is not filtered, so
            // ValidateData still parses the final text.
            if (e.KeyChar > 31)
            {
                if ((e.KeyChar < '0') || (e.KeyChar > '9'))
                {
                    e.Handled = true;
                    MsgBox.MessageBeep(int.MaxValue);
                }
            }
        }

        private void featureDisabled_UpdateLicenseLinkClicked(object sender, EventArgs e)
        {
            SyslogPage.OpenExtraInfoHtml("UpdateLicense");
        }

        private void featureDisabled_MoreDetailsLinkClicked(object sender, EventArgs e)
        {
            SyslogPage.OpenExtraInfoHtml("SyslogLink");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DSyslogProperties));
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.panelSyslog = new System.Windows.Forms.Panel();
            this.chkEnable = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.edPort = new System.Windows.Forms.TextBox();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.featureDisabled = new CommonUtils.PropertyPage.FeatureDisabled();
            this.propertyPageHeader1 = new CommonUtils.PropertyPage.PropertyPageHeader();
            this.tabProperties.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.panelSyslog.SuspendLayout();
            this.groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // tabProperties
            // 
            this.tabProperties.Controls.Add(this.tabPageGeneral);
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // tabPageGeneral
            // 
            this.tabPageGeneral.Controls.Add(this.panelSyslog);
            this.tabPageGeneral.Controls.Add(this.featureDisabled);
            this.tabPageGeneral.Controls.Add(this.propertyPageHeader1);
            resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // panelSyslog
            // 
            this.panelSyslog.Controls.Add(this.chkEnable);
            this.panelSyslog.Controls.Add(this.label1);
            this.panelSyslog.Controls.Add(this.edPort);
            this.panelSyslog.Controls.Add(this.groupBox);
            resources.ApplyResources(this.panelSyslog, "panelSyslog");
            this.panelSyslog.Name = "panelSyslog";
            // 
            // chkEnable
            // 
            resources.ApplyResources(this.chkEnable, "chkEnable");
            this.chkEnable.Name = "chkEnable";
            this.chkEnable.UseVisualStyleBackColor = true;
            this.chkEnable.CheckedChanged += new System.EventHandler(this.OnChange);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // edPort
            // 
            resources.ApplyResources(this.edPort, "edPort");
            this.edPort.Name = "edPort";
            this.edPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edPort_KeyPress);
            this.edPort.TextChanged += new System.EventHandler(this.OnChange);
            // 
            // groupBox
            // 
            this.groupBox.Controls.Add(this.lblDescription);
            this.groupBox.Controls.Add(this.pictureBox);
            resources.ApplyResources(this.groupBox, "groupBox");
            this.groupBox.Name = "groupBox";
            this.groupBox.TabStop = false;
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.AutoEllipsis = true;
            this.lblDescription.Name = "lblDescription";
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // featureDisabled
            // 
            resources.ApplyResources(this.featureDisabled, "featureDisabled");
            this.featureDisabled.Name = "featureDisabled";
            this.featureDisabled.UpdateLicenseLinkClicked += new System.EventHandler(this.featureDisabled_UpdateLicenseLinkClicked);
            this.featureDisabled.MoreDetailsLinkClicked += new System.EventHandler(this.featureDisabled_MoreDetailsLinkClicked);
            // 
            // propertyPageHeader1
            // 
            resources.ApplyResources(this.propertyPageHeader1, "propertyPageHeader1");
            this.propertyPageHeader1.Image = global::ConfigSyslog.Properties.Resources.syslog32;
            this.propertyPageHeader1.Name = "propertyPageHeader1";
            this.propertyPageHeader1.TabStop = false;
            // 
            // DSyslogProperties
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Name = "DSyslogProperties";
            this.SaveData += new CommonUtils.PropertyPage.PropertyPageBase.SaveDataDelegate(this.DSyslogProperties_SaveData);
            this.ValidateData += new CommonUtils.PropertyPage.PropertyPageBase.ValidateDataDelegate(this.DSyslogProperties_ValidateData);
            this.Load += new System.EventHandler(this.DSyslogProperties_Load);
            this.tabProperties.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.panelSyslog.ResumeLayout(false);
            this.panelSyslog.PerformLayout();
            this.groupBox.ResumeLayout(false);
            this.groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
