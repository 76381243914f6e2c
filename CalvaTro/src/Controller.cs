using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalvaTro.Services;
using CalvaTro.UI;
using GarreNo;
using System.Drawing;
using System.Resources;
using CalvaTro.Data;

namespace CalvaTro
{
    /// <summary>
    /// The Framework manager class
    /// </summary>
    internal class Controller : IFramework
    {
        /// <summary>
        /// The framework configuration settings
        /// </summary>
        private Settings settings;
        /// <summary>
        /// Reference to the Main From
        /// </summary>
        private FrmMain mainForm;
        /// <summary>
        /// List of pages defined in the configuration file
        /// </summary>
        private List<PageData> pagesList;
        /// <summary>
        /// List of page parts defined in the configuration file
        /// </summary>
        private List<PageData> pagesParts;
        /// <summary>
        /// The product information
        /// </summary>
        private IProductInformation productInformation;
        /// <summary>
        /// The resource manager
        /// </summary>
        private ResourceManager resourceManager;
        /// <summary>
        /// The appplication Initializer
        /// </summary>
        private IAppInitializer applicationInitializer;
        /// <summary>
        /// The shared objects hash.
        /// </summary>
        private Dictionary<string, object> sharedObjects;
        /// <summary>
        /// The services manager
        /// </summary>
        private ServicesManager servicesManager;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Controller"/> class.
        /// </summary>
        /// <param name="productInformation">The product information.</param>
        public Controller(IProductInformation productInformation)
        {
            // Runs before the lists are created; the ServicesManager getter creates the manager
            // lazily, so InitializePage can later read the servicesManager field directly without
            // a null check.
            this.RegisterServices();

            pagesList = new List<PageData>();
            pagesParts = new List<PageData>();

            this.productInformation = productInformation;
            // Keys are compared with the default ordinal comparer, so "Theme" and "theme" are two
            // different shared objects.
            sharedObjects = new Dictionary<string, object>();
        }

        /// <summary>
        /// Public initializator method
        /// </summary>
        /// <param name="mainForm">Reference to the main form</param>
        /// <param name="resManager">Main resource manager</param>
        /// <param name="applicationInitializer">The application Initializer</param>
        /// <returns>true if the initialization has been sucessfully done</returns>
        public bool Initialize(FrmMain mainForm, ResourceManager resManager, IAppInitializer applicationInitializer)
        {
            LANDETROLog.LogEntry(LANDETROLogType.Information, "Initializing...");

            this.mainForm = mainForm;

            this.resourceManager = resManager;

            this.applicationInitializer = applicationInitializer;

            LANDETROLog.LogEntry(LANDETROLogType.Information, "Loading configuration file...");

            // Load the configuration file
            if (this.LoadData() == false)
            {
                // On failure settings stays unset, so BuildData and BuildMainMenu must not run;
                // the caller is expected to stop here.
                return false;
            }

            LANDETROLog.LogEntry(LANDETROLogType.Information, "Loading plugins...");

            // Build the plugins
            this.BuildData();

            // Set only after BuildData, so the pages control never calls back into a controller
            // whose page lists are still empty.
            this.mainForm.pagesControl.Framework = this;

            LANDETROLog.LogEntry(LANDETROLogType.Information, "Initialized successfully.");

            // Everything was fine, so return true
            return true;
        }

        /// <summary>
        /// The services manager
        /// </summary>
        public ServicesManager ServicesManager
        {
            // Lazy creation; the constructor relies on this because it registers services before
            // any other field is set.
            get
            {
                if (this.servicesManager == null)
                {
                    this.servicesManager = new ServicesManager();
                }

                return this.servicesManager;
            }
        }

        /// <summary>
        /// Gets the page parts control (normally is the main page control) by the unique id.
        /// </summary>
        /// <param name="id">The id of the page part to get.</param>
        /// <returns>The control object.</returns>
        public PageControl GetPagePart(string id)
        {
            return this.FindPagePart(id);
        }

