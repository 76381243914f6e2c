/*
 * Keeps a 7-by-24 grid of on/off hours and lets the mouse edit it. Drawing and hit testing both
 * get their geometry from CellSize, so cells still line up with clicks after a resize. A left
 * press on a cell sets the drag value to the opposite of that cell. Moves made while the button is
 * held then give that value to each cell passed over, and any mouse-up ends the drag. Values set
 * through the indexer only repaint, so Change comes only from mouse edits.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// A week as a grid of 7 days (rows, 0 = Sunday) by 24 hours (columns). A click toggles a
    /// cell, and dragging gives the cells passed over the same value. Change is raised for each
    /// change made with the mouse.
    /// </summary>
    public class CalendarList : Control
    {
        /// <summary>
        /// The cells start after these strips: the day names take the left 40 pixels and the hour
        /// numbers take the top 16.
        /// </summary>
        private const int LabelWidth = 40;
        private const int LabelHeight = 16;

        /// <summary>
        /// Indexed as [day, hour], and every hour starts off false.
        /// </summary>
        private bool[,] hours = new bool[7, 24];
        // Value painted by the current drag, or null when no button is down.
        private bool? dragValue;

        public event EventHandler Change;

        public CalendarList()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            this.BackColor = SystemColors.Window;
            // The default size gives whole-pixel cells: the width is 40 + 336 + 1 = 377, so a cell
            // is (377 - 40 - 1) / 24 = 14 wide, and the height is 143, so a cell is (143 - 16 - 1)
            // / 7 = 18 high.
            this.Size = new Size(LabelWidth + 24 * 14 + 1, LabelHeight + 7 * 18 + 1);
        }

        /// <summary>
        /// The indexer does no range check, so a day outside 0-6 or an hour outside 0-23 throws
        /// from the array.
        /// </summary>
        public bool this[int day, int hour]
        {
            get { return hours[day, hour]; }
            set
            {
                hours[day, hour] = value;
                Invalidate();
            }
        }

        private SizeF CellSize
        {
            get
            {
                // One pixel is kept back so the right and bottom grid lines fit. Cell sizes are
                // floats, so the 24 columns and 7 rows fill the client area with no gap left over.
                return new SizeF((float)(this.ClientSize.Width - LabelWidth - 1) / 24,
                                 (float)(this.ClientSize.Height - LabelHeight - 1) / 7);
            }
        }

        private RectangleF CellBounds(int day, int hour)
        {
            SizeF cell = CellSize;
            return new RectangleF(LabelWidth + hour * cell.Width, LabelHeight + day * cell.Height, cell.Width, cell.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            string[] dayNames = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
            using (Brush set = new SolidBrush(SystemColors.Highlight))
            using (Pen grid = new Pen(SystemColors.ControlDark))
            {
                // Only every third hour gets a number (0, 3 … 21), drawn at y 0 above the left
                // edge of its column.
                for (int hour = 0; hour < 24; hour += 3)
                {
                    RectangleF cell = CellBounds(0, hour);
                    g.DrawString(hour.ToString(), this.Font, SystemBrushes.ControlText, cell.Left, 0);
                }
                for (int day = 0; day < 7; day++)
                {
                    // AbbreviatedDayNames starts at Sunday, which matches row 0.
                    g.DrawString(dayNames[day], this.Font, SystemBrushes.ControlText, 2, CellBounds(day, 0).Top);
                    for (int hour = 0; hour < 24; hour++)
                    {
                        RectangleF cell = CellBounds(day, hour);
                        if (hours[day, hour])
                            g.FillRectangle(set, cell);
                        // The border is drawn after the fill, so highlighted cells keep their grid
                        // line.
                        g.DrawRectangle(grid, cell.X, cell.Y, cell.Width, cell.Height);
                    }
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            int day, hour;
            if (HitTest(e.Location, out day, out hour))
            {
                // Pressing on a cell that is set makes the drag clear cells, and pressing on a
                // clear cell makes it set them.
                dragValue = !hours[day, hour];
                SetByMouse(day, hour);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int day, hour;
            // Moves with no button down are ignored. A move outside the grid is skipped, but the
            // drag goes on once the pointer comes back.
            if (dragValue.HasValue && HitTest(e.Location, out day, out hour))
                SetByMouse(day, hour);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragValue = null;
        }

        private bool HitTest(Point point, out int day, out int hour)
        {
            SizeF cell = CellSize;
            // Floor is used instead of a plain cast so that points in the label strips are
            // rejected. For example, Y = 10 with 18-pixel rows gives (10 - 16) / 18 = -0.33, which
            // floors to -1; a plain cast would give 0, the first row.
            day = (int)Math.Floor((point.Y - LabelHeight) / cell.Height);
            hour = (int)Math.Floor((point.X - LabelWidth) / cell.Width);
            return day >= 0 && day < 7 && hour >= 0 && hour < 24;
        }

        private void SetByMouse(int day, int hour)
        {
            // Cells that already hold the drag value are skipped, so Change fires once for each
            // cell that really flips, not on every mouse move.
            if (hours[day, hour] == dragValue.Value)
                return;
            this[day, hour] = dragValue.Value;
            if (Change != null)
                Change(this, EventArgs.Empty);
        }
    }
}
