using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalvaTro.UI
{
    /// <summary>
    /// Base of every plugin page and page part: a navigation pane on the left (panels stack
    /// from the top, under the place holder), a splitter and the content pane.
    /// </summary>
    public class PageControl : UserControl, IPage
    {
        /// <summary>
        /// The navigation pane (left)
        /// </summary>
        public Panel navigationControl;
        /// <summary>
        /// The content pane (right)
        /// </summary>
        public Panel panelPageContent;
        /// <summary>
        /// Gap at the top of the navigation pane
        /// </summary>
        protected Panel panelPlaceHolder;
        /// <summary>
        /// Splitter between the two panes
        /// </summary>
        protected Splitter splitter;

        private IFramework framework;
        private string id;
        private string mainPageId;
        private string caption;
        private Icon icon;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageControl"/> class.
        /// </summary>
        public PageControl()
        {
            this.navigationControl = new Panel();
            this.panelPlaceHolder = new Panel();
            this.splitter = new Splitter();
            this.panelPageContent = new Panel();
            this.SuspendLayout();

            this.panelPlaceHolder.Name = "panelPlaceHolder";
            this.panelPlaceHolder.Dock = DockStyle.Top;
            this.panelPlaceHolder.Height = 8;

            this.navigationControl.Name = "navigationControl";
            this.navigationControl.Dock = DockStyle.Left;
            this.navigationControl.Width = 220;
            this.navigationControl.BackColor = SystemColors.Window;
            this.navigationControl.Controls.Add(this.panelPlaceHolder);

            this.splitter.Name = "splitter";
            this.splitter.Dock = DockStyle.Left;

            this.panelPageContent.Name = "panelPageContent";
            this.panelPageContent.Dock = DockStyle.Fill;

            this.Controls.Add(this.panelPageContent);
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.navigationControl);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The framework, set when the plugin is loaded
        /// </summary>
        [Browsable(false)]
        public IFramework Framework
        {
            get { return this.framework; }
            set { this.framework = value; }
        }

        /// <summary>
        /// The page id (the configuration's id replaces the designer's)
        /// </summary>
        public string ID
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// The id of the root page that holds this page, empty for a top page
        /// </summary>
        public string MainPageId
        {
            get { return this.mainPageId; }
            set { this.mainPageId = value; }
        }

        /// <summary>
        /// The page caption
        /// </summary>
        [Localizable(true)]
        public string Caption
        {
            get { return this.caption; }
            set { this.caption = value; }
        }

        /// <summary>
        /// The page icon
        /// </summary>
        public Icon Icon
        {
            get { return this.icon; }
            set { this.icon = value; }
        }

        /// <summary>
        /// Width of the navigation pane
        /// </summary>
        public int SplitterPosition
        {
            get { return this.navigationControl.Width; }
            set { this.navigationControl.Width = value; }
        }

        /// <summary>
        /// Called when the page is shown.
        /// </summary>
        public virtual void OnSelect()
        {
        }

        /// <summary>
        /// Called when another page replaces this one.
        /// </summary>
        public virtual void OnLeave()
        {
        }

        /// <summary>
        /// Called when the application closes.
        /// </summary>
        public virtual void OnClose()
        {
        }

        /// <summary>
        /// Handles a request sent through the framework; the base handles none.
        /// </summary>
        public virtual object OnRequest(string senderId, string method, params object[] list)
        {
            return null;
        }

        /// <summary>
        /// True if the page hosts the page part; the base hosts none.
        /// </summary>
        public virtual bool ContainsPagePart(string id)
        {
            return false;
        }

        /// <summary>
        /// Selects the page part inside the page.
        /// </summary>
        public virtual void SelectPagePart(string id)
        {
        }
    }
}
