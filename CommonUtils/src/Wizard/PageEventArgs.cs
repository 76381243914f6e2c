using System;

namespace CommonUtils.Wizard
{
    public delegate void PageEventHandler(object sender, PageEventArgs e);

    /// <summary>
    /// Raised as a page closes: Page is the page the wizard goes to. A handler sets it to another
    /// page to go there instead, or to the closing page to stay on it.
    /// </summary>
    public class PageEventArgs : EventArgs
    {
        private WizardPage page;

        public PageEventArgs(WizardPage page)
        {
            this.page = page;
        }

        public WizardPage Page
        {
            get { return page; }
            set { page = value; }
        }
    }
}
