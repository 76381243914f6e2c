using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvaTro.Properties;

namespace CalvaTro.UI_Controls
{
	public partial class BottomNote : UserControl
	{
        private BottomNoteType type;
        private bool isClickable;

		public BottomNote()
		{
			InitializeComponent();
            // Assigning through the property runs UpdateNote, so the information icon and style
            // replace the designer's warning image.
            Type = BottomNoteType.Information;
        }


        /// <summary>
        /// Determines the type of icon and font properties for the BottomNote Object.
        /// </summary>
        public BottomNoteType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                UpdateNote();
            }
        }

        /// <summary>
        /// Updates the BottomNote's font properties and icon.
        /// </summary>
        private void UpdateNote()
        {
            // Each case sets image, weight and color together, because MouseLeave relies on this
            // to undo MouseEnter's colors. A value outside the four cases leaves all three
            // unchanged.
            switch (type)
            {
                case BottomNoteType.Information:
                    pictureBox.Image = Resources.info;
                    // The new Font is built from the current one, so family and size from
                    // resources carry over and only the style changes.
                    lblNote.Font = new Font(lblNote.Font, FontStyle.Regular);
                    lblNote.ForeColor = SystemColors.InfoText;
                    break;
                case BottomNoteType.Warning:
                    pictureBox.Image = Resources.warning;
                    lblNote.Font = new Font(lblNote.Font, FontStyle.Bold);
                    lblNote.ForeColor = Color.Red;
                    break;
                case BottomNoteType.Error:
                    pictureBox.Image = Resources.error;
                    lblNote.Font = new Font(lblNote.Font, FontStyle.Bold);
                    lblNote.ForeColor = Color.Red;
                    break;
                case BottomNoteType.Help:
                    pictureBox.Image = Resources.help;
                    lblNote.Font = new Font(lblNote.Font, FontStyle.Regular);
                    lblNote.ForeColor = SystemColors.InfoText;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Gets or sets the text to display in the note.
        /// </summary>
        [Localizable(true)]
        public string NoteText
        {
            get
            {
                return lblNote.Text;
            }
            set
            {
                lblNote.Text = value;
            }
        }

        /// <summary>
        /// Determines whether the object will change color on mouseEnter and have returned events per clicking triggers.
        /// </summary>
        public bool IsClickable
        {
            get
            {
                return isClickable;
            }
            set
            {
                isClickable = value;
                // The panel and both hoverable children get the same cursor; btnClose keeps its
                // own hand cursor.
                this.Cursor = (isClickable) ? Cursors.Hand : Cursors.Arrow;
                lblNote.Cursor = (isClickable) ? Cursors.Hand : Cursors.Arrow;
                pictureBox.Cursor = (isClickable) ? Cursors.Hand : Cursors.Arrow;
            }
        }

        /// <summary>
        /// Occurs when the close button is clicked.
        /// </summary>
        public event EventHandler Close;

        /// <summary>
        /// Occurs when the label, image, or background is clicked on the BottomNote.
        /// </summary>
        public event EventHandler ClickAction;

        /// <summary>
        /// Occurs when the the BottomNote begins to change color upon mouseEnter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BottomNote_MouseEnter(object sender, EventArgs e)
        {
            // Only clickable notes highlight. The label color overwritten here is restored by
            // UpdateNote on leave.
            if (IsClickable)
            {
                this.BackColor = SystemColors.Highlight;
                lblNote.ForeColor = SystemColors.HighlightText;
                btnClose.Image = Resources.CloseWhite;
            }
        }

        /// <summary>
        /// Occurs when the BottomNote returns to its original colors per no mouse presence.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BottomNote_MouseLeave(object sender, EventArgs e)
        {
            // Runs for every note, clickable or not: resets the back color and close image, then
            // UpdateNote brings back the type's label color.
            this.BackColor = SystemColors.Info;
            btnClose.Image = Resources.Close;
            UpdateNote();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // The sender passed on is btnClose, not the note.
            if (this.Close != null)
                this.Close(sender, e);
        }

        private void ClickHandler(object sender, EventArgs e)
        {
            // The sender passed on is whichever of the note, label or picture was clicked.
            if (ClickAction != null)
                ClickAction(sender, e);
        }


    }
}