        /// <summary>
        /// Sends the request from one control to another one.
        /// </summary>
        /// <param name="senderId">The sender id.</param>
        /// <param name="recipientId">The recipient id.</param>
        /// <param name="method">The method.</param>
        /// <param name="bringToFront">if set to <c>true</c> [bring to front].</param>
        /// <param name="list">The list.</param>
        /// <returns>The result of the sending.</returns>
        public object SendRequest(string senderId, string recipientId, string method, bool bringToFront, params object[] list)
        {
            // Loads the recipient's plugin on first use. Pass loadPlugin false to reach only pages
            // that are already initialized.
            return this.SendRequest(senderId, recipientId, method, bringToFront, true, list);
        }

        /// <summary>
        /// Sends the request from one control to another one.
        /// </summary>
        /// <param name="senderId">The sender id.</param>
        /// <param name="recipientId">The recipient id.</param>
        /// <param name="method">The method.</param>
        /// <param name="bringToFront">if set to <c>true</c> [bring to front].</param>
        /// <param name="loadPlugin">if set to <c>true</c> [load plugin].</param>
        /// <param name="list">The list.</param>
        /// <returns>
        /// The result of the sending.
        /// </returns>
        public object SendRequest(string senderId, string recipientId, string method, bool bringToFront, bool loadPlugin, params object[] list)
        {
            LANDETROLog.LogEntry(LANDETROLogType.Information, "Sending request '{2}' from '{0}' to '{1}'", senderId, recipientId, method);
            if (bringToFront)
            {
                // Selecting goes through FindPage(id), which always loads the plugin, so
                // bringToFront loads it even when loadPlugin is false.
                this.SelectPage(recipientId);
            }

            // Find the page in the list
            Control page = this.FindPage(recipientId, loadPlugin);
            // Pages are searched before page parts, so if a page and a page part share an id, the
            // page receives the request.
            if ((page != null) && (page is PageControl))
            {
                return (page as PageControl).OnRequest(senderId, method, list);
            }
            
            // Find the page part in the list
            page = this.FindPagePart(recipientId, loadPlugin);
            if ((page != null) && (page is PageControl))
            {
                return (page as PageControl).OnRequest(senderId, method, list);
            }

            // A missing recipient is only logged, so callers cannot tell "not found" from a
            // handler that returned null.
            LANDETROLog.LogEntry(LANDETROLogType.Information, "The recipient with the ID {0} was not found", recipientId);
            return null;
        }

        /// <summary>
        /// Sets the status bar information
        /// </summary>
        /// <param name="text">The status text</param>
        /// <param name="progress">The current progress</param>
        /// <param name="marquee">True to display the marquee in the status bar</param>
        public void SetStatusBar(string text, int progress, bool marquee)
        {
            this.mainForm.SetStatus(text, progress, marquee);
        }

        /// <summary>
        /// Shows the bottom note bar.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="type">The type.</param>
        /// <param name="handler">The handler.</param>
        public void ShowBottomNoteBar(string text, BottomNoteType type, EventHandler handler)
        {
            this.mainForm.ShowBottomNoteBar(text, type, handler);
        }

        /// <summary>
        /// Sets the shared object.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetSharedObject(string key, object value)
        {
            this.sharedObjects[key] = value;
        }

