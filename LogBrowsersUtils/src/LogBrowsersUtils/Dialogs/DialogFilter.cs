/*
 * Edits a filter's name, description and condition lines; if no Filter is set, Load creates an
 * empty one. The first InheritedCount lines are greyed and can't be selected for Edit, Remove or
 * Link. Add and Edit go through the static ConditionDialog and SetLine, which
 * DialogColorFilterCondition shares. OK checks that the name is given, unique in groupId and that
 * there is at least one own line. It then sets the name and description and raises OnSaveFilter,
 * whose handler does the storing. cbLink.Tag works as a flag: it stops cbLink_SelectedIndexChanged
 * from writing back while SetButtons changes the selection in code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LogBrowsersUtils.Properties;
using static selmcrmi.FiltersSettings;
using LogType = selmcrmi.DbStructure.LogType;

namespace LogBrowsersUtils.Dialogs
{
	/// <summary>
	/// Builds a saved filter of a log browser: its name, description and condition lines, each line
	/// made with DialogFilterCondition. The leading lines the filter inherits (the parent filters'
	/// lines, after any line of its own log in front of them) are shown but not edited. OK raises
	/// OnSaveFilter, whose handler stores the lines after the inherited ones.
	/// </summary>
	public class DialogFilter : Form
	{
		/// <summary>
		/// Saves the filter; its own lines start at parentLinesCount + offset.
		/// </summary>
		public delegate void DelegateSaveFilter(object sender, Filter filter, int parentLinesCount, int offset);

		/// <summary>
		/// Raised by btnOk_Click after validation; if nothing is subscribed, the dialog still
		/// closes with OK but nothing is stored.
		/// </summary>
		public event DelegateSaveFilter OnSaveFilter;

		#region Data Members

		private CrmiGateway crmiGateway;
		private LogType logType;
		private bool isSecurity;
		private int columnType;
		private string tableName;
		private bool useBackupDatabase;
		private int parentLinesCount;
		/// <summary>
		/// Passed through unchanged to OnSaveFilter; together with parentLinesCount it counts the
		/// read-only leading lines.
		/// </summary>
		private int offset;
		private int groupId;
		private string extTagField = "";
		private Filter filter;
		/// <summary>
		/// The name the filter had when it was set, so keeping it (in any letter case) skips the
		/// duplicate check; it is updated after a save.
		/// </summary>
		private string originalName;

		private Label lblName;
		private TextBox edName;
		private Label lblDescription;
		private TextBox edDescription;
		private Label lblConditions;
		private ListView listView;
		private ColumnHeader columnField;
		private ColumnHeader columnOperator;
		private ColumnHeader columnValue;
		private ColumnHeader columnLink;
		private Button btnAdd;
		private Button btnEdit;
		private Button btnRemove;
		private Label lblLink;
		private ComboBox cbLink;
		private Button btnOk;
		private Button btnCancel;

		#endregion

		/// <summary>
		/// Constructor of the browsers whose lines start with the inherited ones.
		/// </summary>
		/// <param name="parentLinesCount">Number of inherited lines at the start of the filter.</param>
		/// <param name="groupId">The tree node the filter stands under; its name is unique there.</param>
		public DialogFilter(LogType logType, bool isSecurity, int columnType, string tableName, bool useBackupDatabase, int parentLinesCount, int groupId)
			: this(logType, isSecurity, columnType, tableName, useBackupDatabase, parentLinesCount, groupId, 0)
		{
		}

		/// <summary>
		/// Constructor of the browsers that put one line of their own in front of the inherited
		/// lines (a custom log's name): offset is the number of such lines, 0 or 1.
		/// </summary>
		public DialogFilter(LogType logType, bool isSecurity, int columnType, string tableName, bool useBackupDatabase, int parentLinesCount, int groupId, int offset)
		{
			InitializeComponent();

			this.logType = logType;
			this.isSecurity = isSecurity;
			this.columnType = columnType;
			this.tableName = tableName;
			this.useBackupDatabase = useBackupDatabase;
			this.parentLinesCount = parentLinesCount;
			this.groupId = groupId;
			this.offset = offset;
			crmiGateway = new CrmiGateway(logType);

			// SetButtons uses an operator's integer value as the item index, and the cbLink
			// handler maps the text back, so these items must stay in the enum's order.
			cbLink.Items.Add(crmiGateway.GetLineLinkOperatorDisplayValue(LineLinkOperator.And));
			cbLink.Items.Add(crmiGateway.GetLineLinkOperatorDisplayValue(LineLinkOperator.Or));
			cbLink.Items.Add(crmiGateway.GetLineLinkOperatorDisplayValue(LineLinkOperator.AndNot));
			cbLink.Items.Add(crmiGateway.GetLineLinkOperatorDisplayValue(LineLinkOperator.OrNot));
		}

		#region Properties

		/// <summary>
		/// Gets/sets the filter that is edited; its Lines start with the inherited lines.
		/// </summary>
		public Filter Filter
		{
			get { return filter; }
			set
			{
				filter = value;
				// Set through this property by Load too, so a newly created filter also gets its
				// originalName.
				originalName = filter != null ? filter.Name : null;
			}
		}

		/// <summary>
		/// Sets the column that holds the extended tags of the log.
		/// </summary>
		public string ExtTagField
		{
			get { return extTagField; }
			set { extTagField = value; }
		}

		private int InheritedCount
		{
			// Capped at the line count; for example, 3 parent lines plus an offset of 1 with only
			// 2 lines gives 2.
			get { return Math.Min(parentLinesCount + offset, filter.Lines.Count); }
		}

		#endregion

		#region Lines

		/// <summary>
		/// A condition dialog for the browser's log, showing the line when one is given.
		/// </summary>
		internal static DialogFilterCondition ConditionDialog(LogType logType, bool isSecurity, int columnType, string tableName, bool useBackupDatabase, FilterLine line)
		{
			DialogFilterCondition dlg = new DialogFilterCondition(logType, isSecurity, columnType, tableName, useBackupDatabase);
			// Pre-filled only for a line that has a display field name; Add passes null and gets
			// an empty dialog.
			if (line != null && !string.IsNullOrEmpty(line.FieldName))
			{
				dlg.IsExtendedField = line.IsExtended;
				dlg.FieldName = line.FieldName;
				dlg.FieldOperator = line.FieldOperator;
				// The dialog shows the display value, not the stored Value.
				dlg.Value = line.DisplayValue;
			}
			return dlg;
		}

		/// <summary>
		/// Writes the condition chosen in the dialog into the line: the column (or the extended tag
		/// inside extTagField), the operator, and the value as stored, coded fields by their code.
		/// </summary>
		internal static void SetLine(CrmiGateway crmiGateway, DialogFilterCondition dlg, FilterLine line, string extTagField)
		{
			line.FieldName = dlg.FieldName;
			line.FieldOperator = dlg.FieldOperator;
			line.DisplayValue = dlg.Value;
			line.IsExtended = dlg.IsExtendedField;
			// An extended tag is searched inside the extTagField column: the tag name comes from
			// dlg.Index, and the value is kept as a typed string.
			if (line.IsExtended)
			{
				line.SqlFieldName = extTagField;
				line.ExtendedFieldName = dlg.Index;
				line.FieldType = FieldType.String;
				line.Value = dlg.Value;
			}
			else
			{
				// A plain field maps its display name to the SQL column, and takes the column's
				// type and a converted value; the Contains flag is passed to the conversion.
				line.SqlFieldName = crmiGateway.GetFieldName(dlg.FieldName);
				line.ExtendedFieldName = null;
				line.FieldType = crmiGateway.GetFieldType(line.SqlFieldName);
				line.Value = crmiGateway.GetFieldValue(line.SqlFieldName, dlg.Value, dlg.FieldOperator == FieldOperator.Contains);
			}
		}

		/// <summary>
		/// The text of a line's condition, e.g. "Severity Equal Error".
		/// </summary>
		internal static string GetLineText(CrmiGateway crmiGateway, FilterLine line)
		{
			// Falls back to the SQL column and the stored value when the display ones are null.
			return (line.FieldName ?? line.SqlFieldName) + " " + crmiGateway.GetFieldOperatorDisplayValue(line.FieldOperator) + " " + (line.DisplayValue ?? line.Value);
		}

		private void FillList()
		{
			listView.Items.Clear();
			for (int i = 0; i < filter.Lines.Count; i++)
			{
				FilterLine line = filter.Lines.Lines[i];
				ListViewItem item = new ListViewItem(line.FieldName ?? line.SqlFieldName);
				item.SubItems.Add(crmiGateway.GetFieldOperatorDisplayValue(line.FieldOperator));
				item.SubItems.Add(line.DisplayValue ?? line.Value);
				// A line's link joins it to the next line, so the last row shows none; with 3
				// lines only rows 0 and 1 show a link.
				item.SubItems.Add(i < filter.Lines.Count - 1 ? crmiGateway.GetLineLinkOperatorDisplayValue(line.LineLinkOperator) : "");
				// Inherited lines are shown greyed.
				if (i < InheritedCount)
				{
					item.ForeColor = SystemColors.GrayText;
				}
				listView.Items.Add(item);
			}
			// Clearing the list drops the selection, so the buttons are recomputed.
			SetButtons();
		}

		/// <summary>
		/// Index of the selected own line, or -1.
		/// </summary>
		private int GetSelectedLine()
		{
			// MultiSelect is off, so only the first index matters; a selected inherited row counts
			// as no selection.
			if (listView.SelectedIndices.Count == 0 || listView.SelectedIndices[0] < InheritedCount)
			{
				return -1;
			}
			return listView.SelectedIndices[0];
		}

		private void SetButtons()
		{
			int index = GetSelectedLine();
			btnEdit.Enabled = index >= 0;
			btnRemove.Enabled = index >= 0;
			// Only an own line that has a next line has a link to change.
			cbLink.Enabled = index >= 0 && index < filter.Lines.Count - 1;
			// Tag false makes the change handler ignore this selection made in code; a disabled
			// box is cleared to -1.
			cbLink.Tag = false;
			cbLink.SelectedIndex = cbLink.Enabled ? (int)filter.Lines.Lines[index].LineLinkOperator : -1;
			cbLink.Tag = true;
		}

		/// <summary>
		/// The refill drops the selection, and selecting the row again raises SelectedIndexChanged,
		/// which updates the buttons.
		/// </summary>
		private void SelectLine(int index)
		{
			FillList();
			listView.Items[index].Selected = true;
			listView.Focus();
		}

		#endregion

		#region Event Handlers

		private void DialogFilter_Load(object sender, EventArgs e)
		{
			if (filter == null)
			{
				Filter = new Filter();
			}
			edName.Text = filter.Name;
			edDescription.Text = filter.Description;
			FillList();
			ActiveControl = edName;
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			DialogFilterCondition dlg = ConditionDialog(logType, isSecurity, columnType, tableName, useBackupDatabase, null);
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				FilterLine line = new FilterLine();
				SetLine(crmiGateway, dlg, line, extTagField);
				// The new line is appended last, so its link stays hidden until a line follows it.
				// The line before it now shows its own stored link.
				line.LineLinkOperator = LineLinkOperator.And;
				filter.Lines.Add(line);
				SelectLine(filter.Lines.Count - 1);
			}
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			int index = GetSelectedLine();
			// listView.DoubleClick also calls this handler, so a double-click on an inherited row
			// or on empty space ends here.
			if (index < 0)
			{
				return;
			}
			FilterLine line = filter.Lines.Lines[index];
			DialogFilterCondition dlg = ConditionDialog(logType, isSecurity, columnType, tableName, useBackupDatabase, line);
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				SetLine(crmiGateway, dlg, line, extTagField);
				SelectLine(index);
			}
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			int index = GetSelectedLine();
			if (index >= 0)
			{
				// Only own lines reach here; the refill leaves nothing selected, which disables
				// Edit, Remove and Link.
				filter.Lines.Lines.RemoveAt(index);
				FillList();
			}
		}

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetButtons();
		}

		private void cbLink_SelectedIndexChanged(object sender, EventArgs e)
		{
			int index = GetSelectedLine();
			// The Tag check skips changes made by SetButtons; SelectedIndex is -1 when the box is
			// cleared.
			if ((bool)cbLink.Tag && index >= 0 && cbLink.SelectedIndex >= 0)
			{
				// Only this row's Link cell is updated, rather than refilling the list, so the
				// selection is kept.
				filter.Lines.Lines[index].LineLinkOperator = crmiGateway.GetLineLinkOperatorValue((string)cbLink.SelectedItem);
				listView.Items[index].SubItems[3].Text = (string)cbLink.SelectedItem;
			}
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			string name = edName.Text.Trim();
			string message = null;
			// The checks run in order, and only the first failing one is shown.
			if (name.Length == 0)
			{
				message = Resources.FilterNameRequired;
			}
			else if (string.Compare(name, originalName, true) != 0 && crmiGateway.ExistFilterName(groupId, name))
			{
				// Case-insensitive, so renaming "Errors" to "errors" skips the check; a null
				// originalName never matches, so a new filter is always checked.
				message = Resources.FilterNameExists;
			}
			else if (filter.Lines.Count <= InheritedCount)
			{
				// At least one line must follow the inherited ones; for example, 2 inherited lines
				// and 2 lines in all give this warning.
				message = Resources.FilterLinesRequired;
			}

			if (message != null)
			{
				MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// The form stays open for correction, since btnOk has no DialogResult of its own.
				return;
			}

			filter.Name = name;
			filter.Description = edDescription.Text.Trim();
			if (OnSaveFilter != null)
			{
				OnSaveFilter(this, filter, parentLinesCount, offset);
			}
			originalName = name;
			// The only place the dialog closes with OK.
			DialogResult = DialogResult.OK;
		}

		#endregion

		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.edName = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.edDescription = new System.Windows.Forms.TextBox();
			this.lblConditions = new System.Windows.Forms.Label();
			this.listView = new System.Windows.Forms.ListView();
			this.columnField = new System.Windows.Forms.ColumnHeader();
			this.columnOperator = new System.Windows.Forms.ColumnHeader();
			this.columnValue = new System.Windows.Forms.ColumnHeader();
			this.columnLink = new System.Windows.Forms.ColumnHeader();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnEdit = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.lblLink = new System.Windows.Forms.Label();
			this.cbLink = new System.Windows.Forms.ComboBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(12, 15);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(80, 16);
			this.lblName.Text = "&Name:";
			// 
			// edName
			// 
			this.edName.Location = new System.Drawing.Point(96, 12);
			this.edName.Name = "edName";
			this.edName.Size = new System.Drawing.Size(372, 20);
			this.edName.TabIndex = 0;
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(12, 41);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(80, 16);
			this.lblDescription.Text = "&Description:";
			// 
			// edDescription
			// 
			this.edDescription.Location = new System.Drawing.Point(96, 38);
			this.edDescription.Name = "edDescription";
			this.edDescription.Size = new System.Drawing.Size(372, 20);
			this.edDescription.TabIndex = 1;
			// 
			// lblConditions
			// 
			this.lblConditions.Location = new System.Drawing.Point(12, 70);
			this.lblConditions.Name = "lblConditions";
			this.lblConditions.Size = new System.Drawing.Size(300, 16);
			this.lblConditions.Text = "&Conditions (inherited ones are greyed):";
			// 
			// listView
			// 
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnField,
			this.columnOperator,
			this.columnValue,
			this.columnLink});
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(12, 88);
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(375, 200);
			this.listView.TabIndex = 2;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			this.listView.DoubleClick += new System.EventHandler(this.btnEdit_Click);
			this.columnField.Text = "Field";
			this.columnField.Width = 110;
			this.columnOperator.Text = "Operator";
			this.columnOperator.Width = 80;
			this.columnValue.Text = "Value";
			this.columnValue.Width = 110;
			this.columnLink.Text = "Link";
			this.columnLink.Width = 60;
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(393, 88);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(75, 23);
			this.btnAdd.TabIndex = 3;
			this.btnAdd.Text = "&Add...";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.Location = new System.Drawing.Point(393, 117);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(75, 23);
			this.btnEdit.TabIndex = 4;
			this.btnEdit.Text = "&Edit...";
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new System.Drawing.Point(393, 146);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(75, 23);
			this.btnRemove.TabIndex = 5;
			this.btnRemove.Text = "&Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// lblLink
			// 
			this.lblLink.Location = new System.Drawing.Point(12, 299);
			this.lblLink.Name = "lblLink";
			this.lblLink.Size = new System.Drawing.Size(220, 16);
			this.lblLink.Text = "&Link of the selected condition to the next:";
			// 
			// cbLink
			// 
			this.cbLink.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbLink.Location = new System.Drawing.Point(238, 296);
			this.cbLink.Name = "cbLink";
			this.cbLink.Size = new System.Drawing.Size(100, 21);
			this.cbLink.TabIndex = 6;
			this.cbLink.Tag = true;
			this.cbLink.SelectedIndexChanged += new System.EventHandler(this.cbLink_SelectedIndexChanged);
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(312, 332);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 7;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(393, 332);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			// 
			// DialogFilter
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(480, 367);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.edName);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.edDescription);
			this.Controls.Add(this.lblConditions);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.lblLink);
			this.Controls.Add(this.cbLink);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogFilter";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Filter";
			this.Load += new System.EventHandler(this.DialogFilter_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
