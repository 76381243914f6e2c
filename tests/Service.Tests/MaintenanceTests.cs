/*
 * Checks scheduled maintenance from end to end. The test creates a main database and its "Bkp"
 * backup and adds one event three days old and one from today, plus logon rows. It then loads the
 * DbEngine and DbMaintenance plug-ins and calls the maintenance timer handler once. It polls until
 * the old event reaches the backup and the run is over. Finally it checks which events and LPARAMS
 * rows ended up where.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using selmcrmi;
using SelmProcessor;
using Xunit;

namespace Service.Tests
{
    public class MaintenanceTests : Database.Tests.TestDatabase
    {
        [Fact]
        public void ScheduledMaintenanceMovesOldEventsToTheBackupDatabase()
        {
            DatabaseSettings settings = new DatabaseSettings();
            // With these maintenance values, the assertions expect the event from three days ago
            // to move and today's event to stay.
            settings.SetProperty("MainDbMaintenance", "2");
            settings.SetProperty("MainDbMaintenancePeriod", "24");
            settings.SetProperty("BackupDbMaintenance", "1");
            settings.SaveUpdates();
            foreach (string database in new[] { Name, Name + "Bkp" })
                Maintain("CreateDatabase", Request(new DbMaintenanceDataProtocols.CreateDatabase(), database));
            DateTime old = DateTime.Now.AddDays(-3);
            // EVENT_DATE takes only the date, while EVENT_TIME takes the full timestamp.
            Sql(Name, "INSERT INTO EVENTS (EVENTID, TYPE, COMPUTER, EVENT_DATE, EVENT_TIME, LOGON_KEY) VALUES (1, 0, 'PC1', @p0, @p1, 'L1')", old.Date, old);
            Sql(Name, "INSERT INTO EVENTS (EVENTID, TYPE, COMPUTER, EVENT_DATE, EVENT_TIME, LOGON_KEY) VALUES (2, 0, 'PC1', @p0, @p1, 'L2')", DateTime.Today, DateTime.Now);
            // Logons: L1 already copied by an earlier run, L3 still open and not yet in an event.
            foreach (string logon in new[] { "L1", "L2", "L3" })
                Sql(Name, "INSERT INTO LPARAMS (RAW_ID, STATE) VALUES (@p0, 0)", logon);
            // L1 is already in the backup. The assertions expect exactly one L1 row there
            // afterwards, so the copy adds no duplicate.
            Sql(Name + "Bkp", "INSERT INTO LPARAMS (RAW_ID, STATE) VALUES ('L1', 0)");
            string dep = Path.Combine(DataFolder, "opspdependencies.dep");
            // The dependency file lists the plug-in DLLs that ServiceProvider.Initialize loads.
            File.WriteAllLines(dep, new[] { "DbEngine.dll", "DbMaintenance.dll" });

            ServiceProvider sp = new ServiceProvider();
            sp.Initialize(dep);
            ScanOrderManager manager = ServiceHost.StartBehindLicence(sp);
            try
            {
                // What the maintenance timer does in an allowed hour (toolcfg_maintenancetimes.xml allows all).
                manager.MaintenanceTimerElapsed(null, null);
                // Until the old event reached the backup database and the run has ended.
                FieldInfo running = typeof(DbEngine.DbEngine).Assembly.GetType("DbEngine.SQLBackup").GetField("m_backupRunning", BindingFlags.Static | BindingFlags.NonPublic);
                // Both conditions are needed because the event can arrive before the run ends. The
                // private static m_backupRunning flag is read by reflection, and the wait is
                // capped at 300 × 100 ms, which is 30 s.
                for (int i = 0; i < 300 && (Convert.ToInt32(Sql(Name + "Bkp", "SELECT COUNT(*) FROM EVENTS")) == 0 || (bool)running.GetValue(null)); i++)
                    Thread.Sleep(100);
            }
            finally
            {
                // The timers are closed in finally so they cannot fire after the test, even when
                // the wait fails.
                manager.timer.Close();
                manager.maintenenceTimer.Close();
            }

            // The event IDs are 1 and 2, so a sum of 1 in the backup and 2 in the main database
            // means each database holds exactly one event.
            Assert.Equal(1, Convert.ToInt32(Sql(Name + "Bkp", "SELECT SUM(EVENTID) FROM EVENTS")));
            Assert.Equal(2, Convert.ToInt32(Sql(Name, "SELECT SUM(EVENTID) FROM EVENTS")));
            Assert.Equal(1, Convert.ToInt32(Sql(Name + "Bkp", "SELECT COUNT(*) FROM LPARAMS WHERE RAW_ID = 'L1'")));
            // All three logon rows stay in the main database, including L3, which no event
            // references.
            Assert.Equal(3, Convert.ToInt32(Sql(Name, "SELECT COUNT(*) FROM LPARAMS")));
        }
    }
}
