using System;
using System.Drawing;
using System.Windows.Forms;
using CalvaTro.Data;

namespace CalvaTro.UI
{
    /// <summary>
    /// A list of pages: a button for each page whose parent is this control's id (the main
    /// form's control has no id and lists the top pages), over the selected page.
    /// </summary>
    public class PagesControl : UserControl
    {
        private ToolStrip toolStrip;
        private Panel panelPages;
        private Controller framework;
        private string caption;
        private string id;
        private bool useBoldSelection;
        private bool pagesBuilt;
        private string activePageId;
        private Control activePage;

        /// <summary>
        /// Initializes a new instance of the <see cref="PagesControl"/> class.
        /// </summary>
        public PagesControl()
        {
            this.toolStrip = new ToolStrip();
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Dock = DockStyle.Top;
            this.panelPages = new Panel();
            this.panelPages.Name = "panelPages";
            this.panelPages.Dock = DockStyle.Fill;
            this.Controls.Add(this.panelPages);
            this.Controls.Add(this.toolStrip);
        }

        /// <summary>
        /// Shows the selected page's button in bold
        /// </summary>
        public bool UseBoldSelection
        {
            get { return this.useBoldSelection; }
            set { this.useBoldSelection = value; }
        }

        /// <summary>
        /// The framework that holds the pages
        /// </summary>
        internal Controller Framework
        {
            get { return this.framework; }
            set
            {
                this.framework = value;
                this.pagesBuilt = false;
            }
        }

        /// <summary>
        /// The caption of the root page
        /// </summary>
        public string Caption
        {
            get { return this.caption; }
            set { this.caption = value; }
        }

        /// <summary>
        /// The id of the root page, null for the main form's list
        /// </summary>
        public string ID
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// The id of the page shown
        /// </summary>
        public string SelectedPageId
        {
            get { return this.activePageId; }
        }

        /// <summary>
        /// Shows one of the listed pages (loading its plugin); other ids are ignored.
        /// </summary>
        public void SelectPage(string id)
        {
            this.BuildPages();
            ToolStripItem[] items = this.toolStrip.Items.Find(id, false);
            if (items.Length == 0 || id == this.activePageId)
            {
                return;
            }

            Control page = this.framework.FindPage(id);
            if (this.activePage != null)
            {
                Leave(this.activePage);
                this.activePage.Hide();
            }

            this.activePageId = id;
            this.activePage = page;
            foreach (ToolStripButton button in this.toolStrip.Items)
            {
                button.Checked = (button == items[0]);
                if (this.useBoldSelection)
                {
                    button.Font = new Font(this.toolStrip.Font, button.Checked ? FontStyle.Bold : FontStyle.Regular);
                }
            }

            // A page whose plugin failed to load leaves the pane empty.
            if (page != null)
            {
                if (this.panelPages.Controls.Contains(page) == false)
                {
                    page.Dock = DockStyle.Fill;
                    this.panelPages.Controls.Add(page);
                }

                page.Show();
                page.BringToFront();
                Enter(page);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (this.activePage == null)
            {
                this.Enter();
            }
        }

        /// <summary>
        /// Builds the page buttons once the framework is known.
        /// </summary>
        private void BuildPages()
        {
            if (this.pagesBuilt || this.framework == null)
            {
                return;
            }

            this.pagesBuilt = true;
            this.toolStrip.Items.Clear();
            foreach (BasicPageData page in this.framework.GetPages(this.id))
            {
                ToolStripButton button = new ToolStripButton(page.Caption);
                button.Name = page.ID;
                if (page.Icon != null)
                {
                    button.Image = page.Icon.ToBitmap();
                }

                button.Click += new EventHandler(this.button_Click);
                this.toolStrip.Items.Add(button);
            }
        }

        private void button_Click(object sender, EventArgs e)
        {
            this.SelectPage((sender as ToolStripItem).Name);
        }

        /// <summary>
        /// Tells the page shown that it is shown again; shows the first page if none is.
        /// </summary>
        private void Enter()
        {
            this.BuildPages();
            if (this.activePage != null)
            {
                Enter(this.activePage);
            }
            else if (this.activePageId == null && this.toolStrip.Items.Count > 0)
            {
                this.SelectPage(this.toolStrip.Items[0].Name);
            }
        }

        private static void Enter(Control page)
        {
            if (page is PageControl)
            {
                (page as PageControl).OnSelect();
            }
            else if (page is PagesControl)
            {
                (page as PagesControl).Enter();
            }
        }

        private static void Leave(Control page)
        {
            if (page is PageControl)
            {
                (page as PageControl).OnLeave();
            }
            else if (page is PagesControl && (page as PagesControl).activePage != null)
            {
                Leave((page as PagesControl).activePage);
            }
        }
    }
}
