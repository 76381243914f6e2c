/*
 * Declares the child controls and working state of a page control, a PageControl subclass tagged
 * with PageAttribute, that browses log records. The controls include tree and action navigation
 * panels, a find toolbar, a data grid paired with a rich text box, customize-view panels for
 * columns, colors and description placement, several context menus and five BackgroundWorker
 * components. Beside them sit the working state: two DatabaseGateway references, a CrmiGateway,
 * the log type and table info, column-type codes, a description lookup table, color filter rules
 * and sort indexes. The gateways, table info, lookup table and filter list start null. Dispose
 * tears down the designer's component container before the base control releases itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using CalvaTro;
using CalvaTro.UI;
using LogBrowsersUtils;
using CalvaTro.UI_Controls;
using ColorButton;
using FilterModuleWrapper;
using selmcrmi;
using DbStructure = selmcrmi.DbStructure;
using CommonUtils;

namespace WindowsEventsBrowser
{
    [PageAttribute()]
    public partial class WinEventsBrowserView:PageControl
    {
        private System.Windows.Forms.ImageList imageList;
        private CalvaTro.UI.TreeNavigationPanel treeNavigationPanel;
        private CalvaTro.UI.ActionsNavigationPanel actionsNavigationPanelCommonTasks;
        private CalvaTro.UI.ActionLinkLabel lblSwitchToBackup;
        private CalvaTro.UI.ActionLinkLabel lblCreateFilter;
        private CalvaTro.UI.ActionsNavigationPanel actionsNavigationPanelActions;
        private CalvaTro.UI.ActionLinkLabel lblEditFilter;
        private CalvaTro.UI.ActionLinkLabel lblDeleteFilter;
        private CalvaTro.UI.ActionLinkLabel lblCustomizeView;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.ToolStrip toolStripFind;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        private System.Windows.Forms.ToolStripLabel lblLookFor;
        private System.Windows.Forms.ToolStripComboBox cbLookFor;
        private System.Windows.Forms.ToolStripLabel lblColumn;
        private System.Windows.Forms.ToolStripComboBox cbColumn;
        private System.Windows.Forms.ToolStripButton btnFind;
        private System.Windows.Forms.ToolStripButton btnClose;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Panel panel18;
        private System.Windows.Forms.RichTextBox richTextBox;
        private System.Windows.Forms.Panel panelCustomizeView;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton btnCloseColorPanel;
        private System.Windows.Forms.RadioButton btnColumns;
        private System.Windows.Forms.RadioButton btnColors;
        private System.Windows.Forms.RadioButton btnDescription;
        private System.Windows.Forms.Panel panelDescription;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton radioDescriptionBottom;
        private System.Windows.Forms.RadioButton radioDescriptionRight;
        private System.Windows.Forms.RadioButton radioNoDescription;
        private System.Windows.Forms.Panel panelColumns;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.ListView listViewColumns;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Public rather than private, so code outside this class can read or swap the grid's
        /// images.
        /// </summary>
        public System.Windows.Forms.ImageList imageListGrid;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        /// <summary>
        /// BackgroundWorker runs its DoWork handler on a thread-pool thread. Any handler that
        /// touches these controls from DoWork has to marshal back to the UI thread. ProgressChanged
        /// and RunWorkerCompleted are raised on the thread that started the worker when that thread
        /// has a synchronization context.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorkerExportList;
        private System.ComponentModel.BackgroundWorker backgroundWorkerClearEvents;
        private CalvaTro.UI.ActionLinkLabel lblClearAllEvents;
        private CalvaTro.UI.ActionLinkLabel lblBackupEvents;
        private CalvaTro.UI.ActionLinkLabel lblFindEvents;
        private System.Windows.Forms.Label lblNoEvents;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripRichTextBox;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripGrid;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem1;
        private System.ComponentModel.BackgroundWorker backgroundWorkerDeleteEvents;
        private System.Windows.Forms.Panel panelColors;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Public, together with the column, operator and value inputs below, so code outside this
        /// class can read or preset the color-rule choice.
        /// </summary>
        public ColorButton.ColorButton colorBtn;
        private System.Windows.Forms.LinkLabel lblClearColorFilters;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Label lblColorEvent;

        /// <summary>
        /// Column, operator and value inputs of the color panel. Along with colorBtn they are the
        /// publicly reachable parts of a color rule; the surrounding labels, Apply button and links
        /// stay private.
        /// </summary>
        public System.Windows.Forms.ComboBox cbColumnColor;
        public System.Windows.Forms.ComboBox cbOperator;
        public System.Windows.Forms.TextBox edValue;
        private System.Windows.Forms.Label lblIn;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.LinkLabel lblAdvanced;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label lblViewerTitle;
        private System.Windows.Forms.ToolStripMenuItem createFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem clearAllEventsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem backupEventsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem findEventsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportListToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripNode;
        private System.Windows.Forms.ToolStripMenuItem createFilterToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem deleteFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem editFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem clearAllEventsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem backupEventsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem findEventsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem11;
        private System.Windows.Forms.ToolStripMenuItem exportListToolStripMenuItem1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripFilterNode;
        private TreeNavigationPanel treeNavigationPanelActivityHistory;
        /// <summary>
        /// Grid whose first declared column is an image column; imageListGrid is the public image
        /// list kept beside it.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.DataGridViewImageColumn imageColumn;
        private System.ComponentModel.BackgroundWorker backgroundWorkerGetData;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripActivityHistory;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem refreshAltToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportListAltToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem findEventsAltToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createAltFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem createAltFilterToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem deleteAltFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameAltFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem editAltFilterToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem findAltEventsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem refreshAltToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem exportAltListToolStripMenuItem1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripAltFilterNode;
        private System.Windows.Forms.ToolStripMenuItem findToolStripMenuItem2;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label4;
        private ActionsNavigationPanelEx actionsNavigationPanelEx;
        private ActionLinkLabel lblHelp;
        private ToolStripDropDownButton mnuOptions;
        private ToolStripMenuItem mnuMatchCase;
        private System.ComponentModel.BackgroundWorker backgroundWorkerRefreshConnection;
        /// <summary>
        /// Two gateways declared in one statement. The second is named for descriptions and sits
        /// beside descriptionsTable, but nothing shown here ties the two together. Both stay null
        /// until assigned, so any code reaching them before a connection is set up gets a
        /// NullReferenceException.
        /// </summary>
        private DatabaseGateway databaseGateway, descriptionsDb;
        private CrmiGateway crmiGateway;
        /// <summary>
        /// Starts as WindowsEvents, so that is the log type in effect until something else assigns
        /// this field.
        /// </summary>
        private DbStructure.LogType logType = DbStructure.LogType.WindowsEvents;
        /// <summary>
        /// Starts null; LogTableInfo is declared in the aliased selmcrmi DbStructure.
        /// </summary>
        private DbStructure.LogTableInfo logTableInfo;
        /// <summary>
        /// Three separate column-type codes, all starting at 0. Nothing shown here gives the 0 code
        /// or any other code a meaning.
        /// </summary>
        private int columnType = 0;
        private int evtColumnType = 0;
        private int actColumnType = 0;
        /// <summary>
        /// Non-generic Hashtable. Values come back typed as object and need a cast, and looking up
        /// a missing key returns null instead of throwing. It starts null, so it must be created
        /// before any lookup.
        /// </summary>
        private Hashtable descriptionsTable = null;
        /// <summary>
        /// No access modifier, so it is private by default; the list is null until assigned.
        /// </summary>
        List<FilterWr> colorFiltersList;
        /// <summary>
        /// Both sort indexes start at -1, which lies outside the 0-based column index range. An
        /// equality test against any real column index therefore fails until a sort sets the field,
        /// for example 2 after the third column is sorted.
        /// </summary>
        private int sortedColumnIndex = -1;
        /// <summary>
        /// Separate from sortedColumnIndex, so the two indexes are tracked independently.
        /// </summary>
        private int sortedActColumnIndex = -1;
        /// <summary>
        /// Starts false before anything sets it.
        /// </summary>
        private bool findResults = false;
        private string workDescription;
        /// <summary>
        /// Container the Windows Forms designer conventionally fills with non-control components
        /// such as timers, image lists and workers. Disposing it disposes every component added to
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// disposing is true when reached through Dispose() and false when reached from a
        /// finalizer. Only the true path touches other managed objects, because during finalization
        /// they may already have been collected.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null if nothing was ever added to it. The null test keeps
            // Dispose(true) from throwing in that case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs on both the disposing and the finalizer paths, after the components are gone.
            // It lets Control release its window handle and dispose its child controls.
            base.Dispose(disposing);
        }
    }
    }
