using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalvaTro.UI
{
    /// <summary>
    /// Navigation panel listing action links under its title.
    /// </summary>
    public class ActionsNavigationPanel : NavigationPanel
    {
        /// <summary>
        /// The action links; adding one places it on the panel.
        /// </summary>
        public class ActionLinkCollection : Collection<ActionLinkLabel>
        {
            private ActionsNavigationPanel owner;

            internal ActionLinkCollection(ActionsNavigationPanel owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, ActionLinkLabel item)
            {
                base.InsertItem(index, item);
                this.owner.Controls.Add(item);
                this.owner.RefreshList();
            }
        }

        private ActionLinkCollection actionsList;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionsNavigationPanel"/> class.
        /// </summary>
        public ActionsNavigationPanel()
        {
            this.actionsList = new ActionLinkCollection(this);
        }

        /// <summary>
        /// The action links, in display order
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ActionLinkCollection ActionsList
        {
            get { return this.actionsList; }
        }

        /// <summary>
        /// Lays the links out one under the other (a link that starts a group gets a gap above
        /// it) and fits the panel's height to them.
        /// </summary>
        public void RefreshList()
        {
            int top = this.labelTitle.Height + 2;
            foreach (ActionLinkLabel link in this.actionsList)
            {
                if (link.StartsGroup)
                {
                    top += 8;
                }

                link.AutoSize = false;
                link.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                link.SetBounds(16, top, this.Width - 20, 17);
                top += 19;
            }

            this.Height = top + 6;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            this.RefreshList();
        }
    }
}
