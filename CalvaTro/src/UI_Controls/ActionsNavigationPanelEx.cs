using System.Drawing;
using System.Windows.Forms;
using CalvaTro.UI;

namespace CalvaTro.UI_Controls
{
    /// <summary>
    /// Actions navigation panel with an image left of its title.
    /// </summary>
    public class ActionsNavigationPanelEx : ActionsNavigationPanel
    {
        private PictureBox pictureBox;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionsNavigationPanelEx"/> class.
        /// </summary>
        public ActionsNavigationPanelEx()
        {
            this.pictureBox = new PictureBox();
            this.pictureBox.SetBounds(2, 2, 16, 16);
            this.pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.labelTitle.Padding = new Padding(20, 0, 0, 0);
            this.Controls.Add(this.pictureBox);
            this.pictureBox.BringToFront();
        }

        /// <summary>
        /// The image shown beside the title
        /// </summary>
        public Image Image
        {
            get { return this.pictureBox.Image; }
            set { this.pictureBox.Image = value; }
        }
    }
}
