/*
 * Modal dialog whose OK and Cancel buttons close it with their DialogResult; the caller then reads
 * Result, which maps the two radio buttons to an Action.
 */
using System;
using System.Windows.Forms;

namespace LogBrowsersUtils.Dialogs
{
	/// <summary>
	/// Asks how the events of the current view are cleared: moved to the backup database first, or
	/// deleted.
	/// </summary>
	public class DialogClearEvents : Form
	{
		/// <summary>
		/// The choice made. Backup is the name the Windows events browser uses for BackupAllOption.
		/// </summary>
		public enum Action
		{
			BackupAllOption,
			DeleteOption,
			/// <summary>
			/// An alias with the same value, so Result compares equal to Backup whenever it is
			/// BackupAllOption.
			/// </summary>
			Backup = BackupAllOption
		}

		private Label lblQuestion;
		private RadioButton rbBackup;
		private RadioButton rbDelete;
		private Button btnOk;
		private Button btnCancel;

		public DialogClearEvents()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets the chosen action.
		/// </summary>
		public Action Result
		{
			// Both radio buttons sit directly on the form, so checking one unchecks the other, and
			// rbBackup starts checked; the default is therefore BackupAllOption.
			get { return rbBackup.Checked ? Action.BackupAllOption : Action.DeleteOption; }
		}

		private void InitializeComponent()
		{
			this.lblQuestion = new System.Windows.Forms.Label();
			this.rbBackup = new System.Windows.Forms.RadioButton();
			this.rbDelete = new System.Windows.Forms.RadioButton();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblQuestion
			// 
			this.lblQuestion.Location = new System.Drawing.Point(12, 12);
			this.lblQuestion.Name = "lblQuestion";
			this.lblQuestion.Size = new System.Drawing.Size(356, 30);
			this.lblQuestion.Text = "All the events of the current view will be removed from the main database. What do you want to do with them?";
			// 
			// rbBackup
			// 
			this.rbBackup.Checked = true;
			this.rbBackup.Location = new System.Drawing.Point(24, 48);
			this.rbBackup.Name = "rbBackup";
			this.rbBackup.Size = new System.Drawing.Size(344, 20);
			this.rbBackup.TabIndex = 0;
			this.rbBackup.TabStop = true;
			this.rbBackup.Text = "&Move them to the backup database";
			// 
			// rbDelete
			// 
			this.rbDelete.Location = new System.Drawing.Point(24, 72);
			this.rbDelete.Name = "rbDelete";
			this.rbDelete.Size = new System.Drawing.Size(344, 20);
			this.rbDelete.TabIndex = 1;
			this.rbDelete.Text = "&Delete them";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(212, 104);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(293, 104);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// DialogClearEvents
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(380, 139);
			this.Controls.Add(this.lblQuestion);
			this.Controls.Add(this.rbBackup);
			this.Controls.Add(this.rbDelete);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogClearEvents";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Clear All Events";
			this.ResumeLayout(false);
		}
	}
}
