/*
 * Tests the Syslog events browser page against a seeded log database. The constructor creates the
 * log database and its backup, then inserts 250 rows. The helpers open the page in a form, reach
 * its controls by name and drive the filter dialogs by registering handlers before the click that
 * opens each dialog. Counts are read straight from SQL, so each test checks both the grid and what
 * the database holds. Every filter test builds the same hostA/Critical filter, which matches 62 of
 * the 250 rows.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CalvaTro;
using ConfigParts.Tests;
using DbMaintenanceDataProtocols;
using LogBrowsersUtils;
using MultipleControls;
using SyslogEventsBrowser;
using Xunit;

namespace Browsers.Tests
{
    /// <summary>
    /// The Syslog browser behind its licence check (the page is used in the console's framework
    /// without OnSelect, which holds the check), on a log database of 250 messages: message "m000".."m249" a second apart,
    /// computers hostA (even) / hostB (odd), severity i % 4 (2 = Critical).
    /// </summary>
    public class SyslogBrowserTests : Database.Tests.TestDatabase
    {
        /// <summary>
        /// Matches the rows the "Critical A" filter selects: hostA holds the even i, and severity 2
        /// needs i % 4 == 2, so i = 2, 6, ..., 246 gives 62 rows and leaves 188.
        /// </summary>
        private const string Critical = "SOURCE_COMPUTER = 'hostA' AND SEVERITY = 2";

        public SyslogBrowserTests()
        {
            // The backup database is created too, so the backup test has an empty target into
            // which only the moved rows arrive.
            Maintain("CreateDatabase", Request(new CreateDatabase(), Name));
            Maintain("CreateDatabase", Request(new CreateDatabase(), Name + "Bkp"));
            using (SqlConnection connection = new SqlConnection("Data Source=" + Server + ";Initial Catalog=" + Name + ";User ID=sa;Password=x"))
            {
                connection.Open();
                // Every row has the same DATE, and TIME rises by one second with i, so sorting on
                // DATE,TIME orders the rows by i.
                for (int i = 0; i < 250; i++)
                {
                    SqlCommand insert = new SqlCommand("INSERT INTO SYSLOG_MESSAGES (RAW_MESSAGE, MESSAGE, FACILITY, SEVERITY, DATE, TIME, SOURCE_PID, SOURCE_PROCESS, RULE_NAME, SOURCE_COMPUTER, PC_ALERT_LEVEL, ESM_ID) VALUES (@m, @m, 1, @s, @d, @t, 1, 'p', '', @c, 0, @m)", connection);
                    insert.Parameters.AddWithValue("@m", "m" + i.ToString("000"));
                    insert.Parameters.AddWithValue("@s", i % 4);
                    insert.Parameters.AddWithValue("@d", DateTime.Today);
                    insert.Parameters.AddWithValue("@t", new DateTime(1980, 1, 1).AddSeconds(i));
                    insert.Parameters.AddWithValue("@c", i % 2 == 0 ? "hostA" : "hostB");
                    insert.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The where text is appended as raw SQL, so callers pass a full condition; "1 = 1" counts
        /// every row.
        /// </summary>
        private int Count(string database, string where)
        {
            return Convert.ToInt32(Sql(database, "SELECT COUNT(*) FROM SYSLOG_MESSAGES WHERE " + where));
        }

        /// <summary>
        /// The console's framework is started only to be given to the page; the page itself sits in
        /// the test's form. The wait before returning lets the tests read the grid as soon as Open
        /// returns.
        /// </summary>
        private static SyslogEventsBrowserView Open(Form form)
        {
            Form mainForm;
            SyslogEventsBrowserView page = new SyslogEventsBrowserView();
            page.Framework = UI.StartConsole(out mainForm);
            page.Dock = DockStyle.Fill;
            form.Size = new Size(1000, 700);
            form.Controls.Add(page);
            form.Show();
            UI.Wait(page);
            return page;
        }

        private static DataGridView Grid(SyslogEventsBrowserView page)
        {
            return UI.Get<DataGridView>(page, "dataGridView");
        }

        private static TreeNode SyslogNode(SyslogEventsBrowserView page)
        {
            return UI.Get<TreeView>(page, "navigationTree").Nodes[0];
        }

        /// <summary>
        /// Answers the condition dialog that the filter dialog's Add opens.
        /// </summary>
        private static void AddCondition(Form filterDialog, string field, object value)
        {
            // The handler is registered before the click on Add, so it is in place when the
            // condition dialog appears.
            UI.WhenShown("DialogFilterCondition", delegate(Form dlg)
            {
                ListView fields = UI.Get<ListView>(dlg, "listView");
                // The field list is virtual, so it is walked by VirtualListSize. The selection is
                // cleared before each match, which leaves one field selected; if no field text
                // matches, nothing is selected.
                for (int i = 0; i < fields.VirtualListSize; i++)
                {
                    if (fields.Items[i].Text == field)
                    {
                        fields.SelectedIndices.Clear();
                        fields.SelectedIndices.Add(i);
                    }
                }
                // The value is cast to string, so a value of any other type throws here.
                UI.Get<MultipleControl>(dlg, "multipleControl").Value = (string)value;
                UI.Get<Button>(dlg, "btnOk").PerformClick();
            });
            UI.Get<Button>(filterDialog, "btnAdd").PerformClick();
        }

        /// <summary>
        /// The filter "Critical A" (Computer = hostA and Severity = Critical) made through the
        /// page's create-filter action under the Syslog log.
        /// </summary>
        private static void CreateCriticalFilter(SyslogEventsBrowserView page)
        {
            // The filter dialog's handler opens its own condition dialogs through AddCondition,
            // which nests one WhenShown inside another.
            UI.WhenShown("DialogFilter", delegate(Form dlg)
            {
                UI.Get<TextBox>(dlg, "edName").Text = "Critical A";
                AddCondition(dlg, "Computer", "hostA");
                AddCondition(dlg, "Severity", "Critical");
                UI.Get<Button>(dlg, "btnOk").PerformClick();
            });
            UI.Call(page, "OnCreateFilter");
            UI.Wait(page);
        }

        [Fact]
        public void GatewayPagesThroughTheMessagesInSortOrder()
        {
            // Sorting on "DATE,TIME" in descending order puts row index i on message m(249 - i).
            DatabaseGateway gateway = new DatabaseGateway();
            gateway.TableName = "SYSLOG_MESSAGES";
            gateway.IsSorted = true;
            gateway.SortingColumn = "DATE,TIME";
            gateway.SortAscending = false;
            gateway.GetTable();

            Assert.Equal(250, gateway.ItemCount);
            // Every seventh index is read, from 0 (m249) to 245 (m004). Each index is passed to
            // EnsureItemExist before its field is read.
            for (int i = 0; i < 250; i += 7)
            {
                gateway.EnsureItemExist(i);
                Assert.Equal("m" + (249 - i).ToString("000"), gateway.GetFieldValue(i, "MESSAGE"));
            }
        }

        [Fact]
        public void SavedFilterWithTwoLinesShowsOnlyItsRowsAndIsThereAfterAReload()
        {
            using (Form form = new Form())
            {
                SyslogEventsBrowserView page = Open(form);
                Assert.Equal(250, Grid(page).RowCount);
                CreateCriticalFilter(page);
                // The new filter is applied at once, so the grid drops from 250 rows to the 62 the
                // filter matches.
                Assert.Equal(62, Grid(page).RowCount);
            }

            // A second page on a new form must find the filter again, which shows that it was
            // saved and not only held by the first page.
            using (Form form = new Form())
            {
                SyslogEventsBrowserView page = Open(form);
                // The saved filter is expected as the first child under the Syslog log node.
                TreeNode filter = SyslogNode(page).Nodes[0];
                Assert.Equal("Critical A", filter.Text);
                UI.Get<TreeView>(page, "navigationTree").SelectedNode = filter;
                UI.Wait(page);
                DataGridView grid = Grid(page);
                Assert.Equal(62, grid.RowCount);
                int computer = grid.Columns["source_computer"].Index;
                int severity = grid.Columns["severity"].Index;
                // Row 61 is the last of the 62 rows. Severity is expected as the text "Critical",
                // not the stored value 2.
                Assert.Equal(new object[] { "hostA", "Critical" }, new[] { grid.Rows[61].Cells[computer].Value, grid.Rows[61].Cells[severity].Value });
            }
        }

        [Fact]
        public void ColourFilterColoursTheRowsItMatches()
        {
            using (Form form = new Form())
            {
                SyslogEventsBrowserView page = Open(form);
                UI.Call(page, "OnCustomizeView");
                UI.Get<RadioButton>(page, "btnColors").Checked = true;
                // Picking Severity is expected to leave a single operator. Computer is picked
                // afterwards so that "Equal" can be chosen.
                page.cbColumnColor.SelectedItem = "Severity";
                Assert.Equal(1, page.cbOperator.Items.Count);
                page.cbColumnColor.SelectedItem = "Computer";
                page.cbOperator.SelectedItem = "Equal";
                page.edValue.Text = "hostB";
                page.colorBtn.Color = Color.Red;
                UI.Get<Button>(page, "btnApply").PerformClick();

                // Computers alternate from row to row, so the check expects row 1 to be a hostB
                // row that turns red and row 2 a hostA row that stays black.
                Assert.Equal(Color.Red.ToArgb(), ((Color)UI.Call(page, "GetItemColor", 1)).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), ((Color)UI.Call(page, "GetItemColor", 2)).ToArgb());
            }
        }

        [Fact]
        public void ClearAllRemovesTheRowsOfTheFilter()
        {
            using (Form form = new Form())
            {
                SyslogEventsBrowserView page = Open(form);
                CreateCriticalFilter(page);
                UI.WhenShown("DialogClearEvents", delegate(Form dlg)
                {
                    // Checking rbDelete makes the clear delete the rows; the backup test below
                    // leaves the dialog's default choice instead.
                    UI.Get<RadioButton>(dlg, "rbDelete").Checked = true;
                    UI.Get<Button>(dlg, "btnOk").PerformClick();
                });
                UI.Call(page, "OnClearAll");
                UI.Wait(page);

                // Only the filter's 62 rows go, so 250 - 62 = 188 remain. The grid, still showing
                // the filter, becomes empty.
                Assert.Equal(new[] { 0, 188 }, new[] { Count(Name, Critical), Count(Name, "1 = 1") });
                Assert.Equal(0, Grid(page).RowCount);
            }
        }

        [Fact]
        public void BackupMovesTheRowsOfTheFilterToTheBackupDatabaseWhichTheBrowserCanShow()
        {
            using (Form form = new Form())
            {
                SyslogEventsBrowserView page = Open(form);
                CreateCriticalFilter(page);
                UI.WhenShown("DialogClearEvents", delegate(Form dlg) { UI.Get<Button>(dlg, "btnOk").PerformClick(); });
                UI.Call(page, "OnClearAll");
                UI.Wait(page);

                // The 62 rows leave the log database and arrive in the backup database, which held
                // nothing before.
                Assert.Equal(new[] { 0, 188, 62 }, new[] { Count(Name, Critical), Count(Name, "1 = 1"), Count(Name + "Bkp", Critical) });
                // The link handler is invoked directly with null sender and arguments. The backup
                // holds only the 62 moved rows, so the grid shows 62 whichever filter stays
                // applied.
                UI.Call(page, "lblSwitchToBackup_LinkClicked", null, null);
                UI.Wait(page);
                Assert.Equal(62, Grid(page).RowCount);
            }
        }
    }

    /// <summary>
    /// The page as the console opens it, with the licence stand-in. Its first load starts before
    /// the licence check, so the test waits for it, on a database that exists: a connection failing
    /// after the test would leave every gateway of the next tests disconnected for 30 seconds.
    /// </summary>
    public class SyslogBrowserLicenceTests : Database.Tests.TestDatabase
    {
        public SyslogBrowserLicenceTests()
        {
            Maintain("CreateDatabase", Request(new CreateDatabase(), Name));
        }

        [Fact]
        public void WithoutTheSyslogLicenceThePageShowsItsLocalTemplate()
        {
            Form mainForm;
            IFramework console = UI.StartConsole(out mainForm);
            using (mainForm)
            {
                mainForm.Show();
                // The page is opened through a select request to the main framework. It is then
                // found by control name anywhere under the main form.
                console.SendRequest("mainFramework", "idSyslogBrowser", "select", true);
                SyslogEventsBrowserView page = (SyslogEventsBrowserView)mainForm.Controls.Find("SyslogEventsBrowserView", true)[0];
                UI.Wait(page);

                Assert.Equal("idSyslogBrowser", page.ID);
                Assert.True(UI.Get<WebBrowser>(page, "webBrowser").Visible);
                Assert.False(UI.Get<Panel>(page, "panelMain").Visible);
                Assert.False(page.navigationControl.Enabled);
                // The template path is held in the private localPath field, so it is read by
                // reflection.
                Assert.EndsWith(@"\Templates\syslogBrowserNotLicensed.html", (string)typeof(SyslogEventsBrowserView).GetField("localPath", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page));
            }
        }
    }
}
