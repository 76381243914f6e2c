/*
 * Adds custom logs through the custom logs properties dialog and its DNewCustomLog child, then
 * reads them back from DbStructureInfo. A name padded with spaces is stored trimmed in the
 * CUSTOM_LOGS table, and a second name differing only in case is refused with a warning, leaving
 * one log listed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ConfigCustomLogs;
using selmcrmi.DbStructure;
using Xunit;

namespace ConfigParts.Tests
{
    public class CustomLogsTests : Selmcrmi.Tests.TempStore
    {
        /// <summary>
        /// Adds a log through DNewCustomLog; a refused name shows a warning and keeps that dialog
        /// open, and is then cancelled.
        /// </summary>
        private static bool AddThroughDialog(DCustomLogsProperties dlg, string name)
        {
            bool warned = false;
            UI.WhenShown("DNewCustomLog", delegate(Form d)
            {
                // Registered inside the handler so it only watches for a warning raised by this OK
                // click.
                EventHandler warning = UI.WhenShown("MessageBoxForm", delegate(Form box) { warned = true; box.Close(); });
                UI.Get<TextBox>(d, "edLogName").Text = name;
                UI.Get<Button>(d, "btnOK").PerformClick();
                Application.Idle -= warning;
                // When the name was refused the dialog is still open, so setting Cancel ends its
                // modal loop and lets btnAdd return.
                if (d.DialogResult != DialogResult.OK)
                    d.DialogResult = DialogResult.Cancel;
            });
            UI.Get<Button>(dlg, "btnAdd").PerformClick();
            return warned;
        }

        [Fact]
        public void CustomLogAddedThroughTheDialogIsListedAsACustomLogAndOnlyOnce()
        {
            using (DCustomLogsProperties dlg = new DCustomLogsProperties())
            {
                dlg.Show();
                // Leading and trailing spaces are expected to be dropped, as the LogName assert
                // below shows.
                Assert.False(AddThroughDialog(dlg, " Sales "));
                UI.Get<Button>(dlg, "btnOK").PerformClick();
            }

            LogTableInfo log = new DbStructureInfo().GetLogTablesInfo(LogType.CustomLogs).Cast<LogTableInfo>().Single();
            Assert.Equal("Sales", log.LogName);
            Assert.Equal("CUSTOM_LOGS", log.TableName);

            using (DCustomLogsProperties dlg = new DCustomLogsProperties())
            {
                dlg.Show();
                Assert.True(AddThroughDialog(dlg, "sales"));
                ListView list = UI.Get<ListView>(dlg, "lvLogs");
                Assert.Equal(new[] { "Sales" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            }
        }
    }
}