        /// <summary>
        /// Gets the shared object.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The object or null if the key doesn't exist.</returns>
        public object GetSharedObject(string key)
        {
            // A missing key makes the indexer throw KeyNotFoundException; it is caught and turned
            // into null. A null key also throws and is caught the same way. A stored null value
            // also comes back as null.
            try
            {
                return this.sharedObjects[key];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the services
        /// </summary>
        private void RegisterServices()
        {
            // Registering the same type twice throws, because RegisterService uses Dictionary.Add;
            // this method must run only once per manager.
            this.ServicesManager.RegisterService(typeof(DataLoaderService));
            this.ServicesManager.RegisterService(typeof(PluginLoaderService));
            this.ServicesManager.RegisterService(typeof(CheckForUpdatesService));
        }

        /// <summary>
        /// Loads the main configuration file and parse the data
        /// </summary>
        /// <returns>True if the main configuration file was sucessfully loaded, false otherwise</returns>
        private bool LoadData()
        {
            DataLoaderService dataloader = (DataLoaderService)this.ServicesManager.GetService(typeof(DataLoaderService));

            // The path is built with a literal backslash, so DataPath must not end in a separator.
            // For example, "C:\Data" becomes "C:\Data\toolcfg_frameworkConfig.xml".
            return dataloader.LoadData(this.productInformation.DataPath + "\\toolcfg_frameworkConfig.xml", out this.settings);
        }

        /// <summary>
        /// Build the internal Page structure and load all the plugins.
        /// </summary>
        private void BuildData()
        {
            // Clearing first means a second call rebuilds the lists instead of appending duplicate
            // entries.
            this.pagesList.Clear();
            this.pagesParts.Clear();

            // Process all pages
            PluginLoaderService loaderService = (PluginLoaderService)this.ServicesManager.GetService(typeof(PluginLoaderService));
            // Pages must be present in the configuration; a missing Pages element leaves the array
            // null and the foreach throws. PageParts has the same requirement.
            foreach (SettingsConfigurationModule module in this.settings.Configuration.Pages)
            {
                if (module.dll != null && string.IsNullOrEmpty(module.dll) == false)
                {
                    // Plugin pages are only described here. Their libraries are loaded later, on
                    // first lookup, in InitializePage.
                    PageData data = this.BuildPageData(module, loaderService);

                    // Add to the list
                    this.pagesList.Add(data);
                }
                else
                {
                    // This is the tree root page - Create it
                    this.pagesList.Add(this.CreateMainPage(module.id, module.caption, module.icon));
                }
            }

            // Process page parts
            foreach (SettingsConfigurationModule module in this.settings.Configuration.PageParts)
            {
                PageData data = this.BuildPageData(module, loaderService);

                // Add to the list
                this.pagesParts.Add(data);
            }
        }

        /// <summary>
        /// Builds the page data.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="loaderService">The loader service.</param>
        /// <returns>
        /// The PageData object.
        /// </returns>
        private PageData BuildPageData(SettingsConfigurationModule module, PluginLoaderService loaderService)
        {
            // Logs ">> " plus the dll name when the page is described, not when its plugin is
            // actually loaded.
            LANDETROLog.LogEntry(LANDETROLogType.Information, ">> " + module.dll);

            // Create Page Data object
            PageData data = new PageData();
            data.BasicData.ID = module.id;
            data.BasicData.Caption = module.caption;
            data.BasicData.ParentID = module.parent;
            // Kept null with IsInitialized false, so the first FindPage or FindPagePart call with
            // initialize true loads the plugin.
            data.PageControl = null;
            data.IsInitialized = false;
            data.PageDll = module.dll;

            // Process the icon
            if (string.IsNullOrEmpty(module.icon) == false)
            {
                // The icon is loaded eagerly at build time. A resource name that is missing gives
                // a null icon; a resource that is not an Icon throws an InvalidCastException.
                data.BasicData.Icon = this.LoadIcon(module.icon);
            }

            return data;
        }

        /// <summary>
        /// Loads updated icons from external resource file
        /// </summary>
        /// <param name="name">Name of the icon to load</param>
        /// <returns>The icon read from the resource file</returns>
        private Icon LoadIcon(string name)
        {
            object icon = this.resourceManager.GetObject(name);
            // A direct cast, so a non-Icon resource throws, while a missing resource returns null.
            return ((Icon)icon);
        }

        /// <summary>
        /// Create the main page - The root tree of the pages
        /// </summary>
        /// <param name="id">The main page id.</param>
        /// <param name="caption">The main page caption.</param>
        /// <param name="icon">Icon for the page</param>
        /// <returns>The page data object.</returns>
        private PageData CreateMainPage(string id, string caption, string icon)
        {
            PagesControl pagesControl = new PagesControl();
            pagesControl.UseBoldSelection = true;
            pagesControl.Framework = this;
            pagesControl.Caption = caption;
            pagesControl.ID = id;

            PageData data = new PageData();
            data.BasicData.ID = id;
            data.BasicData.Caption = caption;
            // Root pages have no library to load, so they count as initialized from the start and
            // InitializePage never runs for them.
            data.IsInitialized = true;
            data.PageDll = string.Empty;
            data.PagesControl = pagesControl;

            // Process the icon
            if (string.IsNullOrEmpty(icon) == false)
            {
                data.BasicData.Icon = this.LoadIcon(icon);
            }

            return data;
        }

        /// <summary>
        /// Initializes the page.
        /// </summary>
        /// <param name="page">The page.</param>
        private void InitializePage(PageData page)
        {
            LANDETROLog.LogEntry(LANDETROLogType.Information, "Loading plugin {0}...", page.PageDll);

            // Load the plugin
            PluginLoaderService loaderService = this.servicesManager.GetService(typeof(PluginLoaderService)) as PluginLoaderService;
            // Relative dll names are resolved against HomePath, not DataPath. For example,
            // "pages\a.dll" becomes HomePath + "\pages\a.dll".
            page.PageControl = loaderService.LoadPlugin(this.productInformation.HomePath + "\\" + page.PageDll);

            if (page.PageControl != null)
            {
                // Set reference and basic data from the setting
                page.PageControl.Framework = this;
                page.PageControl.ID = page.BasicData.ID;
                page.PageControl.MainPageId = page.BasicData.ParentID;

                LANDETROLog.LogEntry(LANDETROLogType.Information, "Plugin initialized.");
            }
            else
            {
                LANDETROLog.LogEntry(LANDETROLogType.Information, "Plugin failed to initialize.");
            }

            // Set even when loading fails, so a missing or broken plugin is tried only once and
            // later lookups return null.
            page.IsInitialized = true;
        }

        /// <summary>
        /// Gets the list of pages.
        /// </summary>
        /// <returns>The list of pages.</returns>
        public List<BasicPageData> GetPages()
        {
            return this.GetPages(null);
        }

        /// <summary>
        /// Gets the list of pages for the specific main page.
        /// </summary>
        /// <param name="mainPageId">The main page identifier.</param>
        /// <returns>The list.</returns>
        public List<BasicPageData> GetPages(string mainPageId)
        {
            List<BasicPageData> newlist = new List<BasicPageData>();

            foreach (PageData data in this.pagesList)
            {
                // Plain equality with no normalisation: a null mainPageId matches only modules
                // with no parent attribute, and an empty parent does not match null.
                if (data.BasicData.ParentID == mainPageId)
                {
                    newlist.Add(data.BasicData);
                }
            }

            return newlist;
        }

        /// <summary>
        /// Finds the page by the unique identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>The control.</returns>
        public Control FindPage(string id)
        {
            return this.FindPage(id, true);
        }

        /// <summary>
        /// Finds the page.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="initialize">if set to <c>true</c> [initialize].</param>
        /// <returns>The page</returns>
        public Control FindPage(string id, bool initialize)
        {
            // The predicate reads this static field, so the assignment must come directly before
            // Find. The field is shared by every Controller, so lookups must not overlap across
            // threads or re-enter.
            findCriteria = id;

            PageData data = this.pagesList.Find(FindPageByIdPredicate);
            if (data != null)
            {
                if (initialize && data.IsInitialized == false)
                {
                    this.InitializePage(data);
                }
                // Returns the PagesControl for root pages and the PageControl for plugin pages;
                // the type check in SelectPage depends on this.
                return data.Control;
            }
            return null;
        }

        /// <summary>
        /// Finds the page part.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The page control</returns>
        public PageControl FindPagePart(string id)
        {
            return this.FindPagePart(id, true);
        }

        /// <summary>
        /// Finds the page.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="initialize">if set to <c>true</c> [initialize].</param>
        /// <returns>The page</returns>
        public PageControl FindPagePart(string id, bool initialize)
        {
            findCriteria = id;

            // Search on the page parts list
            PageData data = this.pagesParts.Find(FindPageByIdPredicate);
            if (data != null)
            {
                if (initialize && data.IsInitialized == false)
                {
                    this.InitializePage(data);
                }
                // Page parts always come back as PageControl, never as a PagesControl.
                return data.PageControl;
            }
            return null;
        }

        /// <summary>
        /// Selects a specific page by id
        /// </summary>
        /// <param name="id">Page to select</param>
        public void SelectPage(string id)
        {
            // First search on pages
            Control page = FindPage(id);
            if (page != null)
            {
                // We found the object

                // Check if it's a page control
                if (page is PageControl)
                {
                    PageControl pageControl = page as PageControl;

                    // Check if it's part of a tree
                    if (string.IsNullOrEmpty(pageControl.MainPageId) == false)
                    {
                        // MainPageId comes from the module's parent attribute. If that id is not a
                        // root page, pages is null and SelectPage throws.
                        PagesControl pages = FindPage(pageControl.MainPageId) as PagesControl;

                        // The tree root is shown first, then the child page is selected inside it.
                        this.mainForm.SelectPage(pageControl.MainPageId);
                        pages.SelectPage(id);
                    }
                    else
                    {
                        // No, so select in the main form
                        this.mainForm.SelectPage(id);
                    }
                }
                else if (page is PagesControl)
                {
                    // We found a pages control, so it's always a main page
                    this.mainForm.SelectPage(id);
                }
            }
            else
            {
                // Let's try to find on page parts list
                this.SelectPagePart(id);
            }
        }

        /// <summary>
        /// Selects the page part.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>True if found, false otherwise.</returns>
        private bool SelectPagePart(string id)
        {
            // The nested FindPage call below overwrites findCriteria, which is safe only because
            // this Find has already finished.
            findCriteria = id;

            // Search page part on the list
            PageData pagePart = this.pagesParts.Find(FindPageByIdPredicate);
            if (pagePart != null)
            {
                // We found the page part on the list.
                // Now search the page opening the page data parent
                IPage page = FindPage(pagePart.BasicData.ParentID) as IPage;
                if (page != null)
                {
                    // we found the parent page, now check if the container
                    // contains the page part
                    if (page.ContainsPagePart(id))
                    {
                        // Yes, so select it

                        // Select the parent page
                        this.SelectPage(page.ID);

                        // Select the page part on the parent page
                        page.SelectPagePart(id);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Unloads all pages.
        /// </summary>
        public void UnloadPages()
        {
            // Only pages get OnClose; page parts in pagesParts are never closed here.
            foreach (PageData page in this.pagesList)
            {
                if (page.PageControl != null)
                {
                    page.PageControl.OnClose();
                }
            }
        }

        /// <summary>
        /// field used by the find criteria - the problem is that the Controller is not Multi-thread
        /// but for now a field is much simple and faster than an object or generic class
        /// </summary>
        private static string findCriteria;

        /// <summary>
        /// Finds the page by id predicate.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>True if the data identifier equals find criteria , false otherwise</returns>
        private static bool FindPageByIdPredicate(PageData data)
        {
            // Ids are compared with ordinal string equality, and the first match in list order
            // wins on duplicates.
            return data.BasicData.ID == findCriteria;
        }

        /// <summary>
        /// Finds the page by id predicate.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>True if the data identifier equals find criteria , false otherwise</returns>
        private static bool FindPageByIdPredicate(BasicPageData data)
        {
            return data.ID == findCriteria;
        }

        /// <summary>
        /// Gets the application Initializer.
        /// </summary>
        internal IAppInitializer AppInitializer
        {
            get { return this.applicationInitializer; }
        }

        /// <summary>
        /// Builds the main menu.
        /// </summary>
        public void BuildMainMenu()
        {
            // Clearing first makes the method rebuildable; it throws if called before Initialize
            // has loaded settings.
            this.mainForm.MainMenuStrip.Items.Clear();

            if (this.settings.Configuration.MenuItems == null)
            {
                return;
            }

            // Loop through the menu items
            foreach (SettingsConfigurationMenuItem menuItem in this.settings.Configuration.MenuItems)
            {
                // A beginGroup attribute that is absent counts as false; only the value 1 starts a
                // group.
                this.AddMenuItem(menuItem.id, new MenuActionData(menuItem.action, menuItem.parameters, menuItem.moduleId), menuItem.parent, menuItem.caption, menuItem.beginGroupSpecified ? menuItem.beginGroup == 1 : false, menuItem.shortcut);
            }
        }

        /// <summary>
        /// Adds the menu item.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="action">The action.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="startsGroup">if set to <c>true</c> [starts group].</param>
        /// <param name="shortcut">The shortcut.</param>
        private void AddMenuItem(string key, MenuActionData action, string parent, string caption, bool startsGroup, string shortcut)
        {
            LANDETROLog.LogEntry(LANDETROLogType.Information, "Adding menu item {0} - {1}...", key, caption);

            // Create menu item
            ToolStripMenuItem menuItem = new ToolStripMenuItem(caption);
            menuItem.Name = key;
            menuItem.ShortcutKeys = this.GetMenuItemShortcut(shortcut);
            menuItem.Tag = action;

            if (action.ActionType != MenuActionType.None)
            {
                // Add the click event
                menuItem.Click += new EventHandler(this.menuItem_Click);
            }

            // Check if it's a root menu item
            if (string.IsNullOrEmpty(parent))
            {
                this.mainForm.MainMenuStrip.Items.Add(menuItem);
                LANDETROLog.LogEntry(LANDETROLogType.Information, "Menu item added.");
            }
            else
            {
                // Search for the parent
                ToolStripItem[] root = this.mainForm.MainMenuStrip.Items.Find(parent, true);
                // A parent must already be in the strip, so menu items must appear in the
                // configuration after their parents. Items whose parent is missing are dropped
                // with a warning.
                if (root.Length > 0)
                {
                    // Check if need to add SEPARATOR
                    if (startsGroup)
                    {
                        // The separator goes before the new item, splitting it from the items
                        // above.
                        this.AddMenuSeparator(root[0] as ToolStripMenuItem);
                    }
                    
                    (root[0] as ToolStripMenuItem).DropDownItems.Add(menuItem);
                    LANDETROLog.LogEntry(LANDETROLogType.Information, "Menu item added.");
                }
                else
                {
                    LANDETROLog.LogEntry(LANDETROLogType.Warning, "Failed to find the parent menu item {0}", parent);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the menuItem control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void menuItem_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem item = sender as ToolStripMenuItem;
                // Only items that have an action get this handler, so the Tag is always a
                // MenuActionData.
                MenuActionData action = item.Tag as MenuActionData;
                this.ExecuteAction(action);
            }
        }

        /// <summary>
        /// Adds the menu separator.
        /// </summary>
        /// <param name="parent">The parent.</param>
        private void AddMenuSeparator(ToolStripMenuItem parent)
        {
            ToolStripSeparator separator = new ToolStripSeparator();
            if (parent != null)
            {
                parent.DropDownItems.Add(separator);
            }
        }

        /// <summary>
        /// Gets the menu item shortcut.
        /// </summary>
        /// <param name="shortcut">The shortcut.</param>
        /// <returns>The shortcut.</returns>
        private Keys GetMenuItemShortcut(string shortcut)
        {
            if (string.IsNullOrEmpty(shortcut) == false)
            {
                // Check shortcut
                try
                {
                    // Parses a name of the Shortcut enum (case-insensitive) and casts its value to
                    // Keys. Names that cannot be parsed fall through to Keys.None.
                    return (Keys)Enum.Parse(typeof(Shortcut), shortcut, true);
                }
                catch
                {
                }
            }

            return Keys.None;
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="action">The action.</param>
        private void ExecuteAction(MenuActionData action)
        {
            switch (action.ActionType)
            {
                case MenuActionType.Select:
                    // "mainFramework" is the sender id the recipient sees, and the whole
                    // Parameters value goes through as one argument.
                    this.SendRequest("mainFramework", action.ModuleId, "select", true, action.Parameters);
                    break;
                case MenuActionType.Execute:
                    try
                    {
                        // %INSTALLDIR% is replaced with HomePath. A failure to start the process
                        // is ignored without logging.
                        System.Diagnostics.Process.Start(action.Parameters.Replace("%INSTALLDIR%", this.productInformation.HomePath));
                    }
                    catch
                    {
                    }

                    break;
                case MenuActionType.Exit:
                    // Closing the main form ends the application only if it is the message loop's
                    // main form.
                    this.mainForm.Close();
                    break;
                default:
                    break;
            }
        }
    }
}
