/*
 * Borderless splash form with no control box or taskbar entry that shows a single product image;
 * its remaining layout comes from the form's resources.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LogMonitor
{
    public class SplashScreen : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureLogMonitor;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            { components.Dispose(); }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreen));
            this.pictureLogMonitor = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogMonitor)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureLogMonitor
            // 
            this.pictureLogMonitor.Image = LogMonitor.Properties.Resources.EventsManagerNew;
            resources.ApplyResources(this.pictureLogMonitor, "pictureLogMonitor");
            this.pictureLogMonitor.Name = "pictureLogMonitor";
            this.pictureLogMonitor.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.ControlBox = false;
            this.Controls.Add(this.pictureLogMonitor);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SplashScreen";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogMonitor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}
