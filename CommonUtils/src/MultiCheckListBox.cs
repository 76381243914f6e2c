/*
 * An owner-drawn list box. Each row shows its text on the left and ColumnsCount check boxes in
 * fixed 60-pixel columns flush against the right edge. The values live in CheckItem objects stored
 * as the base ListBox items, and CheckItemCollection puts a typed view over that same collection.
 * A mouse press is tested against each column's widened box, flips that value and repaints the
 * row. No event is raised when a box changes, so callers read the values from the items.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils
{
    /// <summary>
    /// An owner-drawn list whose rows carry ColumnsCount check boxes at the right edge, one per
    /// column (e.g. Success and Failure). A click on a box toggles it.
    /// </summary>
    public class MultiCheckListBox : ListBox
    {
        private const int ColumnWidth = 60;

        /// <summary>
        /// Every CheckItem must have at least this many values, because drawing and clicking index
        /// each column up to ColumnsCount.
        /// </summary>
        private int columnsCount = 1;
        private CheckItemCollection items;

        /// <summary>
        /// One row: its text and a bool per column.
        /// </summary>
        public class CheckItem
        {
            private string text;
            private object[] values;

            public CheckItem(string text, int columns)
            {
                this.text = text;
                // The values are typed object and start as false. Drawing and toggling treat
                // anything that is not a bool as unchecked.
                this.values = new object[columns];
                for (int i = 0; i < columns; i++)
                    this.values[i] = false;
            }

            public object this[int column]
            {
                get { return values[column]; }
                set { values[column] = value; }
            }

            public override string ToString()
            {
                return text;
            }
        }

        /// <summary>
        /// The rows, typed as CheckItem; they are the list box's own items.
        /// </summary>
        public class CheckItemCollection
        {
            private ListBox.ObjectCollection inner;

            internal CheckItemCollection(ListBox.ObjectCollection inner)
            {
                this.inner = inner;
            }

            public CheckItem this[int index]
            {
                get { return (CheckItem)inner[index]; }
            }

            public int Count
            {
                get { return inner.Count; }
            }

            public void Add(CheckItem item)
            {
                inner.Add(item);
            }
        }

        public MultiCheckListBox()
        {
            this.DrawMode = DrawMode.OwnerDrawFixed;
            // Wraps the base collection, so Items.Add puts rows straight into the ListBox.
            this.items = new CheckItemCollection(base.Items);
        }

        public int ColumnsCount
        {
            get { return columnsCount; }
            set
            {
                columnsCount = value;
                Invalidate();
            }
        }

        /// <summary>
        /// new only hides ListBox.Items, so code that holds this control as a ListBox gets the
        /// untyped base collection.
        /// </summary>
        public new CheckItemCollection Items
        {
            get { return items; }
        }

        private Rectangle CheckBounds(Rectangle row, int column)
        {
            // Each 13-pixel box is centred in its column. With a row whose right edge is 300 and
            // two columns, (60 - 13) / 2 = 23, so column 0 starts at 300 - 120 + 23 = 203 and
            // column 1 at 263.
            int left = row.Right - (columnsCount - column) * ColumnWidth + (ColumnWidth - 13) / 2;
            return new Rectangle(left, row.Top + (row.Height - 13) / 2, 13, 13);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0 || e.Index >= base.Items.Count)
                return;
            CheckItem item = (CheckItem)base.Items[e.Index];
            // The text is narrowed by the columns' total width, so it ends with an ellipsis before
            // the first check box.
            Rectangle textBounds = new Rectangle(e.Bounds.Left + 2, e.Bounds.Top, e.Bounds.Width - columnsCount * ColumnWidth - 2, e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, item.ToString(), e.Font, textBounds, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            for (int column = 0; column < columnsCount; column++)
            {
                bool isChecked = item[column] is bool && (bool)item[column];
                ControlPaint.DrawCheckBox(e.Graphics, CheckBounds(e.Bounds, column), isChecked ? ButtonState.Checked : ButtonState.Normal);
            }
            e.DrawFocusRectangle();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int index = IndexFromPoint(e.Location);
            if (index < 0 || index >= base.Items.Count)
                return;
            Rectangle row = GetItemRectangle(index);
            for (int column = 0; column < columnsCount; column++)
            {
                Rectangle box = CheckBounds(row, column);
                // The box widens by 23 pixels on each side to 59 pixels, so nearly the whole
                // column width counts as a hit, while the height stays at 13 pixels.
                box.Inflate((ColumnWidth - 13) / 2, 0);
                if (box.Contains(e.Location))
                {
                    CheckItem item = (CheckItem)base.Items[index];
                    // A value that is not a bool is treated as unchecked, so it becomes true.
                    item[column] = !(item[column] is bool && (bool)item[column]);
                    // Only the clicked row is repainted. The base handler has already run, so the
                    // click also selects the row.
                    Invalidate(row);
                }
            }
        }
    }
}
