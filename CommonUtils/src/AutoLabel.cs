using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// A label that wraps its Caption to its width and grows or shrinks in height to fit it, up
    /// to MaxHeight (0 = no limit). Pages move the controls below it on SizeChanged.
    /// </summary>
    public class AutoLabel : Label
    {
        private int maxHeight;

        public AutoLabel()
        {
            this.AutoSize = false;
        }

        public string Caption
        {
            get { return this.Text; }
            set
            {
                this.Text = value;
                FitHeight();
            }
        }

        public int MaxHeight
        {
            get { return maxHeight; }
            set
            {
                maxHeight = value;
                FitHeight();
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            FitHeight();
            base.OnSizeChanged(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitHeight();
        }

        private void FitHeight()
        {
            if (this.Width <= 0)
                return;
            Size needed = TextRenderer.MeasureText(this.Text ?? "", this.Font, new Size(this.Width, int.MaxValue), TextFormatFlags.WordBreak);
            int height = (maxHeight > 0) ? Math.Min(maxHeight, needed.Height) : needed.Height;
            if (height != this.Height)
                this.Height = height;
        }
    }
}
