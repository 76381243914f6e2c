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
            settings.SetProperty("MainDbMaintenance", "2");
            settings.SetProperty("MainDbMaintenancePeriod", "24");
            settings.SaveUpdates();
            foreach (string database in new[] { Name, Name + "Bkp" })
                Maintain("CreateDatabase", Request(new DbMaintenanceDataProtocols.CreateDatabase(), database));
            DateTime old = DateTime.Now.AddDays(-3);
            Sql(Name, "INSERT INTO EVENTS (EVENTID, TYPE, COMPUTER, EVENT_DATE, EVENT_TIME) VALUES (1, 0, 'PC1', @p0, @p1)", old.Date, old);
            Sql(Name, "INSERT INTO EVENTS (EVENTID, TYPE, COMPUTER, EVENT_DATE, EVENT_TIME) VALUES (2, 0, 'PC1', @p0, @p1)", DateTime.Today, DateTime.Now);
            string dep = Path.Combine(DataFolder, "opspdependencies.dep");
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
                for (int i = 0; i < 300 && (Convert.ToInt32(Sql(Name + "Bkp", "SELECT COUNT(*) FROM EVENTS")) == 0 || (bool)running.GetValue(null)); i++)
                    Thread.Sleep(100);
            }
            finally
            {
                manager.timer.Close();
                manager.maintenenceTimer.Close();
            }

            Assert.Equal(1, Convert.ToInt32(Sql(Name + "Bkp", "SELECT SUM(EVENTID) FROM EVENTS")));
            Assert.Equal(2, Convert.ToInt32(Sql(Name, "SELECT SUM(EVENTID) FROM EVENTS")));
        }
    }
}
