/*
 * A fixed dialog where the user types an event id, or a from and to pair for a range, and adds it
 * to a list after a trial parse. Remove drops the selected entry, and the OK and Cancel buttons
 * close the dialog with their result. SelectedEvents reads and writes the whole list as one
 * comma-joined string, splitting an incoming string with WindowsEventsParser.Split.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using ScanningProfiles.Properties;

namespace ScanningProfiles
{
    /// <summary>
    /// Picks the event ids of a rule: single ids or ranges, added one at a time to a list.
    /// SelectedEvents is that list joined by commas, the form the rule wizard parses.
    /// </summary>
    public class DSelectEvents : Form
    {
        private ListBox lstEvents;
        private Label lblFrom;
        private TextBox edFrom;
        private Label lblTo;
        private TextBox edTo;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnOK;
        private Button btnCancel;

        public DSelectEvents()
        {
            InitializeComponent();
        }

        public string SelectedEvents
        {
            get
            {
                List<string> events = new List<string>();
                foreach (string item in lstEvents.Items)
                    events.Add(item);
                // Entries keep their list order, so "4624" and "4625-4634" give "4624,4625-4634";
                // an empty list gives an empty string.
                return String.Join(",", events.ToArray());
            }
            set
            {
                lstEvents.Items.Clear();
                foreach (string item in WindowsEventsParser.Split(value))
                    lstEvents.Items.Add(item);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // An empty From box is refused even when To is filled, so a To value alone never
            // becomes an item.
            if (edFrom.Text.Trim().Length == 0)
            {
                MsgBox.Show(Resources.InvalidEventsSelection, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                edFrom.Focus();
                return;
            }
            string item = edFrom.Text.Trim();
            // With a To value the item becomes a range: From 4625 and To 4634 give "4625-4634".
            if (edTo.Text.Trim().Length > 0)
                item += "-" + edTo.Text.Trim();
            try
            {
                // Parsing into a throwaway parser only checks the text; any exception rejects the
                // item and nothing is added.
                new WindowsEventsParser().AddEvents(item);
            }
            catch
            {
                MsgBox.Show(Resources.InvalidEventsRange, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                edFrom.Focus();
                return;
            }
            lstEvents.Items.Add(item);
            // The boxes are cleared only after a successful add, so a rejected entry stays for
            // correction.
            edFrom.Text = edTo.Text = "";
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // With nothing selected the button does nothing.
            if (lstEvents.SelectedIndex >= 0)
                lstEvents.Items.RemoveAt(lstEvents.SelectedIndex);
        }

        /// <summary>
        /// AcceptButton is Add, so Enter in the boxes adds an entry instead of closing; the dialog
        /// closes with OK only through its button.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstEvents = new ListBox();
            this.lblFrom = new Label();
            this.edFrom = new TextBox();
            this.lblTo = new Label();
            this.edTo = new TextBox();
            this.btnAdd = new Button();
            this.btnRemove = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblFrom.SetBounds(8, 12, 64, 16);
            this.lblFrom.Text = "Event ID:";
            this.edFrom.SetBounds(72, 9, 60, 20);
            this.lblTo.SetBounds(140, 12, 24, 16);
            this.lblTo.Text = "to";
            this.edTo.SetBounds(164, 9, 60, 20);
            this.btnAdd.SetBounds(232, 8, 80, 23);
            this.btnAdd.Text = "&Add";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.lstEvents.SetBounds(8, 38, 216, 160);
            this.btnRemove.SetBounds(232, 38, 80, 23);
            this.btnRemove.Text = "&Remove";
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            this.btnOK.SetBounds(152, 208, 75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.SetBounds(237, 208, 75, 23);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[] { lblFrom, edFrom, lblTo, edTo, btnAdd, lstEvents, btnRemove, btnOK, btnCancel });
            this.AcceptButton = this.btnAdd;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(320, 240);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select Event IDs";
            this.ResumeLayout(false);
        }
    }
}
