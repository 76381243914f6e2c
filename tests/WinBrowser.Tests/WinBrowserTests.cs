/*
 * Runs the Windows events browser page inside the console against a seeded SQL Server database and
 * checks what its grid, description pane, filters and maintenance commands do to the page and to
 * the tables. The constructor creates a log database and a backup database and fills the first.
 * Open starts the console and selects the page, and Select picks a log or filter node.
 * CreateFilter and the tests answer dialogs through UI.WhenShown handlers registered before the
 * call that opens them. Page handlers are invoked by name through UI.Call and followed by UI.Wait,
 * and results are read from the grid or counted with Count.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CalvaTro;
using ConfigParts.Tests;
using DbMaintenanceDataProtocols;
using LogBrowsersUtils;
using MultipleControls;
using selmcrmi;
using selmcrmi.DbStructure;
using static selmcrmi.FiltersSettings;
using WindowsEventsBrowser;
using Xunit;

namespace WinBrowser.Tests
{
    /// <summary>
    /// The Windows events browser opened through the console (page idWinBrowser) on a log database
    /// holding 250 Application events (event id 1000 + i, computers hostA (even) / hostB (odd), the
    /// message template "Disk %1 is full" filled from the event's tags) and 3 Security events, two of
    /// them with logon and process parameter rows; the parameter tables also hold rows no event uses.
    /// </summary>
    public class WinBrowserTests : Database.Tests.TestDatabase
    {
        /// <summary>
        /// xUnit runs the constructor before each test, so every test starts from these 253 events,
        /// and the backup database gets rows only in the backup test.
        /// </summary>
        public WinBrowserTests()
        {
            Maintain("CreateDatabase", Request(new CreateDatabase(), Name));
            Maintain("CreateDatabase", Request(new CreateDatabase(), Name + "Bkp"));
            using (SqlConnection connection = new SqlConnection("Data Source=" + Server + ";Initial Catalog=" + Name + ";User ID=sa;Password=x"))
            {
                connection.Open();
                for (int i = 0; i < 253; i++)
                {
                    // Rows 0 to 249 go to APPLICATION_EVENTS and 250 to 252 to EVENTS, the
                    // Security log, which alone gets LOGON_KEY and PROCESS_KEY; every row uses
                    // description 1.
                    SqlCommand insert = new SqlCommand("INSERT INTO " + (i < 250 ? "APPLICATION_EVENTS" : "EVENTS") + " (EVENTID, TYPE, EVENT_DATE, EVENT_TIME, SOURCE, CATEGORY, USERNAME, COMPUTER, IN_WORK_HOURS, PC_ALERT_LEVEL, EXT_TAGS, SELMID, RULE_NAME, DESCRIPTION_ID" + (i < 250 ? "" : ", LOGON_KEY, PROCESS_KEY") + ") VALUES (@id, 1, @d, @t, 'Disk', '', 'bob', @c, 1, 0, @tags, @id, '', 1" + (i < 250 ? "" : ", @l, @p") + ")", connection);
                    insert.Parameters.AddWithValue("@id", 1000 + i);
                    insert.Parameters.AddWithValue("@d", DateTime.Today);
                    // Only the time of day is used: event i is i seconds past midnight, so later
                    // events have later times.
                    insert.Parameters.AddWithValue("@t", new DateTime(1980, 1, 1).AddSeconds(i));
                    // Even i gives hostA and odd i hostB, so 125 Application events fall on each
                    // host.
                    insert.Parameters.AddWithValue("@c", i % 2 == 0 ? "hostA" : "hostB");
                    // Each tag carries "C" followed by i as the value for %1; event 1010 (i = 10)
                    // is described as "Disk C10 is full".
                    insert.Parameters.AddWithValue("@tags", "%@01@C" + i + "~%~");
                    // Events 250 and 251 point at L1 and P1; event 252 has empty keys, so Activity
                    // History later shows only two rows.
                    insert.Parameters.AddWithValue("@l", i == 252 ? "" : "L1");
                    insert.Parameters.AddWithValue("@p", i == 252 ? "" : "P1");
                    insert.ExecuteNonQuery();
                }
                // Every event's DESCRIPTION_ID is 1, so this single template with EVENT_ID 1000
                // also serves event 1010.
                new SqlCommand("INSERT INTO DESCRIPTIONS (DESCRIPTION_ID, EVENT_ID, DESCRIPTION, SOURCE_HASH) VALUES (1, 1000, 'Disk %1 is full', '')", connection).ExecuteNonQuery();
                // Only L1 is referenced; L8 has STATE 0 and L9 STATE 1, and the Clear All test
                // expects L8 to stay while L1 and L9 go, leaving one row.
                new SqlCommand("INSERT INTO LPARAMS (RAW_ID, USER_NAME, [DOMAIN], STATE) VALUES ('L1', 'alice', 'CORP', 1), ('L8', 'kept', 'CORP', 0), ('L9', 'gone', 'CORP', 1)", connection).ExecuteNonQuery();
                // P1 is referenced and P9 is not; both have STATE 1, and neither is left after
                // Clear All.
                new SqlCommand("INSERT INTO PPARAMS (RAW_ID, FILE_NAME, STATE) VALUES ('P1', 'app.exe', 1), ('P9', 'gone.exe', 1)", connection).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The page as the console's menu opens it, showing its first log (Security).
        /// </summary>
        private static WinEventsBrowserView Open(out Form mainForm)
        {
            // The main form is sized and shown before the page is selected, and the page is then
            // looked up by control name anywhere in the form's tree.
            IFramework console = UI.StartConsole(out mainForm);
            mainForm.Size = new Size(1200, 800);
            mainForm.Show();
            console.SendRequest("mainFramework", "idWinBrowser", "select", true);
            WinEventsBrowserView page = (WinEventsBrowserView)mainForm.Controls.Find("WinEventsBrowserView", true)[0];
            UI.Wait(page);
            return page;
        }

        private static DataGridView Grid(WinEventsBrowserView page)
        {
            return UI.Get<DataGridView>(page, "dataGridView");
        }

        private static void Select(WinEventsBrowserView page, string tree, int node)
        {
            // The panel named by tree holds a navigationTree; setting SelectedNode loads the
            // node's view, and UI.Wait lets it finish before the caller reads the grid.
            TreeView view = UI.Get<Control>(page, tree).Controls.Find("navigationTree", true)[0] as TreeView;
            view.SelectedNode = view.Nodes[node];
            UI.Wait(page);
        }

        /// <summary>
        /// Create Filter on the selected node, answered with a name and one condition: field = value.
        /// </summary>
        private static void CreateFilter(WinEventsBrowserView page, string name, string field, string value)
        {
            // Each handler is registered before the call that shows its dialog: the outer one for
            // DialogFilter opened by OnCreateFilter, the inner one for DialogFilterCondition
            // opened by btnAdd.
            UI.WhenShown("DialogFilter", delegate(Form dlg)
            {
                UI.Get<TextBox>(dlg, "edName").Text = name;
                UI.WhenShown("DialogFilterCondition", delegate(Form condition)
                {
                    ListView fields = UI.Get<ListView>(condition, "listView");
                    // The field list is virtual, so it is walked by index up to VirtualListSize,
                    // and the item whose text equals field, such as Computer, is selected.
                    for (int i = 0; i < fields.VirtualListSize; i++)
                        if (fields.Items[i].Text == field)
                            fields.SelectedIndices.Add(i);
                    // Sets the value the condition compares with; OK then hands the condition back
                    // to the filter dialog.
                    UI.Get<MultipleControl>(condition, "multipleControl").Value = value;
                    UI.Get<Button>(condition, "btnOk").PerformClick();
                });
                UI.Get<Button>(dlg, "btnAdd").PerformClick();
                UI.Get<Button>(dlg, "btnOk").PerformClick();
            });
            UI.Call(page, "OnCreateFilter");
            UI.Wait(page);
        }

        private int Count(string sql)
        {
            // The argument goes after FROM, so Count("EVENTS") counts the Security rows in the log
            // database.
            return Convert.ToInt32(Sql(Name, "SELECT COUNT(*) FROM " + sql));
        }

        [Fact]
        public void LogIsListedInPagesSortedByAClickedColumnWithTheSelectedEventsDescription()
        {
            Form mainForm;
            WinEventsBrowserView page = Open(out mainForm);
            using (mainForm)
            {
                Assert.Equal("idWinBrowser", page.ID);
                // Node 1 of the log tree is the Application log with 250 events; the page opens on
                // node 0, Security.
                Select(page, "treeNavigationPanel", 1);
                DataGridView grid = Grid(page);
                Assert.Equal(250, grid.RowCount);
                int eventId = grid.Columns["eventid"].Index;
                // Two clicks on the eventid header leave the column sorted descending, as the sort
                // glyph check below confirms.
                for (int click = 0; click < 2; click++)
                {
                    UI.Call(page, "dataGridView_ColumnHeaderMouseClick", grid, new DataGridViewCellMouseEventArgs(eventId, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
                    UI.Wait(page);
                }

                Assert.Equal(System.Windows.Forms.SortOrder.Descending, grid.Columns[eventId].HeaderCell.SortGlyphDirection);
                // Descending, row 0 is event 1249 (i = 249, odd, hostB) and row 239 is 1249 − 239
                // = 1010 (i = 10, even, hostA); the cell values are compared as strings.
                Assert.Equal(new object[] { "1249", "hostB", "1010", "hostA" },
                    new[] { grid.Rows[0].Cells[eventId].Value, grid.Rows[0].Cells["COMPUTER"].Value, grid.Rows[239].Cells[eventId].Value, grid.Rows[239].Cells["COMPUTER"].Value });
                // Moving the current cell to event 1010 fills the description pane from template 1
                // with C10 for %1.
                grid.CurrentCell = grid.Rows[239].Cells[eventId];
                Assert.StartsWith("Disk C10 is full\n", UI.Get<RichTextBox>(page, "richTextBox").Text);
            }
        }

        [Fact]
        public void SavedFilterShowsOnlyTheEventsItMatches()
        {
            Form mainForm;
            WinEventsBrowserView page = Open(out mainForm);
            using (mainForm)
            {
                Select(page, "treeNavigationPanel", 1);
                // Computer = hostA keeps the even events: 125 of the 250, the last of them at row
                // 124.
                CreateFilter(page, "Host A", "Computer", "hostA");

                // The title begins with the filter name; only its first six characters are
                // compared.
                Assert.Equal("Host A", UI.Get<Label>(page, "lblViewerTitle").Text.Substring(0, 6));
                Assert.Equal(125, Grid(page).RowCount);
                Assert.Equal("hostA", Grid(page).Rows[124].Cells["COMPUTER"].Value);
            }
        }

        /// <summary>
        /// A custom log's filter, made with Create Filter, then edited: the view puts the log's
        /// LOG_NAME line in front of the filter's own line.
        /// </summary>
        [Fact]
        public void EditingACustomLogFilterSavesItsNewDescriptionAndKeepsItsOwnLine()
        {
            // Registers AppX as a custom log stored in CUSTOM_LOGS, so it shows as a node in the
            // log tree.
            LogTableInfo log = new LogTableInfo();
            log.LogName = "AppX";
            log.DisplayString = "";
            log.TableName = "CUSTOM_LOGS";
            log.Type = LogType.CustomLogs;
            new DbStructureInfo().AddLogTableInfo(log);
            // Three AppX rows, two of them by bob, and one AppY row by bob that a filter on User
            // alone would also match; @p0 is today's date, used for both date and time.
            Sql(Name, "INSERT INTO CUSTOM_LOGS (EVENTID, TYPE, EVENT_DATE, EVENT_TIME, SOURCE, CATEGORY, USERNAME, COMPUTER, EXT_TAGS, DESCRIPTION_ID, LOG_NAME) VALUES "
                + "(1, 1, @p0, @p0, 'App', '', 'bob', 'h', '', 1, 'AppX'), (2, 1, @p0, @p0, 'App', '', 'bob', 'h', '', 1, 'AppX'), "
                + "(3, 1, @p0, @p0, 'App', '', 'carol', 'h', '', 1, 'AppX'), (4, 1, @p0, @p0, 'App', '', 'bob', 'h', '', 1, 'AppY')", DateTime.Today);
            Form mainForm;
            WinEventsBrowserView page = Open(out mainForm);
            using (mainForm)
            {
                TreeView logs = UI.Get<Control>(page, "treeNavigationPanel").Controls.Find("navigationTree", true)[0] as TreeView;
                // The AppX node is found by its text because its index depends on the other logs
                // in the tree.
                Select(page, "treeNavigationPanel", logs.Nodes.Cast<TreeNode>().First(n => n.Text == "AppX").Index);
                CreateFilter(page, "CL Bob", "User", "bob");

                // Set if a MessageBoxForm appears while the edit is confirmed; the filter must
                // save without one.
                bool refused = false;
                UI.WhenShown("DialogFilter", delegate(Form dlg)
                {
                    UI.Get<TextBox>(dlg, "edDescription").Text = "only bob";
                    // WhenShown returns the Idle handler it hooks, so it is removed right after OK
                    // and a later message box is not caught by it.
                    EventHandler warning = UI.WhenShown("MessageBoxForm", delegate(Form box) { refused = true; box.Close(); });
                    UI.Get<Button>(dlg, "btnOk").PerformClick();
                    Application.Idle -= warning;
                    // If OK left the dialog open, Cancel closes it so OnEditFilter returns and the
                    // assertions report the failure.
                    if (dlg.Visible)
                        UI.Get<Button>(dlg, "btnCancel").PerformClick();
                });
                UI.Call(page, "OnEditFilter");
                UI.Wait(page);

                Assert.False(refused);
                // The selected node's Tag holds the filter id, so the filter is read back from
                // settings to see what was stored.
                Filter saved = new FiltersSettings().GetFilterById((int)logs.SelectedNode.Tag);
                // The stored filter keeps only its own USERNAME line, and the two grid rows show
                // the view still limits it to AppX, leaving out AppY's bob.
                Assert.Equal(new[] { "CL Bob", "only bob", "USERNAME" }, new[] { saved.Name, saved.Description, Assert.Single(saved.Lines.Lines).SqlFieldName });
                Assert.Equal(2, Grid(page).RowCount);
            }
        }

        [Fact]
        public void ActivityHistoryListsTheSecurityEventsWithTheirCallerAndProcess()
        {
            Form mainForm;
            WinEventsBrowserView page = Open(out mainForm);
            using (mainForm)
            {
                // Node 0 of the Activity History panel lists the Security events that have logon
                // and process rows: events 250 and 251, not 252 with its empty keys.
                Select(page, "treeNavigationPanelActivityHistory", 0);

                DataGridView grid = Grid(page);
                Assert.Equal(2, grid.RowCount);
                // Row 1 gets its caller from LPARAMS row L1 and its process from PPARAMS row P1.
                Assert.Equal(new object[] { "alice", "app.exe" }, new[] { grid.Rows[1].Cells["caller"].Value, grid.Rows[1].Cells["process"].Value });
                Assert.Equal(new[] { "Caller", "Date" }, new[] { grid.Columns["caller"].HeaderText, grid.Columns["date"].HeaderText });

                // Back to a log as a click chooses it, on the console's thread: the tree, with no
                // node selected since the activity history was chosen, takes the focus and loads
                // its first log; the chosen log follows while that load is still ending
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                TreeView logs = UI.Get<Control>(page, "treeNavigationPanel").Controls.Find("navigationTree", true)[0] as TreeView;
                logs.Focus();
                Thread.Sleep(1000);
                logs.SelectedNode = logs.Nodes[1];
                UI.Wait(page);
                // The Application log's 250 rows show that the chosen log is what the grid ends up
                // listing.
                Assert.Equal(250, grid.RowCount);
            }
        }

        /// <summary>
        /// A viewer filter as the filter dialog stores it: the field equal to each value, OR-linked.
        /// </summary>
        private static int StoreFilter(int groupId, string name, string field, params string[] values)
        {
            Filter filter = new Filter();
            filter.Name = name;
            filter.IsViewer = true;
            // GroupId holds a log table id for a top-level filter or another filter's id for a
            // child; returning Id lets calls nest, as the Activity History test does.
            filter.GroupId = groupId;
            for (int i = 0; i < values.Length; i++)
            {
                FilterLine line = new FilterLine();
                line.FieldName = line.SqlFieldName = field;
                line.FieldType = FieldType.String;
                line.FieldOperator = FieldOperator.Equal;
                line.Value = values[i];
                // Every line but the last links to the next with Or and the last gets And: for
                // hostA, hostB the lines are hostA Or, hostB And.
                line.LineLinkOperator = i < values.Length - 1 ? LineLinkOperator.Or : LineLinkOperator.And;
                filter.Lines.Add(line);
            }
            new FiltersSettings().AddFilter(filter);
            return filter.Id;
        }

        /// <summary>
        /// In Activity History, "AH HostAB" (Computer = hostA OR hostB) and under it "AH bobOrAlice"
        /// (User = bob OR alice), edited once; a logon of alice on hostC lies outside the parent.
        /// </summary>
        [Fact]
        public void ActivityHistoryChildFilterStaysInsideItsParentAndTheRootThenTakesANewFilter()
        {
            // A logon by alice on hostC with key L1: the child's User line matches it, but the
            // parent's Computer lines do not.
            Sql(Name, "INSERT INTO EVENTS (EVENTID, TYPE, EVENT_DATE, EVENT_TIME, USERNAME, COMPUTER, LOGON_KEY) VALUES (4634, 1, @p0, @p0, 'alice', 'hostC', 'L1')", DateTime.Today);
            // Single fails unless exactly one Activity History log is registered; its id becomes
            // the parent filter's group.
            int history = new DbStructureInfo().GetLogTablesInfo(LogType.ActivityHistory).Cast<LogTableInfo>().Single().Id;
            StoreFilter(StoreFilter(history, "AH HostAB", "COMPUTER", "hostA", "hostB"), "AH bobOrAlice", "USERNAME", "bob", "alice");
            Form mainForm;
            WinEventsBrowserView page = Open(out mainForm);
            using (mainForm)
            {
                TreeView tree = UI.Get<Control>(page, "treeNavigationPanelActivityHistory").Controls.Find("navigationTree", true)[0] as TreeView;
                // Root, then the parent AH HostAB, then the child AH bobOrAlice; its two rows are
                // bob's events on hostA and hostB, and alice's hostC logon stays outside.
                tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
                UI.Wait(page);
                Assert.Equal(2, Grid(page).RowCount);

                // Edit Filter + OK on the child keeps the Activity History layout and its rows
                UI.WhenShown("DialogFilter", delegate(Form dlg)
                {
                    UI.Get<TextBox>(dlg, "edDescription").Text = "bob or alice";
                    UI.Get<Button>(dlg, "btnOk").PerformClick();
                });
                UI.Call(page, "OnEditFilter");
                UI.Wait(page);
                // The same two rows and the Caller column after the save, so editing the child
                // neither widens it to the hostC logon nor leaves the Activity History layout.
                Assert.Equal(2, Grid(page).RowCount);
                Assert.Equal("Caller", Grid(page).Columns["caller"].HeaderText);

                // The root, then a find there and Create Filter
                tree.SelectedNode = tree.Nodes[0];
                UI.Wait(page);
                UI.Call(page, "OnFindEvents");
                // cbColumn and cbLookFor are private fields, so reflection reaches them; the find
                // searches Computer for hostC.
                ToolStripComboBox column = (ToolStripComboBox)typeof(WinEventsBrowserView).GetField("cbColumn", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
                column.SelectedItem = column.Items.Cast<ColumnHeaderItem>().First(c => c.Id == "computer");
                ((ToolStripComboBox)typeof(WinEventsBrowserView).GetField("cbLookFor", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).ComboBox.Text = "hostC";
                UI.Call(page, "btnFind_Click", null, null);
                // At the root only the new hostC logon matches.
                Assert.Equal(1, Grid(page).RowCount);
                // Starts at −1, so a dialog that never opens fails the check instead of passing
                // it.
                int lines = -1;
                UI.WhenShown("DialogFilter", delegate(Form dlg)
                {
                    lines = UI.Get<ListView>(dlg, "listView").Items.Count;
                    UI.Get<Button>(dlg, "btnCancel").PerformClick();
                });
                UI.Call(page, "OnCreateFilter");
                // A new filter at the root starts with no condition lines; the find's hostC is not
                // carried into it.
                Assert.Equal(0, lines);
            }
        }

        /// <summary>
        /// The log's first two events a week old; the filter the page writes compares the dates
        /// with text, as SQL Server reads it.
        /// </summary>
        [Fact]
        public void BackUpEventsOfTheLast24HoursMovesTodaysEventsAndLeavesTheOlderOnes()
        {
            // Events 1000 and 1001 are moved a week back; all the others stay dated today.
            Sql(Name, "UPDATE APPLICATION_EVENTS SET EVENT_DATE = @p0 WHERE EVENTID < 1002", DateTime.Today.AddDays(-7));
            Form mainForm;
            WinEventsBrowserView page = Open(out mainForm);
            using (mainForm)
            {
                Select(page, "treeNavigationPanel", 1);
                // The backup dialog is confirmed without changes.
                UI.WhenShown("DialogBackupEvents", delegate(Form dlg) { UI.Get<Button>(dlg, "btnOk").PerformClick(); });
                UI.Call(page, "OnBackupEvents");
                UI.Wait(page);

                // The 248 events dated today move to the backup database and the 2 week-old ones
                // stay: 250 − 2 = 248.
                Assert.Equal(new[] { 2, 248 }, new[] { Count("APPLICATION_EVENTS"), Convert.ToInt32(Sql(Name + "Bkp", "SELECT COUNT(*) FROM APPLICATION_EVENTS")) });
                // The grid then lists only the 2 events left.
                Assert.Equal(2, Grid(page).RowCount);
            }
        }

        [Fact]
        public void ClearAllOnTheSecurityLogRemovesItsEventsAndTheParameterRowsNoEventUses()
        {
            Form mainForm;
            WinEventsBrowserView page = Open(out mainForm);
            using (mainForm)
            {
                // The page opens on Security, whose 3 events fill the grid.
                Assert.Equal(3, Grid(page).RowCount);
                UI.WhenShown("DialogClearEvents", delegate(Form dlg)
                {
                    // rbDelete is chosen so the events are deleted.
                    UI.Get<RadioButton>(dlg, "rbDelete").Checked = true;
                    UI.Get<Button>(dlg, "btnOk").PerformClick();
                });
                UI.Call(page, "OnClearAll");
                UI.Wait(page);

                Assert.Equal(0, Grid(page).RowCount);
                // Security is emptied and Application keeps its 250. LPARAMS keeps only L8, the
                // STATE 0 row. PPARAMS loses P1 and P9, both STATE 1 with no event left using
                // them.
                Assert.Equal(new[] { 0, 250, 1, 0 }, new[] { Count("EVENTS"), Count("APPLICATION_EVENTS"), Count("LPARAMS"), Count("PPARAMS") });
            }
        }
    }
}
