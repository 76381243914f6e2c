using System;
using System.Windows.Forms;

namespace CommonUtils.Wizard
{
    /// <summary>
    /// One step of a Wizard. ShowFromNext is raised when Next (or NextTo) shows it, CloseFromNext
    /// when Next leaves it. Next on a finish page closes the wizard's form.
    /// </summary>
    public class WizardPage : Panel
    {
        private bool isFinishPage;

        public event EventHandler ShowFromNext;
        public event PageEventHandler CloseFromNext;

        public bool IsFinishPage
        {
            get { return isFinishPage; }
            set { isFinishPage = value; }
        }

        internal void OnShowFromNext(Wizard wizard)
        {
            if (ShowFromNext != null)
                ShowFromNext(wizard, EventArgs.Empty);
        }

        internal void OnCloseFromNext(Wizard wizard, PageEventArgs e)
        {
            if (CloseFromNext != null)
                CloseFromNext(wizard, e);
        }
    }
}
