using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils.PropertyPage
{
    /// <summary>
    /// The top of a property tab: its Image on the left, its Text wrapped beside it, and a
    /// separator line along the bottom.
    /// </summary>
    public class PropertyPageHeader : Control
    {
        private Image image;

        public PropertyPageHeader()
        {
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            this.Size = new Size(350, 48);
        }

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                Invalidate();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int textLeft = 0;
            if (image != null)
            {
                e.Graphics.DrawImage(image, 0, 0, image.Width, image.Height);
                textLeft = image.Width + 8;
            }
            Rectangle textBounds = new Rectangle(textLeft, 0, this.Width - textLeft, this.Height - 3);
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, textBounds, this.ForeColor, TextFormatFlags.WordBreak);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, this.Height - 2, this.Width, this.Height - 2);
            e.Graphics.DrawLine(SystemPens.ControlLightLight, 0, this.Height - 1, this.Width, this.Height - 1);
        }
    }
}
