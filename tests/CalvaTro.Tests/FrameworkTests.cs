/*
 * Tests the console's framework Controller on a temporary copy of the Data folder. Start
 * optionally rewrites the framework config so that idGeneral loads this test assembly;
 * RecordingPage then stands as that page and logs each request into a static list. The list is
 * shared by every test, so each test instance clears it in the constructor. The tests cover page
 * lists, a failed start, plug-in loading on a request, menu requests, the initializer's licence
 * flags and the quick-start dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using CalvaTro;
using CalvaTro.Exceptions;
using CalvaTro.UI;
using Initializer;
using LogMonitor;
using selmcrmi;
using Xunit;

namespace CalvaTro.Tests
{
    /// <summary>
    /// The plug-in page of these tests: the framework config of each test names this assembly as
    /// idGeneral's library, so the framework loads it as it loads General.dll.
    /// </summary>
    [Page]
    public class RecordingPage : PageControl
    {
        /// <summary>
        /// Static, so the entries written by a page that the framework creates can be read back by
        /// the test.
        /// </summary>
        public static List<string> Requests = new List<string>();

        public override object OnRequest(string senderId, string method, params object[] list)
        {
            // Each entry is sender, method and the arguments joined by commas, with "null" for a
            // null list; ("idComputers", "refresh", 1, "a") gives "idComputers refresh 1,a".
            Requests.Add(senderId + " " + method + " " + (list == null ? "null" : string.Join(",", list)));
            return "handled";
        }
    }

    /// <summary>
    /// The console's framework on a copy of the shipped Data folder, joined as esmui.exe joins it.
    /// </summary>
    public class FrameworkTests : Selmcrmi.Tests.TempStore, IDisposable
    {
        private FrmMain mainForm = new FrmMain();

        public FrameworkTests()
        {
            RecordingPage.Requests.Clear();
        }

        /// <summary>
        /// The main form is disposed before the base cleanup runs on the temporary store.
        /// </summary>
        public new void Dispose()
        {
            mainForm.Dispose();
            base.Dispose();
        }

        private Controller Start(bool pluginHere)
        {
            string config = Path.Combine(Home, "Data", "toolcfg_frameworkConfig.xml");
            if (pluginHere)
                File.WriteAllText(config, File.ReadAllText(config).Replace("dll=\"General.dll\"", "dll=\"CalvaTro.Tests.dll\""));
            Controller controller = new Controller(new ProductInformation());
            // Initialize has to return true, or every test that calls Start fails here.
            Assert.True(controller.Initialize(mainForm, new ResourceManager("LogMonitor.Properties.Resources", typeof(ProductInformation).Assembly), null));
            return controller;
        }

        [Fact]
        public void ConfigListsRootPagesAndTheChildrenOfARoot()
        {
            Controller controller = Start(false);

            // Root pages are expected in the order of the config, and a root's children are listed
            // by passing its ID.
            Assert.Equal(new[] { "idMonitor", "idComputers", "idProfiles", "idBrowsers", "idReporter", "idConfigurations", "idGeneral" }, controller.GetPages().Select(p => p.ID));
            Assert.Equal(new[] { "idWinBrowser", "idSyslogBrowser" }, controller.GetPages("idBrowsers").Select(p => p.ID));
            Assert.NotNull(controller.GetPages()[0].Icon);
            Assert.IsType<PagesControl>(controller.FindPage("idBrowsers"));
            // A plug-in that is not there is logged and leaves its page empty.
            Assert.Null(controller.FindPage("idReporter"));
        }

        [Fact]
        public void MissingConfigStopsTheStart()
        {
            File.Delete(Path.Combine(Home, "Data", "toolcfg_frameworkConfig.xml"));

            Assert.Throws<FailedToInitializeException>(() => new FormApplication<ProductInformation>().Run());
        }

        [Fact]
        public void RequestLoadsThePluginOnFirstUseAndReachesOnRequest()
        {
            Controller controller = Start(true);

            // This first request returns null and leaves idGeneral unloaded. It is also never
            // recorded, since Requests ends with only the second request.
            Assert.Null(controller.SendRequest("idConfigDatabase", "idGeneral", "refreshConnection", false, false, null));
            Assert.Null(controller.FindPage("idGeneral", false));

            // The second request loads the plug-in, hands it this controller as its framework and
            // returns the page's OnRequest result.
            Assert.Equal("handled", controller.SendRequest("idComputers", "idGeneral", "refresh", false, 1, "a"));
            PageControl page = (PageControl)controller.FindPage("idGeneral", false);
            Assert.Equal("idGeneral", page.ID);
            Assert.Same(controller, page.Framework);
            Assert.Equal(new[] { "idComputers refresh 1,a" }, RecordingPage.Requests);
        }

        [Fact]
        public void MenuSelectSendsSelectWithItsParameters()
        {
            Controller controller = Start(true);
            // The menu is built first so the Help items exist before the click.
            controller.BuildMainMenu();

            ((ToolStripMenuItem)mainForm.MainMenuStrip.Items["mnuHelp"]).DropDownItems["mnuLicense"].PerformClick();

            // The License item both sends a select request with "updateLic" and switches the pages
            // control to idGeneral.
            Assert.Equal(new[] { "mainFramework select updateLic" }, RecordingPage.Requests);
            Assert.Equal("idGeneral", mainForm.pagesControl.SelectedPageId);
        }

        [Fact]
        public void InitializerPublishesTheLicenceFlagsAndReportsExpiry()
        {
            Controller controller = Start(true);
            // showAtStartup is set to "0" before the run; the quick-start test below checks that
            // the dialog's box writes this same key.
            new ConfigNVPs().SetValue("initializer", "showAtStartup", "0");

            Assert.True(new AppInitializer().RunInitialization(controller));

            Assert.Equal(true, controller.GetSharedObject("licIsExpired"));
            Assert.Equal(false, controller.GetSharedObject("licHasSyslog"));
            Assert.Equal(false, controller.GetSharedObject("licHasW3C"));
            // The licence-expired notice is sent with no arguments, so it is recorded as "null".
            Assert.Equal(new[] { "initializer licenseExpired null" }, RecordingPage.Requests);
        }

        [Fact]
        public void QuickStartLinksSendRequestsAndTheBoxWritesShowAtStartup()
        {
            Controller controller = Start(true);
            using (DQuickStart dlg = new DQuickStart())
            {
                dlg.Framework = controller;
                dlg.Show();
                Control[] controls = dlg.Controls.Cast<Control>().ToArray();
                Assert.Contains(controls, c => c.Text == "Evaluation expired");

                controls.OfType<CheckBox>().Single().Checked = false;
                LinkLabel link = controls.OfType<LinkLabel>().First();
                // The first link is clicked by invoking the non-public OnLinkClicked with that
                // link's arguments.
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            }

            // The setting is read after the dialog is disposed. By then the unchecked box has
            // written "0".
            Assert.Equal("0", new ConfigNVPs().GetConfigNVPsForModule("initializer")["showAtStartup"]);
            Assert.Equal(new[] { "initializer select updateLic" }, RecordingPage.Requests);
        }
    }
}
