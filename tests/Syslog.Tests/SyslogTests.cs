/*
 * Drives the service's syslog plug-in end to end on loopback. Each test creates the log database,
 * writes the syslog settings through ConfigNVPs, initialises a ServiceProvider from the dependency
 * file, and starts or reconfigures the server. It then sends UDP datagrams and polls for the
 * outcome. The outcome is read from SYSLOG_MESSAGES through Rows, from the maildir of a local
 * aiosmtpd process, from the Netapi32.log written in the current folder, or from the reports
 * RecordingObserver collects. Listening checks /proc/net/udp for a bound port and WaitFor retries
 * a condition for a bounded time; each test stops the server and uninitialises the provider in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DbMaintenanceDataProtocols;
using selmcrmi;
using selmcrmi.ProfilesSettings;
using selmcrmi.UsersSettings;
using SelmProcessor;
using Service.Tests;
using Xunit;

namespace Syslog.Tests
{
    /// <summary>
    /// The service's plug-ins in its host, past the licence check: the syslog server, the logic
    /// processor and the alerter, with a database of their own on the SQL Server stand-in and the
    /// mail server of the alerting options on loopback.
    /// </summary>
    public class SyslogTests : Database.Tests.TestDatabase
    {
        [Fact]
        public void ReceivedMessagesAreStoredClassifiedAndAlertedByMail()
        {
            // Asserting on ErrorEncountered makes a failed creation stop the test here rather than
            // show up later as missing rows.
            Assert.False(((CreateDatabaseReturn)Maintain("CreateDatabase", Request(new CreateDatabase(), Name))).ErrorEncountered);

            // A syslog rule that mails the administrator, and a Windows rule that matches everything.
            FiltersSettings.Filter filter = new FiltersSettings.Filter { IsRule = true };
            // Only the first datagram sent below contains "disk failure"; the other two are stored
            // with no rule, as the empty RULE_NAME in the expected rows shows.
            filter.Lines.Add(new FiltersSettings.FilterLine { SqlFieldName = "MESSAGE", FieldOperator = FiltersSettings.FieldOperator.Contains, Value = "disk failure" });
            new FiltersSettings().AddFilter(filter);
            ProfilesManager profiles = new ProfilesManager();
            // The <!Critical!> action profile gets user 1 as recipient of both the mail and the
            // network message, and UpdateActionProfile stores the change.
            ActionProfile critical = profiles.GetActionProfileByName("<!Critical!>");
            critical.SendEmailNotification = true;
            critical.EmailNotificationUsers.Add(1);
            critical.SendNetMessage = true;
            critical.NetMessageUsers.Add(1);
            profiles.UpdateActionProfile(critical);
            UsersManager users = new UsersManager();
            // The first user is taken as the administrator; its NetworkMessage names two targets
            // separated by ';', and the log check further down expects one message for each, in
            // this order.
            User administrator = users.GetUsers()[0];
            administrator.NetworkMessage = "OPSDESK;NOCPC";
            administrator.NetSendWorkingHours = administrator.NetSendNotWorkingHours = true;
            users.UpdateUser(administrator);
            FiltersSettings.Filter all = new FiltersSettings.Filter { IsRule = true };
            new FiltersSettings().AddFilter(all);
            // Filter ids are assigned by AddFilter, so both filters are added before the rules
            // that refer to them by FilterId.
            new RulesSettings.RulesManager().AddRule(new RulesSettings.Rule { ProfileId = 1, Name = "Any", ActionProfileId = profiles.GetActionProfileByName("<!High!>").Id, FilterId = all.Id });
            new RulesSettings.RulesManager().AddRule(new RulesSettings.Rule { ProfileId = 3, Name = "Disk", ActionProfileId = critical.Id, FilterId = filter.Id });

            // FreePort is called twice, giving one port for the syslog listener and another for
            // the SMTP server.
            int port = MonitorServer.FreePort(), smtpPort = MonitorServer.FreePort();
            ConfigNVPs nvps = new ConfigNVPs();
            nvps.SetValue("syslogConfiguration", "enabled", "1");
            nvps.SetValue("syslogConfiguration", "port", port.ToString());
            nvps.SetValue("syslogConfiguration", "timeToSleep", "50");
            string options = Path.Combine(DataFolder, "alertingoptions.xml");
            File.WriteAllText(options, File.ReadAllText(options).Replace(">localhost<", ">127.0.0.1<").Replace(">25<", ">" + smtpPort + "<"));
            string mailDir = Path.Combine(DataFolder, "mail");
            // aiosmtpd with the Mailbox handler stores each message it receives as a file in the
            // maildir at mailDir, in its new subfolder, which is where the mail wait below looks.
            Process smtp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + smtpPort + " -c aiosmtpd.handlers.Mailbox " + mailDir) { UseShellExecute = false });

            ServiceProvider sp = new ServiceProvider();
            sp.Initialize(Path.Combine(DataFolder, "opspdependencies.dep"));
            // The pop-up stand-in writes Netapi32.log in the current folder
            string folder = Environment.CurrentDirectory;
            // Changed before the server starts and restored in the finally block, so a failure
            // does not leave the process in the data folder.
            Environment.CurrentDirectory = DataFolder;
            try
            {
                sp.ProcessData("SyslogStartServer", "x", false, "Main", false);
                // Datagrams are sent only once the port shows as bound; UDP gives no error for a
                // datagram nobody receives, so sending earlier could lose it silently.
                Assert.True(WaitFor(delegate { return Listening(port); }));
                using (UdpClient client = new UdpClient())
                {
                    foreach (string message in new[] { "<11>Oct  5 10:20:30 host1 app[123]: disk failure on sda", "<165>Oct  5 10:20:31 host2 cron: job done", "no header" })
                    {
                        byte[] datagram = Encoding.ASCII.GetBytes(message);
                        client.Send(datagram, datagram.Length, new IPEndPoint(IPAddress.Loopback, port));
                    }
                }

                List<string> rows = new List<string>();
                // Rows is re-queried on each try and kept, so the assertion below compares the
                // last result read.
                Assert.True(WaitFor(delegate { rows = Rows(); return rows.Count == 3; }));
                // Columns are FACILITY, SEVERITY, PC_ALERT_LEVEL, RULE_NAME, SOURCE_COMPUTER,
                // SOURCE_PROCESS, SOURCE_PID, MESSAGE; an empty value leaves two spaces side by
                // side, as in the second row with no rule and no PID.
                Assert.Equal(new List<string> {
                    "1 3 1 Disk host1 app 123 disk failure on sda",
                    "20 5 0  host2 cron  job done",
                    "1 5 0  127.0.0.1   no header" }, rows);

                string[] mails = new string[0];
                // The new folder may not exist until the first mail is delivered, so the previous
                // array is kept until it does; the wait ends once it holds at least one file.
                Assert.True(WaitFor(delegate { return (mails = Directory.Exists(Path.Combine(mailDir, "new")) ? Directory.GetFiles(Path.Combine(mailDir, "new")) : mails).Length > 0; }));
                // Assert.Single fails if more than one mail was delivered.
                string mail = File.ReadAllText(Assert.Single(mails));
                // X-RcptTo is the header aiosmtpd adds with the envelope recipients.
                Assert.Contains("X-RcptTo: administrator@localhost", mail);
                Assert.Contains("Subject: Events Manager syslog alert", mail);
                Assert.Contains("disk failure on sda", mail);
                // Netapi32.log is a relative path, so it resolves against the data folder set
                // above.
                Assert.True(WaitFor(delegate { return File.Exists("Netapi32.log"); }));
                // The file exists from its first write on; the pause leaves room for the second
                // target's message before the lines are read.
                Thread.Sleep(500);
                // One message a target: its first line starts with the target (the text runs on over lines)
                Assert.Equal(new[] { "OPSDESK\t", "NOCPC\t" }, Array.FindAll(Array.ConvertAll(File.ReadAllLines("Netapi32.log"),
                    line => line.Substring(0, line.IndexOf('\t') + 1)), start => start == "OPSDESK\t" || start == "NOCPC\t"));

                // Stopping is checked too: once the server stops, the port must no longer appear
                // in /proc/net/udp.
                sp.ProcessData("SyslogStopServer", "x", false, "Main", false);
                Assert.True(WaitFor(delegate { return !Listening(port); }));
            }
            finally
            {
                // Runs on every exit path, after a failed assertion too, so the listener, the host
                // and the SMTP process do not outlive the test; the folder is restored last.
                sp.ProcessData("SyslogStopServer", "x", false, "Main", true);
                sp.UnInitialize(null);
                smtp.Kill();
                Environment.CurrentDirectory = folder;
            }
        }

        /// <summary>
        /// A batch that the syslog server hands to the logic processor is reported to the status
        /// page's observer: the messages received, those stored and those a rule dropped.
        /// </summary>
        [Fact]
        public void ABatchIsReportedToTheObserverAsReceivedArchivedAndRejected()
        {
            // The creation result is not checked here; the rule and the row count below depend on
            // the database existing.
            Maintain("CreateDatabase", Request(new CreateDatabase(), Name));
            FiltersSettings.Filter noise = new FiltersSettings.Filter { IsRule = true };
            noise.Lines.Add(new FiltersSettings.FilterLine { SqlFieldName = "MESSAGE", FieldOperator = FiltersSettings.FieldOperator.Contains, Value = "heartbeat" });
            new FiltersSettings().AddFilter(noise);
            // The Noise rule on syslog messages containing heartbeat uses the <!Noise!> action
            // profile; the counts below show the matching message dropped instead of stored.
            new RulesSettings.RulesManager().AddRule(new RulesSettings.Rule { ProfileId = 3, Name = "Noise", ActionProfileId = new ProfilesManager().GetActionProfileByName("<!Noise!>").Id, FilterId = noise.Id });
            int port = MonitorServer.FreePort();
            ConfigNVPs nvps = new ConfigNVPs();
            nvps.SetValue("syslogConfiguration", "enabled", "1");
            nvps.SetValue("syslogConfiguration", "port", port.ToString());
            ServiceProvider sp = new ServiceProvider();
            sp.Initialize(Path.Combine(DataFolder, "opspdependencies.dep"));
            // SyslogReports is static, so it is cleared before the observer starts; reports left
            // from an earlier test would otherwise be counted here.
            RecordingObserver.SyslogReports.Clear();
            RecordingObserver observer = MonitorServer.Start("SyslogObserver");
            try
            {
                sp.ProcessData("SyslogStartServer", "x", false, "Main", false);
                Assert.True(WaitFor(delegate { return Listening(port); }));
                using (UdpClient client = new UdpClient())
                {
                    // Three header-less datagrams, of which only the second matches the Noise
                    // filter.
                    foreach (string message in new[] { "<14>app: started", "<14>app: heartbeat", "<11>app: stopped" })
                    {
                        byte[] datagram = Encoding.ASCII.GetBytes(message);
                        client.Send(datagram, datagram.Length, new IPEndPoint(IPAddress.Loopback, port));
                    }
                }

                // Waits only for the first report and then requires it to be the only one, so the
                // three datagrams must be reported as one batch.
                Assert.True(WaitFor(delegate { return RecordingObserver.SyslogReports.Count > 0; }));
                // The report reads received/stored/rejected: 3 sent, 2 stored, 1 dropped by the
                // Noise rule, matching the two rows counted next.
                Assert.Equal(new object[] { "3/2/1" }, RecordingObserver.SyslogReports.ToArray());
                Assert.Equal(2, Rows().Count);
            }
            finally
            {
                sp.ProcessData("SyslogStopServer", "x", false, "Main", true);
                sp.UnInitialize(null);
                MonitorServer.Stop(observer);
            }
        }

        /// <summary>
        /// The port changed in the syslog options while the server runs, and saved as the console
        /// saves it: the service's settings check moves the server to the new port.
        /// </summary>
        [Fact]
        public void APortChangeMovesTheRunningServerToTheNewPort()
        {
            Maintain("CreateDatabase", Request(new CreateDatabase(), Name));
            // Both ports are free at the start; the server gets no port until the loop below
            // writes one.
            int oldPort = MonitorServer.FreePort(), newPort = MonitorServer.FreePort();
            ConfigNVPs nvps = new ConfigNVPs();
            nvps.SetValue("syslogConfiguration", "enabled", "1");
            nvps.SetValue("syslogConfiguration", "timeToSleep", "50");
            ServiceProvider sp = new ServiceProvider();
            sp.Initialize(Path.Combine(DataFolder, "opspdependencies.dep"));
            // StartBehindLicence returns the ScanOrderManager whose TimerElapsed runs the settings
            // check; its two timers are closed in the finally block.
            ScanOrderManager manager = ServiceHost.StartBehindLicence(sp);
            try
            {
                foreach (int port in new[] { oldPort, newPort })
                {
                    // Each pass writes the port, then a changes.xml stamped with the current time
                    // under esmui.exe. TimerElapsed is called directly instead of waiting for the
                    // timer, and the port must then be bound. The first pass puts the server on
                    // oldPort and the second moves it to newPort.
                    nvps.SetValue("syslogConfiguration", "port", port.ToString());
                    File.WriteAllText(Path.Combine(DataFolder, "changes.xml"), "<Store><Module name=\"Changes\"><Value name=\"esmui.exe\">" +
                        DateTime.Now.ToString("o") + "</Value></Module></Store>");
                    manager.TimerElapsed(null, null);
                    Assert.True(WaitFor(delegate { return Listening(port); }));
                }
                using (UdpClient client = new UdpClient())
                {
                    // Sent only to newPort; storing it shows the moved server receives, and the
                    // later check that oldPort is free shows the old socket was closed.
                    byte[] datagram = Encoding.ASCII.GetBytes("<11>Oct  5 10:20:30 host1 app[123]: moved");
                    client.Send(datagram, datagram.Length, new IPEndPoint(IPAddress.Loopback, newPort));
                }

                Assert.True(WaitFor(delegate { return Rows().Count == 1; }));
                Assert.False(Listening(oldPort));
            }
            finally
            {
                sp.ProcessData("SyslogStopServer", "x", false, "Main", true);
                manager.timer.Close();
                manager.maintenenceTimer.Close();
                sp.UnInitialize(null);
            }
        }

        /// <summary>Whether a UDP socket of this machine is bound to the port (Linux).</summary>
        private static bool Listening(int port)
        {
            // /proc/net/udp lists each IPv4 UDP socket as local address:port then remote
            // address:port, ports in four upper-case hex digits, and an unconnected remote reads
            // 00000000:0000. Port 514, for example, is searched for as ":0202 00000000:0000".
            return File.ReadAllText("/proc/net/udp").Contains(":" + port.ToString("X4") + " 00000000:0000");
        }

        private static bool WaitFor(Func<bool> condition)
        {
            // Up to 100 tries with a 100 ms pause after each failure, so a condition never met
            // gives false after about ten seconds.
            for (int i = 0; i < 100; i++)
            {
                if (condition())
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }

        private List<string> Rows()
        {
            // One string per row in ID order, the order the expected lists in the tests follow,
            // with the columns joined by single spaces.
            return Query(Name, "SELECT FACILITY, SEVERITY, PC_ALERT_LEVEL, RULE_NAME, SOURCE_COMPUTER, SOURCE_PROCESS, SOURCE_PID, MESSAGE FROM SYSLOG_MESSAGES ORDER BY ID")
                .ConvertAll(values => string.Join(" ", Array.ConvertAll(values, Convert.ToString)));
        }
    }
}
