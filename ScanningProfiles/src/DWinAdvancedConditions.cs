/*
 * Collects a list of filter lines, each on a string column of the Windows events table or on an
 * extended tag, with an operator, a value, a NOT flag and a link to the next line. The constructor
 * fills the field box first, from the string columns of the table definition and then from the
 * loaded tags. ExtendedFilters seeds the list and reads it back. Add and Remove change the list
 * and the list view at the same index, so row i of the view shows lines[i]. The operator box and
 * the operators array match by position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using ScanningProfiles.Properties;
using selmcrmi;
using selmcrmi.DbStructure;
using selmcrmi.ExtTagsSettings;

namespace ScanningProfiles
{
    /// <summary>
    /// Edits the advanced conditions of a Windows rule: lines on the text columns of the events
    /// table and on the extended tags, each with an operator, a value, NOT and the link to the
    /// next line.
    /// </summary>
    public class DWinAdvancedConditions : Form
    {
        private ListView lvLines;
        private ComboBox cbField;
        private ComboBox cbOperator;
        private TextBox edValue;
        private CheckBox chkNot;
        private ComboBox cbLink;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Same order as the operator box items (Equal, Like, Contains): btnAdd_Click maps a box
        /// index to an operator, and ShowLine maps an operator back to its display text through
        /// Array.IndexOf.
        /// </summary>
        private static readonly FiltersSettings.FieldOperator[] operators = { FiltersSettings.FieldOperator.Equal, FiltersSettings.FieldOperator.Like, FiltersSettings.FieldOperator.Contains };
        /// <summary>
        /// Kept in the same order as the rows of lvLines, so one index addresses both.
        /// </summary>
        private List<WindowsFilterLine> lines = new List<WindowsFilterLine>();

        public DWinAdvancedConditions()
        {
            InitializeComponent();
            LoadFields();
        }

        /// <summary>
        /// The lines in order; null when there are none.
        /// </summary>
        public List<WindowsFilterLine> ExtendedFilters
        {
            // Hands out a new list, so later edits in the form do not change it; for example,
            // after every line is removed the caller gets null, not an empty list.
            get { return lines.Count > 0 ? new List<WindowsFilterLine>(lines) : null; }
            set
            {
                // Null starts an empty list; the view is then rebuilt from the copy.
                lines = value != null ? new List<WindowsFilterLine>(value) : new List<WindowsFilterLine>();
                lvLines.Items.Clear();
                foreach (WindowsFilterLine line in lines)
                    ShowLine(line);
            }
        }

        private void LoadFields()
        {
            // Position is the column's index among all columns, not only the string ones, so a
            // string column at index 3 gets Position 3. Tags get their index in the tag list, so a
            // column and a tag can share a Position and only IsExtended tells them apart.
            TableDefinition table = new DbStructureInfo().GetTableDefinition(LogType.Windows);
            for (int i = 0; table != null && i < table.Columns.Count; i++)
            {
                ColumnDefinition column = (ColumnDefinition)table.Columns[i];
                if (column.FieldType == FiltersSettings.FieldType.String)
                    AddField(column.Name, false, null, i);
            }
            List<ExtTagData> tags = new ExtTagsManager().LoadExtTags();
            for (int i = 0; i < tags.Count; i++)
                AddField(tags[i].Name, true, tags[i].Hash, i);
            // With no fields at all nothing is selected, and btnAdd_Click then refuses to add.
            if (cbField.Items.Count > 0)
                cbField.SelectedIndex = 0;
        }

        private void AddField(string name, bool isExtended, string hash, int position)
        {
            WindowsLogField field = new WindowsLogField();
            field.Name = name;
            field.IsExtended = isExtended;
            field.HashCode = hash;
            field.Position = position;
            cbField.Items.Add(field);
        }

        private void ShowLine(WindowsFilterLine line)
        {
            // NOT goes in front of the field name, for example "NOT Source".
            ListViewItem item = lvLines.Items.Add((line.Not ? "NOT " : "") + line.Field.Name);
            item.SubItems.Add(cbOperator.Items[Array.IndexOf(operators, line.FieldOperator)].ToString());
            item.SubItems.Add(line.Value);
            item.SubItems.Add(line.LineOperator.ToString());
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // A value made only of spaces counts as empty.
            if (cbField.SelectedItem == null || edValue.Text.Trim().Length == 0)
            {
                MsgBox.Show(Resources.InvalidValue, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                edValue.Focus();
                return;
            }
            WindowsFilterLine line = new WindowsFilterLine();
            line.Field = (WindowsLogField)cbField.SelectedItem;
            // The operator box is a drop-down list preset to index 0, so the index is valid here.
            line.FieldOperator = operators[cbOperator.SelectedIndex];
            line.Value = edValue.Text.Trim();
            line.Not = chkNot.Checked;
            // Index 0 is "And"; any other index gives Or.
            line.LineOperator = cbLink.SelectedIndex == 0 ? FiltersSettings.LineLinkOperator.And : FiltersSettings.LineLinkOperator.Or;
            lines.Add(line);
            ShowLine(line);
            // Only the value is cleared; field, operator, NOT and link stay for the next line.
            edValue.Text = "";
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (lvLines.SelectedIndices.Count > 0)
            {
                // Only the first selected row is removed, even when several rows are selected.
                int index = lvLines.SelectedIndices[0];
                lines.RemoveAt(index);
                lvLines.Items.RemoveAt(index);
            }
        }

        /// <summary>
        /// AcceptButton is Add, so Enter adds a line and does not close the dialog; OK and Cancel
        /// close it through their DialogResult.
        /// </summary>
        private void InitializeComponent()
        {
            this.lvLines = new ListView();
            this.cbField = new ComboBox();
            this.cbOperator = new ComboBox();
            this.edValue = new TextBox();
            this.chkNot = new CheckBox();
            this.cbLink = new ComboBox();
            this.btnAdd = new Button();
            this.btnRemove = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lvLines.SetBounds(8, 8, 464, 180);
            this.lvLines.View = View.Details;
            this.lvLines.FullRowSelect = true;
            this.lvLines.HideSelection = false;
            this.lvLines.Columns.Add("Field", 160);
            this.lvLines.Columns.Add("Operator", 90);
            this.lvLines.Columns.Add("Value", 140);
            this.lvLines.Columns.Add("Link", 60);

            this.chkNot.SetBounds(8, 197, 48, 20);
            this.chkNot.Text = "Not";
            this.cbField.SetBounds(56, 196, 140, 21);
            this.cbField.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbField.DisplayMember = "Name";
            this.cbOperator.SetBounds(200, 196, 90, 21);
            this.cbOperator.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbOperator.Items.AddRange(new object[] { Resources.OperatorEqual, Resources.OperatorLike, Resources.OperatorContains });
            this.cbOperator.SelectedIndex = 0;
            this.edValue.SetBounds(294, 196, 116, 20);
            this.cbLink.SetBounds(414, 196, 58, 21);
            this.cbLink.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbLink.Items.AddRange(new object[] { "And", "Or" });
            this.cbLink.SelectedIndex = 0;

            this.btnAdd.SetBounds(8, 226, 80, 23);
            this.btnAdd.Text = "&Add";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnRemove.SetBounds(94, 226, 80, 23);
            this.btnRemove.Text = "&Remove";
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            this.btnOK.SetBounds(316, 226, 75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.SetBounds(397, 226, 75, 23);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { lvLines, chkNot, cbField, cbOperator, edValue, cbLink, btnAdd, btnRemove, btnOK, btnCancel });
            this.AcceptButton = this.btnAdd;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(480, 258);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Advanced Conditions";
            this.ResumeLayout(false);
        }
    }
}
