/*
 * Keeps the pages in a list whose order drives both buttons, plus one active page. ShowPage is the
 * single place that changes visibility and the Back and Next button state; NextTo adds the
 * ShowFromNext event, and the Next click raises CloseFromNext before it. Back moves one list
 * position without raising any page event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils.Wizard
{
    /// <summary>
    /// A wizard: its Pages, one shown at a time above Back, Next and Cancel. Next raises the
    /// shown page's CloseFromNext with the following page, which a handler may change (setting
    /// the shown page keeps the wizard there), then shows that page. On the last page or a finish
    /// page, Next sets the form's DialogResult to OK instead; the form may still cancel closing.
    /// Back shows the previous page. Cancel closes the form with DialogResult.Cancel.
    /// </summary>
    public class Wizard : UserControl
    {
        public System.Windows.Forms.Button btnBack;
        public System.Windows.Forms.Button btnNext;
        public System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panelButtons;

        private List<WizardPage> pages = new List<WizardPage>();
        /// <summary>
        /// Null until OnLoad or NextTo shows a first page; Next and Back do nothing while it is
        /// null.
        /// </summary>
        private WizardPage activePage;

        public Wizard()
        {
            InitializeComponent();
        }

        public List<WizardPage> Pages
        {
            get { return pages; }
        }

        public bool NextEnabled
        {
            get { return btnNext.Enabled; }
            set { btnNext.Enabled = value; }
        }

        public bool BackEnabled
        {
            get { return btnBack.Enabled; }
            set { btnBack.Enabled = value; }
        }

        public bool CancelEnabled
        {
            get { return btnCancel.Enabled; }
            set { btnCancel.Enabled = value; }
        }

        /// <summary>
        /// Shows the page as Next would, raising its ShowFromNext.
        /// </summary>
        public void NextTo(WizardPage page)
        {
            ShowPage(page);
            // Raised after ShowPage, so a handler sees the page already visible and can override
            // the button state ShowPage just set.
            page.OnShowFromNext(this);
        }

        private bool IsLastPage(WizardPage page)
        {
            // Example: with pages A, B and C, C is last, and so is B if its IsFinishPage is set;
            // on such a page Next reads "&Finish".
            return page.IsFinishPage || pages.IndexOf(page) == pages.Count - 1;
        }

        private void ShowPage(WizardPage page)
        {
            activePage = page;
            foreach (WizardPage p in pages)
            {
                p.Visible = (p == page);
            }
            page.Dock = DockStyle.Fill;
            page.BringToFront();
            // Replaces any earlier BackEnabled setting each time a page is shown.
            btnBack.Enabled = pages.IndexOf(page) > 0;
            btnNext.Text = IsLastPage(page) ? "&Finish" : "&Next >";
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (activePage == null && pages.Count > 0)
                NextTo(pages[0]);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (activePage == null)
                return;
            bool last = IsLastPage(activePage);
            // The proposed page is the next in list order, or null when leaving the last page,
            // where a handler's choice is not used.
            PageEventArgs args = new PageEventArgs(last ? null : pages[pages.IndexOf(activePage) + 1]);
            activePage.OnCloseFromNext(this, args);
            if (last)
            {
                Form form = FindForm();
                if (form != null)
                    form.DialogResult = DialogResult.OK;
            }
            else if (args.Page != null && args.Page != activePage)
            {
                NextTo(args.Page);
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            int index = pages.IndexOf(activePage);
            if (index > 0)
                ShowPage(pages[index - 1]);
        }

        private void InitializeComponent()
        {
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnBack);
            this.panelButtons.Controls.Add(this.btnNext);
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(480, 40);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.Location = new System.Drawing.Point(232, 9);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.TabIndex = 0;
            this.btnBack.Text = "< &Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(313, 9);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = "&Next >";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(397, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // Wizard
            // 
            this.Controls.Add(this.panelButtons);
            this.Name = "Wizard";
            this.Size = new System.Drawing.Size(480, 360);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
