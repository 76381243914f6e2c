/*
 * Runs the database page's properties request and answers its dialogs from Application.Idle.
 * DDatabaseMaintenance is filled with the test server, an SQL login and a new database name, and
 * the message box that follows is answered No. The test then checks that the chosen database and
 * its Bkp copy both have a correct structure and that the backup name was saved in
 * DatabaseSettings.
 */
using System;
using System.Windows.Forms;
using DbMaintenanceDataProtocols;
using selmcrmi;
using Xunit;

namespace Database.Tests
{
    /// <summary>
    /// The Database part of the Configurations page, used as a person would: the options dialog is
    /// filled in and confirmed, the change-database dialog runs, its message box is answered.
    /// </summary>
    public class ConfigDatabaseTests : TestDatabase
    {
        [Fact]
        public void ChangingTheDatabaseCreatesBothDatabasesAndSavesTheSettings()
        {
            string chosen = Name + "c";
            EventHandler idle = delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    // Tag marks a form already answered, because the idle handler runs repeatedly
                    // and must act on each form once.
                    if (!form.Visible || form.Tag != null)
                        continue;
                    if (form.GetType().Name == "DDatabaseMaintenance")
                    {
                        form.Tag = 1;
                        form.Controls.Find("cbServer", true)[0].Text = Server;
                        ((RadioButton)form.Controls.Find("rbSQL", true)[0]).Checked = true;
                        form.Controls.Find("edUser", true)[0].Text = "sa";
                        form.Controls.Find("edPassword", true)[0].Text = "x";
                        form.Controls.Find("edDatabase", true)[0].Text = chosen;
                        ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
                        return;
                    }
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        form.Tag = 1;
                        // Setting DialogResult on a modal form closes it, as if No were clicked.
                        form.DialogResult = DialogResult.No;
                        return;
                    }
                }
            };
            Application.Idle += idle;
            try
            {
                new ConfigDatabase.DatabasePage().OnRequest("idConfigurations", "select", "properties");
            }
            finally
            {
                // Removed in finally so a failing request leaves no handler behind for later
                // tests.
                Application.Idle -= idle;
            }

            foreach (string database in new[] { chosen, chosen + "Bkp" })
                Assert.True(((CheckDatabaseReturn)Maintain("CheckDatabase", Request(new CheckDatabase(), database))).StructureOk);
            Assert.Equal(chosen + "Bkp", StockEx.GetData(new DatabaseSettings().GetProperty("BackupDatabaseName"), "<PASS_PHRASE>", "<SALT_VALUE>", "SHA1", 5, "0123456789012345", 256));
        }
    }
}
