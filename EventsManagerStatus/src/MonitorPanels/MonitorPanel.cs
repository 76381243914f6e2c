/*
 * A collapsible panel whose header strip shows a title, an expand/collapse button and an optional
 * extra button. Collapsing saves the current height in a field and shrinks the control to the
 * header label's height plus 4. Expanding restores the saved height. A click on the expand button
 * flips the state, resizes the panel, then raises AfterExpand or AfterCollapse. Clicks on the
 * extra button are passed on through ExtraBtnClick. Derived panels can override OnRequest; the
 * base version returns null.
 */
#region using...
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace EventsManagerStatus.MonitorPanels
{
	public class MonitorPanel : System.Windows.Forms.UserControl
	{

		public event DelgateEvent AfterExpand;
		public event DelgateEvent AfterCollapse;
		public event DelgateEvent  ExtraBtnClick;
		
		private bool expanded = true;
		private IMonitorPanelsCreator panelsCreator;
		/// <summary>
		/// Height to restore on expand. It starts as the designed size and is overwritten each time
		/// the panel collapses.
		/// </summary>
		int height;
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton btnExpand;
        private System.Windows.Forms.ToolStripLabel btnTitle;
        private System.Windows.Forms.ToolStripLabel toolStripLabel;
        private System.Windows.Forms.ToolStripButton btnExtra;
		

		public MonitorPanel()
		{
			InitializeComponent();
			// Read after InitializeComponent has applied the resources, so the first expand
			// returns to the designed height.
			height = Height;
			toolStrip.Renderer = new SysRenderer();
		}

		public IMonitorPanelsCreator PanelsCreator
		{
			get { 
				return panelsCreator;
			}
			set {
				panelsCreator = value;
			}
		}
		
		public string Title
		{
			get {return btnTitle.Text;}
			set {btnTitle.Text = value;}
		}
		
		public Font TitleFont
		{
			get {return btnTitle.Font;}
			set {btnTitle.Font = value;}
		}
		
		public Color TitleColor
		{
			get {return btnTitle.ForeColor;}
			set {btnTitle.ForeColor = value;}
		}
		
		public Image TitleIcon
		{
			get {return btnTitle.Image;}
			set {btnTitle.Image = value;}
		}
		
		
		public bool Expanded
		{
			get {return expanded;}
			// Setting false collapses the panel at once. Setting true only records the state and
			// leaves the size as it is.
			set {
				expanded = value;
				if(!expanded) 
					ExpandPanel();
			}
		}

		public bool ExtraBtnVisible
		{
			get {return  btnExtra.Visible;}
			set {btnExtra.Visible = value;}
		}
		
		public Image ExtraBtnImage
		{
			get {return  btnExtra.Image;}
			set {btnExtra.Image = value;}
		}
		
		public string ExtraBtnToolTip
		{
			get {return btnExtra.ToolTipText;}
			set {btnExtra.ToolTipText = value;}
		}
		
		public virtual object OnRequest(string senderId, string method, params object[] list)
		{
			return null;	
		}
	
	
		private void ExpandPanel()
		{
			if(!expanded) {
				// Save the height before shrinking so the expand branch can return to it.
				this.height = this.Height;
				// Example: with a 20-pixel header label the collapsed panel is 24 pixels high, and
				// its width is kept.
				this.Size = new Size(Width, this.toolStripLabel.Size.Height + 4);
				btnExpand.Image = EventsManagerStatus.Properties.Resources.Expand;
				
			} else {
				this.Size = new Size(Width, this.height);
				btnExpand.Image = EventsManagerStatus.Properties.Resources.Collapse;
			
			}
		}
		
		
		public delegate void DelgateEvent(object sender, System.EventArgs e);
		
		private void btnExpand_Click(object sender, System.EventArgs e)
		{
			// The flag flips before ExpandPanel so the resize acts on the new state. The handlers
			// then get the panel itself as sender.
			expanded = !expanded;
			ExpandPanel();
			if(expanded) {
				if(AfterExpand!= null)
					AfterExpand(this, e);
			} else {
				if(AfterCollapse!= null)
					AfterCollapse(this,e);
			}
		}

		private void btnExtra_Click(object sender, System.EventArgs e)
		{
			// Forwards the button's own sender, so handlers receive the ToolStripButton rather
			// than the panel.
			if(ExtraBtnClick != null)
				ExtraBtnClick(sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonitorPanel));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.btnExpand = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.btnTitle = new System.Windows.Forms.ToolStripLabel();
            this.btnExtra = new System.Windows.Forms.ToolStripButton();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            //             
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnExpand,
            this.toolStripLabel,
            this.btnTitle,
            this.btnExtra});
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // btnExpand
            // 
            this.btnExpand.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnExpand.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnExpand.Image = global::EventsManagerStatus.Properties.Resources.Collapse;
            resources.ApplyResources(this.btnExpand, "btnExpand");
            this.btnExpand.Name = "btnExpand";
            this.btnExpand.Click += new System.EventHandler(this.btnExpand_Click);
            // 
            // toolStripLabel
            // 
            this.toolStripLabel.Name = "toolStripLabel";
            resources.ApplyResources(this.toolStripLabel, "toolStripLabel");
            // 
            // btnTitle
            // 
            this.btnTitle.Name = "btnTitle";
            resources.ApplyResources(this.btnTitle, "btnTitle");
            // 
            // btnExtra
            // 
            this.btnExtra.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnExtra, "btnExtra");
            this.btnExtra.Name = "btnExtra";
            this.btnExtra.Click += new System.EventHandler(this.btnExtra_Click);
            // 
            // MonitorPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.toolStrip);
            this.DoubleBuffered = true;
            this.Name = "MonitorPanel";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
	}
}
