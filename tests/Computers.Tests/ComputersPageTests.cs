/*
 * Tests the Computers page and the new-computer wizard by hosting them in real forms and calling
 * their private handlers through reflection, against a ComputersManager store that the tests also
 * read and write directly. OpenPage builds the page with a framework whose licence-flag lookups
 * answer false, shows it and pumps messages until navigation is enabled. A handler that shows a
 * dialog does not return until the dialog closes, so each test arms OnDialog (or RunWizard's
 * timers) before calling the handler. A timer tick then answers the dialog from inside the
 * dialog's own message loop, and the assertions read back the store or the page's private fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CalvaTro;
using CalvaTro.UI;
using Computers;
using selmcrmi;
using selmcrmi.ComputersSettings;
using Xunit;

namespace Computers.Tests
{
    /// <summary>
    /// The Computers page hosted in a form with a framework that answers the licence flags as the
    /// initializer sets them (no W3C, no syslog). Dialogs are answered from a timer while they run.
    /// </summary>
    public class ComputersPageTests : Selmcrmi.Tests.TempStore, IDisposable
    {
        /// <summary>
        /// Tests add computers and groups through this store before OpenPage so the page loads
        /// them, and check the page's writes through it afterwards.
        /// </summary>
        private readonly ComputersManager store = new ComputersManager();
        private Form host;
        private ComputersPage page;

        private class Framework : IFramework
        {
            public ServicesManager ServicesManager { get { return null; } }
            public PageControl GetPagePart(string id) { return null; }
            public object SendRequest(string senderId, string recipientId, string method, bool bringToFront, params object[] list) { return null; }
            public object SendRequest(string senderId, string recipientId, string method, bool bringToFront, bool loadPlugin, params object[] list) { return null; }
            public void SetStatusBar(string text, int progress, bool marquee) { }
            public void ShowBottomNoteBar(string text, BottomNoteType type, EventHandler handler) { }
            public void SetSharedObject(string key, object value) { }
            /// <summary>
            /// Any key starting with licHas answers false, so every licence feature flag reads as
            /// absent; every other key answers null.
            /// </summary>
            public object GetSharedObject(string key) { return key.StartsWith("licHas") ? (object)false : null; }
        }

        /// <summary>
        /// Searches only non-public instance methods of the target's runtime type; an exception
        /// thrown inside the handler arrives wrapped in TargetInvocationException.
        /// </summary>
        private static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        /// <summary>
        /// Walks up the base types because GetField does not return private fields declared on a
        /// base class; the loop has no end condition of its own, so a name no type declares ends in
        /// a NullReferenceException once BaseType passes object.
        /// </summary>
        private static T Field<T>(object target, string name)
        {
            for (Type type = target.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                    return (T)field.GetValue(target);
            }
        }

        /// <summary>
        /// Runs the message loop in 10 ms steps until done holds or 20 seconds pass, then asserts
        /// done, so a timeout fails the test instead of hanging it.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Runs act on the first shown form that matches, from a timer of the running dialog's loop.
        /// </summary>
        private static void OnDialog(Func<Form, bool> match, Action<Form> act)
        {
            // A Windows Forms timer ticks through the UI thread's message loop, so it still fires
            // while ShowDialog runs its nested loop; that is how a dialog blocking the caller gets
            // answered.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Visible && match(form))
                    {
                        // Stopped before act runs, so a later tick cannot act on the same dialog a
                        // second time while act is clicking it.
                        timer.Stop();
                        act(form);
                        return;
                    }
                }
            };
            timer.Start();
        }

        private static void ClickOK(Form dialog)
        {
            // Uses Field so btnOK is found even when a base dialog class declares it; PerformClick
            // runs the dialog's own OK handling.
            Field<Button>(dialog, "btnOK").PerformClick();
        }

        private void OpenPage()
        {
            page = new ComputersPage();
            page.Framework = new Framework();
            page.Dock = DockStyle.Fill;
            host = new Form();
            host.Controls.Add(page);
            host.Show();
            // Tests treat the enabled navigation control as the end of the page's load; Pump fails
            // the test if that takes over 20 seconds.
            Pump(delegate { return page.navigationControl.Enabled; });
        }

        private ComputerInfo AddComputer(string name, string scanInfo)
        {
            ComputerInfo computer = new ComputerInfo();
            computer.Name = name;
            // Group id 1 is the group every computer here is added to; MovingComputers checks that
            // the move changes it.
            computer.GroupId = 1;
            computer.ScanInfo = scanInfo;
            computer.InheritCredentials = true;
            store.AddComputer(computer);
            return computer;
        }

        private ListView List
        {
            get { return Field<ListView>(page, "lvComputers"); }
        }

        /// <summary>
        /// Hides the base Dispose; the class lists IDisposable itself, so xUnit calls this one,
        /// which disposes the host form with the page before the base clean-up runs.
        /// </summary>
        public new void Dispose()
        {
            if (host != null)
                host.Dispose();
            base.Dispose();
        }

        [Fact]
        public void NewGroupIsStoredAndShown()
        {
            OpenPage();
            // Armed before the handler call, because that handler shows the group dialog modally
            // and returns only after OK closes it.
            OnDialog(delegate(Form f) { return f is DGroupProperties; }, delegate(Form f)
            {
                ((DGroupProperties)f).edGroupName.Text = "Servers";
                ClickOK(f);
            });
            Call(page, "actionNewGroup_LinkClicked", null, null);

            ComputerGroupInfo group = store.GetGroupByName("Servers");
            Assert.NotNull(group);
            TreeNavigationPanel tree = Field<TreeNavigationPanel>(page, "navComputersGroups");
            // The group must be both stored and selected in the tree, with the selected node's Tag
            // carrying the stored group's id.
            Assert.Equal("Servers", tree.SelectedNode.Text);
            Assert.Equal(group.Id, ((ComputerGroupInfo)tree.SelectedNode.Tag).Id);
        }

        [Fact]
        public void ADamagedComputersFileShowsAnEmptyListAndKeepsTheNavigation()
        {
            // A document holding only an unclosed root element is not well-formed XML; the page
            // must still finish loading with zero rows and without the wait cursor.
            File.WriteAllText(Path.Combine(new GlobalConfig().DataFolder, "computers.xml"), "<Store>");
            OpenPage();
            Assert.Equal(0, List.VirtualListSize);
            Assert.False(page.UseWaitCursor);
        }

        [Fact]
        public void EditingAComputerKeepsItsScanState()
        {
            AddComputer("PC01", "offset=1");
            OpenPage();
            // The collector moves on while the page shows the list.
            ComputerInfo stored = store.GetComputerByName("PC01");
            // Changed after the page loaded, so the page's own copy still holds offset=1; the edit
            // must not write that older value back.
            stored.ScanInfo = "offset=2";
            store.UpdateComputer(stored);

            List.SelectedIndices.Add(0);
            OnDialog(delegate(Form f) { return f is DComputerProperties; }, delegate(Form f)
            {
                Field<CheckBox>(f, "chkEnabled").Checked = false;
                ClickOK(f);
            });
            Call(page, "actionEditComputer_LinkClicked", null, null);

            stored = store.GetComputerByName("PC01");
            Assert.False(stored.Enabled);
            // Both hold: the dialog's change (disabled) and the scan state written after the page
            // loaded.
            Assert.Equal("offset=2", stored.ScanInfo);
        }

        [Fact]
        public void MovingComputersChangesTheirGroupAndSignalsTheService()
        {
            ComputerGroupInfo servers = new ComputerGroupInfo();
            servers.Name = "Servers";
            store.AddGroup(servers);
            int id = AddComputer("PC01", "").Id;
            OpenPage();
            // WaitOne(0) polls without blocking; done here, it takes a signal already pending
            // before the move.
            EventWaitHandle reset = EventWaitHandle.OpenExisting("LMResetEvent");
            reset.WaitOne(0);

            TreeNavigationPanel tree = Field<TreeNavigationPanel>(page, "navComputersGroups");
            // The second tree node is used as the Servers group; MoveComputers gets the target
            // node, its group and the ids to move.
            Call(page, "MoveComputers", tree.Nodes[1], tree.Nodes[1].Tag, new List<int> { id });

            Assert.Equal(servers.Id, store.GetComputerById(id).GroupId);
            Assert.True(reset.WaitOne(0));
        }

        [Fact]
        public void ScanNowAndResetWriteLinesTheServiceReads()
        {
            int first = AddComputer("PC01", "offset=1").Id;
            int second = AddComputer("PC02", "offset=1").Id;
            OpenPage();
            List.SelectedIndices.Add(0);
            List.SelectedIndices.Add(1);

            // Each action adds one line per selected computer, in selection order, so two actions
            // on two rows give four lines.
            Call(page, "menuComputerScanNow_Click", null, null);
            Call(page, "menuComputerResetAndScan_Click", null, null);

            // Read as SelmProcessor's ScanOrderManager reads them: an action character, then the id.
            List<string> requests = new List<string>();
            foreach (string line in File.ReadAllLines(Path.Combine(new GlobalConfig().DataFolder, "reset.dat")))
                requests.Add(line[0] + ":" + Convert.ToInt32(line.Substring(1)));
            Assert.Equal(new string[] { "s:" + first, "s:" + second, "r:" + first, "r:" + second }, requests);
            // Reset and scan also clears the stored scan state, here from offset=1 to empty.
            Assert.Equal("", store.GetComputerById(first).ScanInfo);
        }

        [Fact]
        public void CredentialsColumnSortsByCredentials()
        {
            AddComputer("A", "");
            ComputerInfo own = AddComputer("B", "");
            own.InheritCredentials = false;
            store.UpdateComputer(own);
            OpenPage();

            // Clicks column 2; B, the only computer not inheriting credentials, must then be first
            // in the page's private list that backs the virtual ListView.
            Call(page, "lvComputers_ColumnClick", List, new ColumnClickEventArgs(2));

            Assert.Equal("B", Field<List<ComputerInfo>>(page, "computersList")[0].Name);
        }

        /// <summary>
        /// Shows the wizard, runs start once it is shown, and closes and counts the message boxes
        /// it raises until it closes.
        /// </summary>
        private static int RunWizard(NewComputerWizard wizard, Action<NewComputerWizard> start)
        {
            int boxes = 0;
            // Closes message boxes of the framework's MessageBoxForm type, found by type name, one
            // per tick, counting each as it goes.
            System.Windows.Forms.Timer boxCloser = new System.Windows.Forms.Timer();
            boxCloser.Interval = 50;
            boxCloser.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Visible && form.GetType().Name == "MessageBoxForm")
                    {
                        boxes++;
                        form.Close();
                        return;
                    }
                }
            };
            boxCloser.Start();
            // start runs only once the wizard is visible, inside its modal loop.
            OnDialog(delegate(Form f) { return f == wizard; }, delegate(Form f) { start(wizard); });
            wizard.ShowDialog();
            // ShowDialog has returned because the wizard closed; a box still waiting for a tick at
            // this point is not counted.
            boxCloser.Dispose();
            return boxes;
        }

        [Fact]
        public void WizardSaveAddsOnlyNewNamesAndReportsTheRest()
        {
            AddComputer("PC01", "offset=1");
            NewComputerWizard wizard = new NewComputerWizard();
            wizard.GroupId = 1;
            wizard.CrmiComputersManager = store;

            // Past the licence check: the save the wizard starts once the check passes.
            int boxes = RunWizard(wizard, delegate(NewComputerWizard w)
            {
                // pc01 differs from the stored PC01 only in case and must be reported, not added;
                // PC03 is new.
                w.Computers.Add("pc01");
                w.Computers.Add("PC03");
                // Starts the save worker directly, as the wizard does once its licence check
                // passes.
                Field<System.ComponentModel.BackgroundWorker>(w, "backgroundWorkerComputers").RunWorkerAsync();
            });

            Assert.Equal(DialogResult.OK, wizard.DialogResult);
            Assert.Equal(1, boxes);
            Assert.Equal(2, store.GetAllComputers().Count);
            Assert.Equal("offset=1", store.GetComputerByName("PC01").ScanInfo);
            // The one message box reports pc01; only PC03 is added, PC01 keeps its scan state, and
            // ComputersIds lists only the new id.
            Assert.Equal(new List<int> { store.GetComputerByName("PC03").Id }, wizard.ComputersIds);
        }

        [Fact]
        public void WizardIsRefusedByTheLicenceStandIn()
        {
            NewComputerWizard wizard = new NewComputerWizard();
            wizard.GroupId = 1;
            wizard.CrmiComputersManager = store;

            int boxes = RunWizard(wizard, delegate(NewComputerWizard w)
            {
                w.Computers.Add("PC01");
                // The wizard's list is virtual, so its size is set to match the one name added.
                Field<ListView>(w, "lvComputers").VirtualListSize = 1;
                Field<CommonUtils.Wizard.Wizard>(w, "wizard").btnNext.PerformClick();
                // Once Next returns, a second watcher sets Cancel so ShowDialog returns and the
                // counts can be checked.
                OnDialog(delegate(Form f) { return f == w; }, delegate(Form f) { f.DialogResult = DialogResult.Cancel; });
            });

            Assert.Equal(1, boxes);
            Assert.Empty(store.GetAllComputers());
        }
    }
}
