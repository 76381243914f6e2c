using System.Drawing;
using System.Windows.Forms;
using CalvaTro.UI;

namespace CalvaTro.Data
{
    /// <summary>
    /// What the configuration says about a page: id, caption, parent and icon.
    /// </summary>
    public class BasicPageData
    {
        private string id;
        private string caption;
        private string parentId;
        private Icon icon;

        public string ID
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public string Caption
        {
            get { return this.caption; }
            set { this.caption = value; }
        }

        public string ParentID
        {
            get { return this.parentId; }
            set { this.parentId = value; }
        }

        public Icon Icon
        {
            get { return this.icon; }
            set { this.icon = value; }
        }
    }

    /// <summary>
    /// A page or page part known to the controller, with its control once created.
    /// </summary>
    internal class PageData
    {
        private BasicPageData basicData = new BasicPageData();
        private PageControl pageControl;
        private PagesControl pagesControl;
        private bool isInitialized;
        private string pageDll;

        public BasicPageData BasicData
        {
            get { return this.basicData; }
        }

        public PageControl PageControl
        {
            get { return this.pageControl; }
            set { this.pageControl = value; }
        }

        public PagesControl PagesControl
        {
            get { return this.pagesControl; }
            set { this.pagesControl = value; }
        }

        public bool IsInitialized
        {
            get { return this.isInitialized; }
            set { this.isInitialized = value; }
        }

        public string PageDll
        {
            get { return this.pageDll; }
            set { this.pageDll = value; }
        }

        /// <summary>
        /// The root page's PagesControl, else the plugin's PageControl (null until loaded).
        /// </summary>
        public Control Control
        {
            get
            {
                if (this.pagesControl != null)
                {
                    return this.pagesControl;
                }

                return this.pageControl;
            }
        }
    }

    /// <summary>
    /// What a main menu item does when clicked.
    /// </summary>
    public enum MenuActionType
    {
        None,
        Select,
        Execute,
        Exit
    }

    /// <summary>
    /// The action of a main menu item, from its configuration attributes.
    /// </summary>
    public class MenuActionData
    {
        private MenuActionType actionType;
        private string parameters;
        private string moduleId;

        /// <param name="action">Name of a MenuActionType (any case); missing or unknown is None</param>
        public MenuActionData(string action, string parameters, string moduleId)
        {
            this.actionType = MenuActionType.None;
            if (string.IsNullOrEmpty(action) == false)
            {
                try
                {
                    this.actionType = (MenuActionType)System.Enum.Parse(typeof(MenuActionType), action, true);
                }
                catch (System.ArgumentException)
                {
                }
            }

            this.parameters = parameters;
            this.moduleId = moduleId;
        }

        public MenuActionType ActionType
        {
            get { return this.actionType; }
        }

        public string Parameters
        {
            get { return this.parameters; }
        }

        public string ModuleId
        {
            get { return this.moduleId; }
        }
    }
}
