/*
 * Fills the alerts properties dialog, checks that port 65536 is refused with a warning and leaves
 * the stored server at localhost, then saves with port 587 and reads the values back through
 * AlertingOptions. The subject typed while the log kind is at index 1 is stored as the syslog
 * subject even after switching to index 2, while the W3C subject keeps its default.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using ConfigAlerts;
using selmcrmi;
using Xunit;

namespace ConfigParts.Tests
{
    public class AlertsTests : Selmcrmi.Tests.TempStore
    {
        [Fact]
        public void MailServerAndSyslogSubjectAreSavedAsTheAlerterReadsThemAndABadPortIsRefused()
        {
            using (DAlertsProperties dlg = new DAlertsProperties())
            {
                dlg.Show();
                UI.Get<TextBox>(dlg, "edServer").Text = "mail.example.com";
                UI.Get<TextBox>(dlg, "edPort").Text = "65536";
                ComboBox kind = UI.Get<ComboBox>(dlg, "cbLogKind");
                kind.SelectedIndex = 1;
                UI.Get<TextBox>(dlg, "edEmailSubject").Text = "Syslog alert";
                kind.SelectedIndex = 2;

                string warning = null;
                // The message box is modal, so it is answered from Application.Idle during its own
                // loop; its text is read from the private msgbox_text field.
                EventHandler answer = UI.WhenShown("MessageBoxForm", delegate(Form box) { warning = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box); box.Close(); });
                UI.Get<Button>(dlg, "btnOK").PerformClick();
                // Removing the handler keeps it from answering an unrelated box later if no
                // warning appeared.
                Application.Idle -= answer;
                Assert.Equal("Invalid port number.", warning);
                Assert.Equal("localhost", ServerName());

                UI.Get<TextBox>(dlg, "edPort").Text = "587";
                UI.Get<Button>(dlg, "btnOK").PerformClick();
            }

            // read as Alerter's EmailSender and LogicProcessorPlugin read them
            Assert.Equal("mail.example.com", ServerName());
            AlertingOptions options = new AlertingOptions();
            Assert.Equal("587", options.GetMailServerProperty("Port"));
            Assert.Equal("Syslog alert", options.GetProperty("SyslogEmailSubject"));
            Assert.Equal("Events Manager W3C alert", options.GetProperty("W3CEmailSubject"));
        }

        private static string ServerName()
        {
            AlertingOptions options = new AlertingOptions();
            options.MoveFirstMailServer();
            return options.GetMailServerProperty("ServerName");
        }
    }
}
