using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalvaTro.UI
{
    /// <summary>
    /// Panel of a page's navigation pane: a bold title over the panel's own controls. Panels
    /// stack from the top of the pane.
    /// </summary>
    public class NavigationPanel : UserControl
    {
        /// <summary>
        /// The title label, docked at the top.
        /// </summary>
        protected Label labelTitle;

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationPanel"/> class.
        /// </summary>
        public NavigationPanel()
        {
            this.labelTitle = new Label();
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Dock = DockStyle.Top;
            this.labelTitle.Height = 20;
            this.labelTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.labelTitle.Font = new Font(this.Font, FontStyle.Bold);
            this.Controls.Add(this.labelTitle);
            this.Dock = DockStyle.Top;
        }

        /// <summary>
        /// The panel's title
        /// </summary>
        [Localizable(true)]
        public string Title
        {
            get { return this.labelTitle.Text; }
            set { this.labelTitle.Text = value; }
        }
    }
}
