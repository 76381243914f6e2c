/*
 * Lays out and paints the whole band in OnPaint from Title, Text, Image and the current size.
 * Every setter and text change invalidates so the next paint reflects it, and ResizeRedraw
 * repaints on resizing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils.Wizard
{
    /// <summary>
    /// The top band of a wizard page: its Title in bold, its Text below, the Image on the right
    /// and a separator line along the bottom.
    /// </summary>
    public class Header : Control
    {
        private string title = "";
        private Image image;

        public Header()
        {
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            this.Dock = DockStyle.Top;
            this.Size = new Size(480, 64);
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                Invalidate();
            }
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
            // The right edge for both text lines; with a 32-pixel image on a 480-wide header the
            // image is drawn at x = 440 and this becomes 472 - 40 = 432.
            int textRight = this.Width - 8;
            if (image != null)
            {
                e.Graphics.DrawImage(image, this.Width - image.Width - 8, (this.Height - image.Height) / 2, image.Width, image.Height);
                textRight -= image.Width + 8;
            }
            // The bold font is created and disposed on each paint; the title gets one 18-pixel
            // line from x = 12 and is cut with an ellipsis.
            using (Font bold = new Font(this.Font, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, title, bold, new Rectangle(12, 8, textRight - 12, 18), this.ForeColor, TextFormatFlags.EndEllipsis);
            }
            // Text is indented to x = 24 and wraps in the rest of the height, 34 pixels for the
            // default height of 64.
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, new Rectangle(24, 28, textRight - 24, this.Height - 30), this.ForeColor, TextFormatFlags.WordBreak);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, this.Height - 2, this.Width, this.Height - 2);
            e.Graphics.DrawLine(SystemPens.ControlLightLight, 0, this.Height - 1, this.Width, this.Height - 1);
        }
    }
}
