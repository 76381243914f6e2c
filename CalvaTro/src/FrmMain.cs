/*
 * Builds the main window from a filling list of top pages, a hidden note bar, a status bar with a
 * label and a hidden progress bar, and a menu strip. Callers then drive the status bar and note
 * bar and pick a top page. SetStatus and ShowBottomNoteBar only change these controls' state. The
 * note bar keeps at most one click handler, tracked in bottomNoteHandler so the next call can
 * detach it. SelectPage hands the id to the pages list.
 */
using System;
using System.Windows.Forms;
using CalvaTro.UI;
using CalvaTro.UI_Controls;

namespace CalvaTro
{
    /// <summary>
    /// The main form: the menu, the list of top pages, the note bar and the status bar.
    /// </summary>
    internal class FrmMain : Form
    {
        /// <summary>
        /// The top pages
        /// </summary>
        internal PagesControl pagesControl;
        private MenuStrip menuStrip;
        private BottomNote bottomNote;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;
        private ToolStripProgressBar progressBar;
        /// <summary>
        /// The click handler now attached to the note bar, kept so it can be removed when replaced.
        /// </summary>
        private EventHandler bottomNoteHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="FrmMain"/> class.
        /// </summary>
        public FrmMain()
        {
            this.pagesControl = new PagesControl();
            this.menuStrip = new MenuStrip();
            this.bottomNote = new BottomNote();
            this.statusStrip = new StatusStrip();
            this.statusLabel = new ToolStripStatusLabel();
            this.progressBar = new ToolStripProgressBar();
            this.SuspendLayout();

            this.pagesControl.Name = "pagesControl";
            this.pagesControl.Dock = DockStyle.Fill;
            this.pagesControl.UseBoldSelection = true;

            this.menuStrip.Name = "menuStrip";

            this.bottomNote.Name = "bottomNote";
            this.bottomNote.Dock = DockStyle.Bottom;
            this.bottomNote.Visible = false;
            this.bottomNote.Close += new EventHandler(this.bottomNote_Close);

            this.statusLabel.Spring = true;
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.progressBar.Visible = false;
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Items.AddRange(new ToolStripItem[] { this.statusLabel, this.progressBar });

            // Docking handles the controls in reverse order of adding. The menu therefore takes
            // the top first, then the status strip and the note bar take the bottom, and the pages
            // list fills what is left. Changing this order changes the layout.
            this.Controls.Add(this.pagesControl);
            this.Controls.Add(this.bottomNote);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "FrmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Sets the status bar: marquee, or progress in percent (below 0 hides the bar).
        /// </summary>
        public void SetStatus(string text, int progress, bool marquee)
        {
            this.statusLabel.Text = text;
            // Marquee wins over progress, whose value is then ignored.
            if (marquee)
            {
                this.progressBar.Style = ProgressBarStyle.Marquee;
                this.progressBar.Visible = true;
            }
            else if (progress >= 0)
            {
                this.progressBar.Style = ProgressBarStyle.Blocks;
                // Values above 100 are capped, so 150 shows a full bar.
                this.progressBar.Value = Math.Min(progress, 100);
                this.progressBar.Visible = true;
            }
            else
            {
                this.progressBar.Visible = false;
            }
        }

        /// <summary>
        /// Shows the note bar, clickable when a handler is given; an empty text hides it.
        /// </summary>
        public void ShowBottomNoteBar(string text, BottomNoteType type, EventHandler handler)
        {
            // Detach the old handler first, else a click would also run the handlers of earlier
            // notes.
            if (this.bottomNoteHandler != null)
            {
                this.bottomNote.ClickAction -= this.bottomNoteHandler;
            }

            this.bottomNoteHandler = handler;
            if (handler != null)
            {
                this.bottomNote.ClickAction += handler;
            }

            this.bottomNote.NoteText = text;
            this.bottomNote.Type = type;
            this.bottomNote.IsClickable = (handler != null);
            // A hidden bar keeps its handler attached until the next call replaces it.
            this.bottomNote.Visible = (string.IsNullOrEmpty(text) == false);
        }

        /// <summary>
        /// Shows a top page.
        /// </summary>
        public void SelectPage(string id)
        {
            this.pagesControl.SelectPage(id);
        }

        private void bottomNote_Close(object sender, EventArgs e)
        {
            // Only hides the bar; the click handler stays until the next ShowBottomNoteBar call.
            this.bottomNote.Visible = false;
        }
    }
}
