/*
 * Edits a colour filter that has a single condition line; Filter must be set before the dialog is
 * shown, because Load reads it and adds an empty line if it has none. Change opens a
 * DialogFilterCondition built by DialogFilter.ConditionDialog, and DialogFilter.SetLine writes the
 * chosen condition back into that line. OK first asks for a condition if none is set yet. It then
 * copies the colour and the condition text into the filter, and gives an unsaved filter a negative
 * id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static selmcrmi.FiltersSettings;
using LogType = selmcrmi.DbStructure.LogType;

namespace LogBrowsersUtils.Dialogs
{
	/// <summary>
	/// Edits one colour filter: the condition of its single line (made with DialogFilterCondition)
	/// and its colour. The filter is named after its condition.
	/// </summary>
	public class DialogColorFilterCondition : Form
	{
		#region Data Members

		private CrmiGateway crmiGateway;
		private LogType logType;
		private int columnType;
		/// <summary>
		/// The new filters not stored yet; a new filter gets an id below theirs until it is stored.
		/// </summary>
		private List<Filter> filtersToAdd;
		private string extTagField = "";
		private Filter filter;

		private Label lblCondition;
		private TextBox edCondition;
		private Button btnCondition;
		private Label lblColor;
		private ColorButton.ColorButton colorBtn;
		private Button btnOk;
		private Button btnCancel;

		#endregion

		public DialogColorFilterCondition(int columnType, LogType logType, List<Filter> filtersToAdd)
		{
			InitializeComponent();

			this.columnType = columnType;
			this.logType = logType;
			this.filtersToAdd = filtersToAdd;
			// One gateway per dialog, for the log type given, shared by the condition text and
			// SetLine.
			crmiGateway = new CrmiGateway(logType);
		}

		#region Properties

		/// <summary>
		/// Sets the column of the extended tags; extended tags are offered only when it is given.
		/// </summary>
		public string ExtTagField
		{
			get { return extTagField; }
			set { extTagField = value; }
		}

		/// <summary>
		/// Gets/sets the colour filter; its Lines hold the one line edited.
		/// </summary>
		public Filter Filter
		{
			get { return filter; }
			set { filter = value; }
		}

		private FilterLine Line
		{
			// Throws while the filter has no lines, so Load adds one before anything reads it.
			get { return filter.Lines.Lines[0]; }
		}

		#endregion

		#region Event Handlers

		private void DialogColorFilterCondition_Load(object sender, EventArgs e)
		{
			if (filter.Lines.Count == 0)
			{
				filter.Lines.Add(new FilterLine());
			}
			// A stored 0 counts as no colour, and the button keeps its designer default of Blue.
			if (filter.Color != 0)
			{
				colorBtn.Color = Color.FromArgb(filter.Color);
			}
			ShowCondition();
		}

		private void ShowCondition()
		{
			// An empty SqlFieldName means no condition has been chosen yet, so the box stays
			// blank.
			edCondition.Text = string.IsNullOrEmpty(Line.SqlFieldName) ? "" : DialogFilter.GetLineText(crmiGateway, Line);
		}

		private bool EditCondition()
		{
			// The second argument is true only when extTagField is set; the table name is empty,
			// the backup database is off, and the current line pre-fills the dialog.
			DialogFilterCondition dlg = DialogFilter.ConditionDialog(logType, !string.IsNullOrEmpty(extTagField), columnType, "", false, Line);
			// On cancel the line is left as it was and false is returned.
			if (dlg.ShowDialog(this) != DialogResult.OK)
			{
				return false;
			}
			DialogFilter.SetLine(crmiGateway, dlg, Line, extTagField);
			ShowCondition();
			return true;
		}

		private void btnCondition_Click(object sender, EventArgs e)
		{
			EditCondition();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// A new filter is first asked for its condition.
			if (string.IsNullOrEmpty(Line.SqlFieldName) && !EditCondition())
			{
				// The form stays open, because btnOk has no DialogResult of its own.
				return;
			}

			filter.Color = colorBtn.Color.ToArgb();
			// The name is the condition text, as it was last shown by ShowCondition.
			filter.Name = edCondition.Text;
			// Id 0 marks a filter not stored yet. It takes one below the lowest pending id,
			// counting 0 as the ceiling. For example, pending ids -1 and -3 give -4, and an empty
			// list gives -1.
			if (filter.Id == 0)
			{
				int id = 0;
				foreach (Filter added in filtersToAdd)
				{
					id = Math.Min(id, added.Id);
				}
				filter.Id = id - 1;
			}
			// Closing happens only here, once the checks above have passed.
			DialogResult = DialogResult.OK;
		}

		#endregion

		private void InitializeComponent()
		{
			this.lblCondition = new System.Windows.Forms.Label();
			this.edCondition = new System.Windows.Forms.TextBox();
			this.btnCondition = new System.Windows.Forms.Button();
			this.lblColor = new System.Windows.Forms.Label();
			this.colorBtn = new ColorButton.ColorButton();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblCondition
			// 
			this.lblCondition.Location = new System.Drawing.Point(12, 15);
			this.lblCondition.Name = "lblCondition";
			this.lblCondition.Size = new System.Drawing.Size(70, 16);
			this.lblCondition.Text = "Condition:";
			// 
			// edCondition
			// 
			this.edCondition.Location = new System.Drawing.Point(86, 12);
			this.edCondition.Name = "edCondition";
			this.edCondition.ReadOnly = true;
			this.edCondition.Size = new System.Drawing.Size(201, 20);
			this.edCondition.TabStop = false;
			// 
			// btnCondition
			// 
			this.btnCondition.Location = new System.Drawing.Point(293, 10);
			this.btnCondition.Name = "btnCondition";
			this.btnCondition.Size = new System.Drawing.Size(75, 23);
			this.btnCondition.TabIndex = 0;
			this.btnCondition.Text = "&Change...";
			this.btnCondition.Click += new System.EventHandler(this.btnCondition_Click);
			// 
			// lblColor
			// 
			this.lblColor.Location = new System.Drawing.Point(12, 47);
			this.lblColor.Name = "lblColor";
			this.lblColor.Size = new System.Drawing.Size(70, 16);
			this.lblColor.Text = "Colour:";
			// 
			// colorBtn
			// 
			this.colorBtn.Automatic = "Automatic";
			this.colorBtn.Color = System.Drawing.Color.Blue;
			this.colorBtn.Location = new System.Drawing.Point(86, 42);
			this.colorBtn.MoreColors = "More Colors...";
			this.colorBtn.Name = "colorBtn";
			this.colorBtn.Size = new System.Drawing.Size(60, 23);
			this.colorBtn.TabIndex = 1;
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(212, 80);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(293, 80);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// DialogColorFilterCondition
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(380, 115);
			this.Controls.Add(this.lblCondition);
			this.Controls.Add(this.edCondition);
			this.Controls.Add(this.btnCondition);
			this.Controls.Add(this.lblColor);
			this.Controls.Add(this.colorBtn);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogColorFilterCondition";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Colour Filter";
			this.Load += new System.EventHandler(this.DialogColorFilterCondition_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
