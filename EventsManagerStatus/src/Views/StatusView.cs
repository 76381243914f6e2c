/*
 * A base view with a header holding an icon, a title and a wrapping description, above a main
 * panel that derived views fill. The header height follows the description label. Derived views
 * reach the main panel, the panel creator and the monitor panel list through protected members.
 */
#region using...

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using GarreNo;
using selmcrmi.PannelSettings;
using EventsManagerStatus;
using System.Resources;

using EventsManagerStatus.MonitorPanels;

#endregion

namespace EventsManagerStatus.Views
{
	public class StatusView : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private CommonUtils.AutoLabel lblDescription;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Panel panelTop;
		protected System.Windows.Forms.Panel panelMain;
		protected IMonitorPanelsCreator panelsCreator;
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusView));
            this.lblDescription = new CommonUtils.AutoLabel();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelMain = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.MaxHeight = 39;
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.TabStop = false;
            this.lblDescription.Resize += new System.EventHandler(this.lblDescription_Resize);
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::EventsManagerStatus.Properties.Resources.Mon32;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.pictureBox);
            this.panelTop.Controls.Add(this.lblDescription);
            this.panelTop.Controls.Add(this.lblTitle);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // 
            // StatusView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.panelTop);
            this.Name = "StatusView";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);

		}

		/// <summary>
		/// Filled by derived views as they create panels. The public setter replaces the whole
		/// list.
		/// </summary>
		protected List<MonitorPanels.MonitorPanel> panelsList = new List<MonitorPanels.MonitorPanel>();


		public StatusView()
		{
			InitializeComponent();

		}

		#region public properties
		public string Title
		{
			get {return lblTitle.Text;}
			set {lblTitle.Text = value;}
		}

		public string TitleDescription
		{
			get  {return lblDescription.Caption;}
			set {lblDescription.Caption = value;}

		}

		public Image TitleImage
		{
			get {return pictureBox.Image;}
			set {pictureBox.Image = value;}
		}

		public List<MonitorPanels.MonitorPanel> PanelsList
		{
			get {return panelsList;}
			set {panelsList = value;}
		}
		#endregion
		
		
		#region events...

		private void lblDescription_Resize(object sender, System.EventArgs e)
		{
			// Keeps the header ending 7 pixels below the label. Example: a label whose bottom is
			// at 50 gives a 57-pixel header.
			panelTop.Height = lblDescription.Bottom + 7;
		}
		#endregion	
	}
}
