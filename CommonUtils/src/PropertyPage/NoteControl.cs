/*
 * Paints an optional image at the top-left corner at its own size and wraps Text in the space to
 * its right. A repaint is forced whenever Image, Text or the size changes, and a subclass such as
 * PropertyPageHeader adjusts the gap and bottom margin in its constructor before any painting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils.PropertyPage
{
    /// <summary>
    /// A note on a property tab: a small Image followed by its Text, wrapped.
    /// </summary>
    public class NoteControl : Control
    {
        private Image image;
        /// <summary>Space between the Image and the Text, and below the Text.</summary>
        protected int imageGap = 4;
        /// <summary>
        /// Height kept free below the text; it is 0 here, so the text may use the full height.
        /// </summary>
        protected int bottomMargin;

        public NoteControl()
        {
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            this.Size = new Size(350, 32);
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
                // Example: a 16-pixel-wide image with the default gap of 4 starts the text at x =
                // 20, leaving Width - 20 for wrapping.
                textLeft = image.Width + imageGap;
            }
            Rectangle textBounds = new Rectangle(textLeft, 0, this.Width - textLeft, this.Height - bottomMargin);
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, textBounds, this.ForeColor, TextFormatFlags.WordBreak);
        }
    }
}
