/*
 * Holds one Color and paints it as a swatch inset in the button face. The drop-down menu is built
 * on the first click and then reused. The Automatic and MoreColors captions are read only when it
 * is built, so setting them after the first click does not change the menu. Every entry assigns
 * through the Color property, which repaints the button. The menu is disposed together with the
 * button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ColorButton
{
    /// <summary>
    /// A button showing its Color as a swatch. A click opens a menu: the Automatic entry (the
    /// default text colour), a few standard colours, and MoreColors, which opens the colour
    /// dialog.
    /// </summary>
    public class ColorButton : Button
    {
        /// <summary>
        /// Twelve entries, each shown in the menu under its Color.Name.
        /// </summary>
        private static readonly Color[] StandardColors = new Color[]
        {
            Color.Black, Color.Gray, Color.Red, Color.Orange, Color.Yellow, Color.Green,
            Color.Teal, Color.Blue, Color.Navy, Color.Purple, Color.Brown, Color.White
        };

        private Color color = SystemColors.WindowText;
        private string automatic = "Automatic";
        private string moreColors = "More Colors...";
        private ContextMenuStrip menu;

        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                Invalidate();
            }
        }

        public string Automatic
        {
            get { return automatic; }
            set { automatic = value; }
        }

        public string MoreColors
        {
            get { return moreColors; }
            set { moreColors = value; }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (menu == null)
                BuildMenu();
            // Opens just below the button's bottom-left corner.
            menu.Show(this, new Point(0, this.Height));
        }

        private void BuildMenu()
        {
            menu = new ContextMenuStrip();
            menu.Items.Add(automatic, Swatch(SystemColors.WindowText), delegate { this.Color = SystemColors.WindowText; });
            menu.Items.Add(new ToolStripSeparator());
            foreach (Color standard in StandardColors)
            {
                // A fresh local is made for each pass so that each handler captures its own
                // colour.
                Color picked = standard;
                menu.Items.Add(standard.Name, Swatch(standard), delegate { this.Color = picked; });
            }
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(moreColors, null, delegate
            {
                using (ColorDialog dialog = new ColorDialog())
                {
                    // The dialog opens on the current colour, and Cancel leaves Color unchanged.
                    dialog.Color = this.Color;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        this.Color = dialog.Color;
                }
            });
        }

        private static Image Swatch(Color swatchColor)
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(swatchColor);
                // DrawRectangle covers width + 1 pixels, so 15 gives a one-pixel border on the
                // bitmap's edges, pixels 0 to 15.
                g.DrawRectangle(Pens.Gray, 0, 0, 15, 15);
            }
            return bitmap;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && menu != null)
                menu.Dispose();
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            // The swatch is inset 5 pixels, and DrawRectangle adds one pixel. On a 75 by 23 button
            // the swatch is 64 by 12 at (5, 5), so its outline ends at x 69 and y 17, which leaves
            // 5 pixels on the right and at the bottom.
            Rectangle swatch = new Rectangle(5, 5, this.Width - 11, this.Height - 11);
            using (Brush brush = new SolidBrush(color))
            {
                pevent.Graphics.FillRectangle(brush, swatch);
            }
            pevent.Graphics.DrawRectangle(SystemPens.ControlDark, swatch);
        }
    }
}
