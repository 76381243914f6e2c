/*
 * Checks the syslog dialog with the feature enabled: the port starts at 514, and 65536 is refused
 * with a warning and leaves enabled at 0. A padded 1514 is then saved trimmed, along with enabled
 * 1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ConfigSyslog;
using selmcrmi;
using Xunit;

namespace ConfigParts.Tests
{
    public class SyslogTests : Selmcrmi.Tests.TempStore
    {
        /// <summary>
        /// Reads the stored pairs fresh on each call, so every assert sees the store's current
        /// state.
        /// </summary>
        private static Dictionary<string, string> Stored()
        {
            return new ConfigNVPs().GetConfigNVPsForModule("syslogConfiguration");
        }

        [Fact]
        public void PortIsValidatedAndStoredWithTheSwitchBehindTheLicenceCheck()
        {
            using (DSyslogProperties dlg = new DSyslogProperties())
            {
                dlg.IsSyslogsEnable = true;
                dlg.Show();
                TextBox port = UI.Get<TextBox>(dlg, "edPort");
                Assert.Equal("514", port.Text);
                UI.Get<CheckBox>(dlg, "chkEnable").Checked = true;

                bool warned = false;
                EventHandler warning = UI.WhenShown("MessageBoxForm", delegate(Form box) { warned = true; box.Close(); });
                port.Text = "65536";
                UI.Get<Button>(dlg, "btnOK").PerformClick();
                Application.Idle -= warning;
                Assert.True(warned);
                // The refused OK stored nothing, so enabled still reads 0.
                Assert.Equal("0", Stored()["enabled"]);

                port.Text = " 1514 ";
                UI.Get<Button>(dlg, "btnOK").PerformClick();
            }

            Assert.Equal("1", Stored()["enabled"]);
            Assert.Equal("1514", Stored()["port"]);
        }
    }
}
