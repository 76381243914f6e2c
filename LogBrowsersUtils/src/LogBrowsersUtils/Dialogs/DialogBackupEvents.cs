/*
 * Modal fixed-size dialog whose OK and Cancel buttons close it with their DialogResult; the caller
 * then reads spinHours.Value, which the control keeps between 1 and 876000 and starts at 24.
 */
using System;
using System.Windows.Forms;

namespace LogBrowsersUtils.Dialogs
{
	/// <summary>
	/// Asks for the number of hours back from now whose events of the current view are moved to
	/// the backup database.
	/// </summary>
	public class DialogBackupEvents : Form
	{
		private Label lblHours;
		/// <summary>
		/// The number of hours; the browsers read its Value.
		/// </summary>
		public NumericUpDown spinHours;
		private Label lblHoursUnit;
		private Button btnOk;
		private Button btnCancel;

		public DialogBackupEvents()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblHours = new System.Windows.Forms.Label();
			this.spinHours = new System.Windows.Forms.NumericUpDown();
			this.lblHoursUnit = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.spinHours)).BeginInit();
			this.SuspendLayout();
			// 
			// lblHours
			// 
			this.lblHours.Location = new System.Drawing.Point(12, 14);
			this.lblHours.Name = "lblHours";
			this.lblHours.Size = new System.Drawing.Size(200, 30);
			this.lblHours.Text = "Move to the backup database the events of the last:";
			// 
			// spinHours
			// 
			this.spinHours.Location = new System.Drawing.Point(218, 18);
			this.spinHours.Maximum = new decimal(new int[] { 876000, 0, 0, 0 });
			this.spinHours.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.spinHours.Name = "spinHours";
			this.spinHours.Size = new System.Drawing.Size(80, 20);
			this.spinHours.TabIndex = 0;
			this.spinHours.Value = new decimal(new int[] { 24, 0, 0, 0 });
			// 
			// lblHoursUnit
			// 
			this.lblHoursUnit.Location = new System.Drawing.Point(304, 20);
			this.lblHoursUnit.Name = "lblHoursUnit";
			this.lblHoursUnit.Size = new System.Drawing.Size(64, 16);
			this.lblHoursUnit.Text = "hours";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(212, 56);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(293, 56);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// DialogBackupEvents
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(380, 91);
			this.Controls.Add(this.lblHours);
			this.Controls.Add(this.spinHours);
			this.Controls.Add(this.lblHoursUnit);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogBackupEvents";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Back Up Events";
			((System.ComponentModel.ISupportInitialize)(this.spinHours)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
