using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils.PropertyPage
{
    /// <summary>
    /// The top of a property tab: its Image on the left, its Text wrapped beside it, and a
    /// separator line along the bottom.
    /// </summary>
    public class PropertyPageHeader : NoteControl
    {
        public PropertyPageHeader()
        {
            this.imageGap = 8;
            this.bottomMargin = 3;
            this.Size = new Size(350, 48);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, this.Height - 2, this.Width, this.Height - 2);
            e.Graphics.DrawLine(SystemPens.ControlLightLight, 0, this.Height - 1, this.Width, this.Height - 1);
        }
    }
}
