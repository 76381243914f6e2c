/*
 * Exercises the General and Configurations pages and the license key dialog as real WinForms
 * controls inside the temporary store from TempStore. RecordingFramework plays the host framework:
 * it keeps the last bottom note shown and returns page parts from a dictionary that the test
 * fills. Host docks a page in a shown form and pumps messages once, so the work done on showing
 * has run before the asserts. Steps that raise a message box are unblocked by a WinForms timer
 * that closes the extra form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CalvaTro;
using CalvaTro.UI;
using Configurations;
using General;
using Xunit;

namespace General.Tests
{
    /// <summary>
    /// The framework as a page sees it: records the note bar and hands out the page parts it holds.
    /// </summary>
    internal class RecordingFramework : IFramework
    {
        public string NoteText;
        public BottomNoteType NoteType;
        public EventHandler NoteHandler;
        /// <summary>
        /// Keyed by page part id. GetPagePart returns null for an id that was never added, because
        /// TryGetValue leaves the out value null.
        /// </summary>
        public Dictionary<string, PageControl> Parts = new Dictionary<string, PageControl>();

        /// <summary>
        /// There are no services, and every request and shared-object lookup returns null, so the
        /// pages run with nothing behind them.
        /// </summary>
        public ServicesManager ServicesManager { get { return null; } }
        public PageControl GetPagePart(string id) { PageControl part; Parts.TryGetValue(id, out part); return part; }
        public object SendRequest(string senderId, string recipientId, string method, bool bringToFront, params object[] list) { return null; }
        public object SendRequest(string senderId, string recipientId, string method, bool bringToFront, bool loadPlugin, params object[] list) { return null; }
        public void SetStatusBar(string text, int progress, bool marquee) { }
        public void ShowBottomNoteBar(string text, BottomNoteType type, EventHandler handler) { NoteText = text; NoteType = type; NoteHandler = handler; }
        public void SetSharedObject(string key, object value) { }
        public object GetSharedObject(string key) { return null; }
    }

    public class PagesTests : Selmcrmi.Tests.TempStore
    {
        private static Form Host(Control page)
        {
            Form form = new Form();
            page.Dock = DockStyle.Fill;
            form.Controls.Add(page);
            form.Show();
            // DoEvents processes the queued messages once, so handlers raised by showing the form
            // run before the caller continues.
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void GeneralPageAnswersLicenseExpiredWithTheNoteBar()
        {
            RecordingFramework framework = new RecordingFramework();
            using (GeneralPage page = new GeneralPage())
            {
                page.Framework = framework;
                // a select without a string argument (a menu item with no parameters) is no failure
                page.OnRequest("mainFramework", "select", new object[] { null });
                Assert.Null(framework.NoteText);

                page.OnRequest("initializer", "licenseExpired", null);
                // Only the licenseExpired request from the initializer reaches the note bar; the
                // earlier select left NoteText null.
                Assert.Contains("expired", framework.NoteText);
                Assert.Equal(BottomNoteType.Error, framework.NoteType);
                Assert.NotNull(framework.NoteHandler);
            }
        }

        [Fact]
        public void GeneralPageBuildsLicensingHtmlThatSaysTheKeyIsInvalid()
        {
            using (GeneralPage page = new GeneralPage())
            using (Host(page))
            {
                // The templates are read from disk after the page has been shown, so the page has
                // written them into the store's Data\Templates folder by then.
                string html = File.ReadAllText(Path.Combine(Home, "Data", "Templates", "licensingInfo.html"));
                Assert.Contains("<h3>License</h3>", html);
                Assert.Contains("Product status: Invalid", html);
                Assert.DoesNotContain("String", html);
                Assert.Contains("Version 6.0", File.ReadAllText(Path.Combine(Home, "Data", "Templates", "versionInfo.html")));
            }
        }

        [Fact]
        public void LicenseDialogRefusesAKeyAndStoresNothing()
        {
            using (DEditLicenseKey dialog = new DEditLicenseKey())
            using (Timer closer = new Timer())
            {
                dialog.Show();
                dialog.edLicenseKey.Text = "ABCD-1234-EFGH";
                // closes the "not valid" message box that the refused key brings up
                bool warned = false;
                // The WinForms timer ticks on the UI thread while the message box runs its own
                // loop, so PerformClick, which blocks until the box closes, can return.
                closer.Interval = 200;
                closer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        // Any open form other than the dialog is taken to be the warning, and it
                        // is closed on that tick.
                        if (form != dialog) { warned = true; form.Close(); break; }
                    }
                };
                closer.Start();
                ((Button)dialog.Controls["btnOK"]).PerformClick();
                closer.Stop();

                Assert.True(warned);
                // A refused key leaves DialogResult at None, which keeps the dialog open, and a
                // fresh Licensing reads the stored key back as empty.
                Assert.Equal(DialogResult.None, dialog.DialogResult);
                Assert.Equal("", new selmcrmi.Licensing().LicenseKey);
            }
        }

        [Fact]
        public void ConfigurationsPageSelectsAPagePartAndLeavesAMissingOneEmpty()
        {
            RecordingFramework framework = new RecordingFramework();
            PageControl syslog = new PageControl();
            syslog.ID = "idConfigSyslog";
            // Only the syslog part is registered, so the framework returns null for every other
            // id.
            framework.Parts["idConfigSyslog"] = syslog;
            using (ConfigurationsPage page = new ConfigurationsPage())
            {
                page.Framework = framework;
                using (Host(page))
                {
                    // idConfigUsers counts even though the framework holds no such part, so
                    // ContainsPagePart does not depend on the registered parts.
                    Assert.True(page.ContainsPagePart("idConfigSyslog"));
                    Assert.True(page.ContainsPagePart("idConfigUsers"));
                    Assert.False(page.ContainsPagePart("idGeneral"));

                    page.SelectPagePart("idConfigSyslog");
                    // Selecting a part moves its content panel into this page's content panel and
                    // makes it visible.
                    Assert.Same(page.panelPageContent, syslog.panelPageContent.Parent);
                    Assert.True(syslog.panelPageContent.Visible);

                    // the alerting options part is not there: the content is left empty
                    page.SelectPagePart("idConfigAlerts");
                    // Selecting a part the framework cannot supply hides the content shown before
                    // and puts nothing in its place.
                    Assert.False(syslog.panelPageContent.Visible);
                }
            }
        }
    }
}
