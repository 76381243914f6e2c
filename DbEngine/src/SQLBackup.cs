/*
 * Moves aged log rows from the main database into a backup database, purges aged rows from the
 * backup, and asks the plugin interface to compact both databases; a small Guid-keyed session
 * registry follows. PerformBackup is the entry point: it lets only one run proceed at a time,
 * connects, loads settings into static fields, then handles Windows event tables, syslog messages
 * and W3C log entries in that order, with a compaction request after each. Each table is worked in
 * passes of at most 1000 rows, with the pass count taken up front. Inside each pass the copy,
 * which delete-only mode skips, runs before the delete of the same batch.
 */
using System;
using System.Collections;

using GarreNo;
using ODBCModuleWrapper;
using selmcrmi;
using monitorop;

using MonitorData = monitorop.MonitorData;
using DbMaintenanceDataProtocols;


namespace DbEngine
{
    /// <summary>
    /// All state is static, so every call to PerformBackup shares the settings fields, the plugin
    /// handle and the running flag.
    /// </summary>
    class SQLBackup
    {
        // Queries
        private const String SELECT_FROM_SECURITY_EVENTS =
            "SELECT EVENTID, TYPE, EVENT_DATE, CATEGORY, " + 
            "USERNAME, COMPUTER, SOURCE, EVENT_TIME, IN_WORK_HOURS, " + 
            "PC_ALERT_LEVEL, EXT_TAGS, SELMID, SCANNED_COMPUTER, " +
            "RULE_NAME, DESCRIPTION_ID, LOGON_KEY, PROCESS_KEY, " +
            "RESOURCE_NAME, RESOURCE_TYPE, OTHERS, REL_EXT_TAGS " +
            "FROM events";

        private const String SELECT_FROM_CUSTOM_LOGS =
            "SELECT EVENTID, TYPE, EVENT_DATE, CATEGORY, " +
            "USERNAME, COMPUTER, SOURCE, EVENT_TIME, IN_WORK_HOURS, " +
            "PC_ALERT_LEVEL, EXT_TAGS, SELMID, SCANNED_COMPUTER, " +
            "RULE_NAME, DESCRIPTION_ID, REL_EXT_TAGS, LOG_NAME " +
            "FROM custom_logs";

        /// <summary>
        /// Ends at FROM with no table, so callers append a space and one of the simple event table
        /// names.
        /// </summary>
        private const String SELECT_FROM_EVENTS =
            "SELECT EVENTID, TYPE, EVENT_DATE, CATEGORY, " +
            "USERNAME, COMPUTER, SOURCE, EVENT_TIME, IN_WORK_HOURS, " +
            "PC_ALERT_LEVEL, EXT_TAGS, SELMID, SCANNED_COMPUTER, " +
            "RULE_NAME, DESCRIPTION_ID, REL_EXT_TAGS " +
            "FROM";

        private const String DELETE_FROM_LPARAMS =
            "DELETE FROM lparams " +
            "WHERE ( RAW_ID NOT IN ( " +
            "SELECT events.LOGON_KEY FROM events)) " +
            "AND (STATE <> 0)";

        private const String DELETE_FROM_PPARAMS =
            "DELETE FROM pparams " +
            "WHERE ( RAW_ID NOT IN ( " +
            "SELECT events.PROCESS_KEY FROM events)) " +
            "AND (STATE <> 0)";

        /// <summary>
        /// Removes backup logon rows that no backup event points to. The IS NOT NULL is needed
        /// because in SQL a NOT IN whose subquery yields any NULL matches no rows, which would make
        /// this delete do nothing.
        /// </summary>
        private const String DELETE_FROM_LPARAMS_BCK =
            "DELETE FROM {0}.lparams " +
            "WHERE ( RAW_ID NOT IN ( " +
            "SELECT {0}.events.LOGON_KEY FROM {0}.events WHERE {0}.events.LOGON_KEY IS NOT NULL))";

        /// <summary>
        /// Same as the logon cleanup but for process rows, keyed by PROCESS_KEY; the IS NOT NULL
        /// guard is there for the same NOT IN and NULL reason.
        /// </summary>
        private const String DELETE_FROM_PPARAMS_BCK =
            "DELETE FROM {0}.pparams " +
            "WHERE ( RAW_ID NOT IN ( " +
            "SELECT {0}.events.PROCESS_KEY FROM {0}.events WHERE {0}.events.PROCESS_KEY IS NOT NULL))";

        /// <summary>
        /// {0} is the backup database prefix. It picks main-database logon rows that backup events
        /// refer to and that the backup does not yet hold, so repeated inserts move on to new rows
        /// each time.
        /// </summary>
        private const String SELECT_FROM_LPARAMS =
            "SELECT RAW_ID, LOGON_ID, USER_NAME, USER_SID, " + 
            "[DOMAIN], PARENT_LOGON_ID, MACHINE, STATE " +
            "FROM lparams WHERE " + 
            "( RAW_ID IN ( SELECT {0}.events.LOGON_KEY FROM {0}.events)) " +
            "AND ( RAW_ID NOT IN ( SELECT RAW_ID FROM {0}.lparams ))";

        /// <summary>
        /// Same selection as the logon rows, but for process rows referenced through PROCESS_KEY.
        /// </summary>
        private const String SELECT_FROM_PPARAMS =
            "SELECT RAW_ID, CREATOR_ID, PID, FILE_NAME, " +
            "MACHINE, PARENT_ID, STATE " +
            "FROM pparams WHERE " + 
            "( RAW_ID IN ( SELECT {0}.events.PROCESS_KEY FROM {0}.events)) " +
            "AND ( RAW_ID NOT IN ( SELECT RAW_ID FROM {0}.pparams ))";
        /// <summary>
        /// Only tags whose TAG_ID is missing from the backup are selected, so running it again
        /// inserts no duplicates.
        /// </summary>
        private const String SELECT_FROM_TAGS =
            "SELECT TAG_ID, NAME " +
            "FROM tags " +
            "WHERE TAG_ID NOT IN ( SELECT TAG_ID FROM {0}.TAGS )";

        private const String SELECT_FROM_TAGS_PER_EVENT =
            "SELECT EVENT_ID, TAG_ID, OS_VERSION FROM tags_per_event";

        /// <summary>
        /// Clears the whole backup TAGS_PER_EVENT table; it is followed by a full copy from the
        /// main database.
        /// </summary>
        private const String DELETE_FROM_TAGS_PER_EVENT =
            "DELETE FROM {0}.TAGS_PER_EVENT";

        /// <summary>
        /// New descriptions only, matched by DESCRIPTION_ID against the backup's descriptions.
        /// </summary>
        private const String SELECT_FROM_DESCRIPTIONS =
            "SELECT DESCRIPTION_ID, EVENT_ID, DESCRIPTION, SOURCE_HASH " +
            "FROM descriptions where DESCRIPTION_ID NOT IN " +
            "( SELECT DESCRIPTION_ID FROM {0}.DESCRIPTIONS )";

        // SYSLOG Queries
        private const String SELECT_FROM_SYSLOG =
            "SELECT RAW_MESSAGE, MESSAGE, FACILITY, SEVERITY, " +
            "[DATE], [TIME], SOURCE_PID, SOURCE_PROCESS, RULE_NAME, SOURCE_COMPUTER, " +
            "PC_ALERT_LEVEL, ESM_ID FROM syslog_messages";

        // W3CELF Internal Log File Queries
        private const String SELECT_FROM_W3CELF_ENTRIES =
            "SELECT W3CELF_ID, [DATE], [TIME], [C-IP], " +
            "[CS-USERNAME], [S-PORT], [CS-METHOD], [CS-URI-STEM], " +
            "[CS-URI-QUERY], [SC-STATUS], [CS(USER-AGENT)], EXTRA_FIELDS, " +
            "RULE_NAME, PC_ALERT_LEVEL, FILE_NAME, ESM_ID " +
            "FROM w3celf_entries";


        /// <summary>
        /// Matches on FIELD_NAME rather than FIELD_ID, so an extra field whose name already exists
        /// in the backup is not copied again.
        /// </summary>
        private const String SELECT_FROM_W3CELF_EXTRA_FIELDS =
            "SELECT FIELD_NAME, FIELD_ID " +
            "FROM w3celf_extra_fields " +
            "WHERE FIELD_NAME NOT IN ( " +
            "SELECT FIELD_NAME FROM {0}.w3celf_extra_fields )";

        /// <summary>
        /// Picks W3C file rows whose W3CELF_ID the backup does not yet have.
        /// </summary>
        private const String SELECT_FROM_W3CELFS =
            "SELECT W3CELF_ID, FILE_NAME, VERSION, SOFTWARE, " +
            "COMPUTER, DISK_DATE " +
            "FROM w3celfs where W3CELF_ID NOT IN ( " +
            "SELECT W3CELF_ID FROM {0}.w3celfs )";

        private const String DELETE_FROM_W3CELFS =
            "DELETE FROM w3celfs " +
            "where W3CELF_ID NOT IN ( " +
            "SELECT W3CELF_ID FROM w3celfs )";

        /// <summary>
        /// Removes backup W3C file rows that no remaining backup entry refers to; it runs after the
        /// aged backup entries are deleted.
        /// </summary>
        private const String DELETE_FROM_W3CELFS_BCK =
            "DELETE FROM {0}.w3celfs " +
            "where W3CELF_ID NOT IN ( " +
            "SELECT W3CELF_ID FROM {0}.w3celf_entries )";

        // Queries Template
        private const String SELECT_FROM_TABLE =
            "SELECT * FROM {0} WHERE {1}";

        /// <summary>
        /// The 1000 matching rows of lowest ID, so a copy and the delete after it take the same rows.
        /// </summary>
        private const String BATCH_OF_TABLE =
            "ID IN ( SELECT TOP 1000 ID FROM {0} WHERE {1} ORDER BY ID )";

        /// <summary>
        /// {0} is the table and {1} the age filter. The same table name is used for the delete and
        /// for the batch subquery, so with a backup-qualified name both work on the backup table.
        /// </summary>
        private const String DELETE_FROM_TABLE =
            "DELETE FROM {0} where " + BATCH_OF_TABLE;

        /// <summary>
        /// Copies at most 1000 rows per call; run before the matching delete in the same pass, on
        /// the batch of rows that the delete then removes.
        /// </summary>
        private const String INSERT_QUERY_TEMPLATE =
            "INSERT INTO {0} SELECT TOP 1000 * FROM ( {1} ) tlb1";

        /// <summary>
        /// Wraps any select so GetNumSteps can read a single count from the column named cnt.
        /// </summary>
        private const String COUNT_QUERY_TEMPLATE =
            "SELECT COUNT(0) AS cnt FROM ( SELECT * FROM( {0} ) tlb1 ) tlb2";

        // Event tables
        private static String[] SIMPLE_EVENTS_TABLES = {    "application_events",
                                                            "dns_events",
                                                            "directory_events",
                                                            "file_replication_events",
                                                            "system_events" };

        private static String[] ALL_EVENTS_TABLES = {   "events",
                                                        "custom_logs", 
                                                        "application_events",
                                                        "dns_events",
                                                        "directory_events",
                                                        "file_replication_events",
                                                        "system_events" };

        // Settings
        private static bool m_mainDbMaintenance = false;
        /// <summary>
        /// True only when MainDbMaintenance is exactly "1": aged main rows are then deleted without
        /// being copied to the backup.
        /// </summary>
        private static bool m_mainDbDeleteOnly = false;
        /// <summary>
        /// Age limit in hours for main-database rows; parsed from settings in
        /// LoadMaintenanceSettings.
        /// </summary>
        private static int  m_mainDbPeriod;
        
        private static bool m_bckDbMaintenance = false;
        /// <summary>
        /// Age limit in hours for rows kept in the backup database.
        /// </summary>
        private static int m_bckDbPeriod;
        
        /// <summary>
        /// Backup database name with ".dbo" appended, used as a prefix so table names become
        /// name.dbo.table.
        /// </summary>
        private static String m_bckDbName;

        /// <summary>
        /// Read and written only under the lock on the SQLBackup type; it stops two PerformBackup
        /// calls from overlapping.
        /// </summary>
        private static bool m_backupRunning = false;

        /// <summary>
        /// Set on every PerformBackup call before the running check; CompactDatabases sends its
        /// requests through it.
        /// </summary>
        private static IPluginInterface m_sp;
        
        /// <summary>
        /// Must run before any Backup* method, since they read every field it sets. A non-numeric
        /// period makes int.Parse throw, and PerformBackup's catch logs it.
        /// </summary>
        static private void LoadMaintenanceSettings()
        {
            LANDETROLog.LogEntry(LANDETROLogType.DbGeneral, "Loading maintenance settings");
            DatabaseSettings dbSettings = new DatabaseSettings();
            // Any value other than "0" turns main maintenance on; "1" additionally sets
            // delete-only mode below.
            m_mainDbMaintenance = !(dbSettings.GetProperty("MainDbMaintenance") == "0");
            m_mainDbDeleteOnly = (dbSettings.GetProperty("MainDbMaintenance") == "1");
            m_mainDbPeriod = int.Parse(dbSettings.GetProperty("MainDbMaintenancePeriod"));

            m_bckDbMaintenance = !(dbSettings.GetProperty("BackupDbMaintenance") == "0");
            m_bckDbPeriod = int.Parse(dbSettings.GetProperty("BackupDbMaintenancePeriod"));

            m_bckDbName = DbEngineBase.Settings.BackupDatabaseName;
            // Appending the schema here lets every query build three-part names by adding "." and
            // the table.
            m_bckDbName += ".dbo";
        }

        /// <summary>
        /// Builds the age filter on EVENT_DATE and EVENT_TIME for a cutoff of now minus the given
        /// hours. Example: with 48 hours at 10:30 on a Friday, the cutoff is Wednesday 10:30.
        /// </summary>
        static private String GetFilterForEvt(int hours)
        {
            TimeSpan maintenancePeriod = new TimeSpan(hours, 0, 0);
            DateTime currentDate = DateTime.Now;
            currentDate -= maintenancePeriod;

            FiltersSettings.FilterLineCollection maintenanceFilter 
                = new FiltersSettings.FilterLineCollection();

            FiltersSettings.FilterLine line = new FiltersSettings.FilterLine();

            // With five open and five closed brackets across the three lines, the filter groups as
            // ((date before the cutoff day) OR ((date on the cutoff day) AND (time before the
            // cutoff time))).
            line.OpenBracketsCount  = 2;
            line.ClosedBracketsCount = 1;
            line.FieldOperator = FiltersSettings.FieldOperator.LessThan;
            line.FieldType = FiltersSettings.FieldType.Date;
            line.SqlFieldName = "EVENT_DATE";
            line.LineLinkOperator = FiltersSettings.LineLinkOperator.OR;
            // The date is written with the local culture's short date format, so the text depends
            // on the machine's regional settings.
            line.Value = currentDate.ToShortDateString();

            maintenanceFilter.Add(line);

            line = new FiltersSettings.FilterLine();

            line.OpenBracketsCount  = 2;
            line.ClosedBracketsCount = 1;
            line.FieldOperator = FiltersSettings.FieldOperator.Equal;
            line.FieldType = FiltersSettings.FieldType.Date;
            line.SqlFieldName = "EVENT_DATE";
            line.LineLinkOperator = FiltersSettings.LineLinkOperator.AND;
            line.Value = currentDate.ToShortDateString();

            maintenanceFilter.Add(line);

            line = new FiltersSettings.FilterLine();

            line.OpenBracketsCount  = 1;
            line.ClosedBracketsCount = 3;
            line.FieldOperator = FiltersSettings.FieldOperator.LessThan;
            line.FieldType = FiltersSettings.FieldType.Time;
            line.SqlFieldName = "EVENT_TIME";
            line.LineLinkOperator = FiltersSettings.LineLinkOperator.AND;
            // Long time format keeps the seconds, so the cutoff within the day is exact to the
            // second.
            line.Value = currentDate.ToLongTimeString();

            maintenanceFilter.Add(line);

            String filterStr = DbEngineBase.SqlHelper.ConvertFilterLines(maintenanceFilter, '*');

            return filterStr;
        }

        /// <summary>
        /// Same three-line cutoff as GetFilterForEvt, but on the DATE and TIME columns that the
        /// syslog and W3C tables use.
        /// </summary>
        static private String GetFilterForSyslogOrW3C(int hours)
        {
            TimeSpan maintenancePeriod = new TimeSpan(hours, 0, 0);
            DateTime currentDate = DateTime.Now;
            currentDate -= maintenancePeriod;

            FiltersSettings.FilterLineCollection maintenanceFilter 
                = new FiltersSettings.FilterLineCollection();

            FiltersSettings.FilterLine line = new FiltersSettings.FilterLine();

            line.OpenBracketsCount  = 2;
            line.ClosedBracketsCount = 1;
            line.FieldOperator = FiltersSettings.FieldOperator.LessThan;
            line.FieldType = FiltersSettings.FieldType.Date;
            line.SqlFieldName = "DATE";
            line.LineLinkOperator = FiltersSettings.LineLinkOperator.OR;
            line.Value = currentDate.ToShortDateString();

            maintenanceFilter.Add(line);

            line = new FiltersSettings.FilterLine();

            line.OpenBracketsCount  = 2;
            line.ClosedBracketsCount = 1;
            line.FieldOperator = FiltersSettings.FieldOperator.Equal;
            line.FieldType = FiltersSettings.FieldType.Date;
            line.SqlFieldName = "DATE";
            line.LineLinkOperator = FiltersSettings.LineLinkOperator.AND;
            line.Value = currentDate.ToShortDateString();

            maintenanceFilter.Add(line);

            line = new FiltersSettings.FilterLine();

            line.OpenBracketsCount  = 1;
            line.ClosedBracketsCount = 3;
            line.FieldOperator = FiltersSettings.FieldOperator.LessThan;
            line.FieldType = FiltersSettings.FieldType.Time;
            line.SqlFieldName = "TIME";
            line.LineLinkOperator = FiltersSettings.LineLinkOperator.AND;
            line.Value = currentDate.ToLongTimeString();

            maintenanceFilter.Add(line);

            String filterStr = DbEngineBase.SqlHelper.ConvertFilterLines(maintenanceFilter, '*');

            return filterStr;
        }

        /// <summary>
        /// Runs a count query and turns it into the number of 1000-row passes. It reads only the
        /// first row's cnt field.
        /// </summary>
        static private int GetNumSteps(DBAccessWr dbAccess, String query)
        {
            // Get count of matching rows
            ODBCRecordSetWr rs = dbAccess.CreateReadOnlyRecordSet(query);
            ODBCRowSetWr rowSet = rs.CreateRowSet();
            rs.Fetch(rowSet, 0, 1);
            rowSet.MoveFirst();
            int count = (int)rowSet.GetCurrentRow().GetFieldObject("cnt", FieldTypeWr.Long);
            // Integer division plus one: 2500 rows give 3 passes (1000, 1000, 500), 2000 rows also
            // give 3 with an empty last pass, and 0 rows give 1 pass that changes nothing.
            return ( (int)(count / 1000) + 1);
        }

        /// <summary>
        /// In the main stage, aged rows are moved from each event table to the backup, then the
        /// backup gets the logon, process, description and tag data those rows need. In the backup
        /// stage, aged backup rows are deleted and logon and process rows left without an event are
        /// removed.
        /// </summary>
        static private void BackupWindowsEvents(DBAccessWr dbAccess)
        {
            if (m_mainDbMaintenance)
            {
                String evtFilter = GetFilterForEvt(m_mainDbPeriod);
                
                String windowsEventsQuery = SELECT_FROM_SECURITY_EVENTS + " WHERE " + evtFilter;
                // Copies the batch of lowest-ID aged rows by listing columns, not with SELECT *,
                // so only these columns reach the backup EVENTS table.
                String storeSecEventsQry = String.Format(INSERT_QUERY_TEMPLATE, m_bckDbName + ".EVENTS", SELECT_FROM_SECURITY_EVENTS + " WHERE " + String.Format(BATCH_OF_TABLE, "EVENTS", evtFilter));
                String deleteSecEventsQry = String.Format(DELETE_FROM_TABLE, "EVENTS", evtFilter);
                // The count uses the plain filtered select, not the batch form, so it sees every
                // aged row rather than at most 1000.
                String countEvtQuery = String.Format(COUNT_QUERY_TEMPLATE, windowsEventsQuery);

                // The count is taken once, before any deletes, so the loop runs a fixed number of
                // passes even if rows arrive meanwhile.
                int numSteps = GetNumSteps(dbAccess, countEvtQuery);
                for (int i = 0; i < numSteps; ++i)
                {
                    // The copy must run before the delete in the same pass, since both take the
                    // same lowest-ID batch and the delete would otherwise remove rows not yet
                    // copied.
                    if (!m_mainDbDeleteOnly)
                        dbAccess.ExecuteQuery(storeSecEventsQry);
                    dbAccess.ExecuteQuery(deleteSecEventsQry);
                }

                // Custom Logs
                String customLogsQuery = SELECT_FROM_CUSTOM_LOGS + " WHERE " + evtFilter;
                // Custom logs have LOG_NAME in place of the logon and process keys, so they use
                // their own column list.
                String storeCustomLogsQry = String.Format(INSERT_QUERY_TEMPLATE, m_bckDbName + ".CUSTOM_LOGS", SELECT_FROM_CUSTOM_LOGS + " WHERE " + String.Format(BATCH_OF_TABLE, "CUSTOM_LOGS", evtFilter));
                String deleteCustomLogsQry = String.Format(DELETE_FROM_TABLE, "CUSTOM_LOGS", evtFilter);
                String countCustomQuery = String.Format(COUNT_QUERY_TEMPLATE, customLogsQuery);

                numSteps = GetNumSteps(dbAccess, countCustomQuery);
                for (int i = 0; i < numSteps; ++i)
                {
                    if (!m_mainDbDeleteOnly)
                        dbAccess.ExecuteQuery(storeCustomLogsQry);
                    dbAccess.ExecuteQuery(deleteCustomLogsQry);
                }

                // Simple Events
                foreach (string table in SIMPLE_EVENTS_TABLES)
                {
                    // Simple event tables share one column list, and the table name is added after
                    // the trailing FROM.
                    String simpleEventsQuery =  SELECT_FROM_EVENTS + " " + table + " WHERE " + evtFilter;
                    String storeSimpleEventsQry = String.Format(INSERT_QUERY_TEMPLATE, m_bckDbName + "." + table, SELECT_FROM_EVENTS + " " + table + " WHERE " + String.Format(BATCH_OF_TABLE, table, evtFilter));
                    String deleteSimpleEventsQry = String.Format(DELETE_FROM_TABLE, table, evtFilter);
                    String countSimpleQuery = String.Format(COUNT_QUERY_TEMPLATE, simpleEventsQuery);

                    numSteps = GetNumSteps(dbAccess, countSimpleQuery);
                    for (int i = 0; i < numSteps; ++i)
                    {
                        if (!m_mainDbDeleteOnly)
                            dbAccess.ExecuteQuery(storeSimpleEventsQry);
                        dbAccess.ExecuteQuery(deleteSimpleEventsQry);
                    }
                }

                // Store orphan LPARAMS
                String orphanLParams = String.Format(SELECT_FROM_LPARAMS, m_bckDbName);
                // No delete follows: main-database logon rows are only copied, and each insert
                // takes up to 1000 rows not yet in the backup.
                String storeLParamsQry = String.Format(INSERT_QUERY_TEMPLATE, m_bckDbName + ".LPARAMS", orphanLParams);            
                // Counted once before the loop, so the passes cover all referenced rows found at
                // that moment.
                numSteps = GetNumSteps(dbAccess, String.Format(COUNT_QUERY_TEMPLATE, orphanLParams));
                for (int i = 0; i < numSteps; ++i)
                    dbAccess.ExecuteQuery(storeLParamsQry);

                // Store orphan PPARAMS
                String orphanPParams = String.Format(SELECT_FROM_PPARAMS, m_bckDbName);
                String storePParamsQry = String.Format(INSERT_QUERY_TEMPLATE, m_bckDbName + ".PPARAMS", orphanPParams);            
                numSteps = GetNumSteps(dbAccess, String.Format(COUNT_QUERY_TEMPLATE, orphanPParams));
                for (int i = 0; i < numSteps; ++i)
                    dbAccess.ExecuteQuery(storePParamsQry);

                // Store DESCRIPTIONS
                String descriptionParams = String.Format(SELECT_FROM_DESCRIPTIONS, m_bckDbName);
                // A single insert, so at most 1000 new descriptions reach the backup per run;
                // later runs pick up the rest through the NOT IN check.
                String storeDescritpionsQry = String.Format(INSERT_QUERY_TEMPLATE, m_bckDbName + ".DESCRIPTIONS", descriptionParams);
                dbAccess.ExecuteQuery(storeDescritpionsQry);

                // Store TAGS
                String tmpTagsPerEventStr = String.Format(SELECT_FROM_TAGS, m_bckDbName);
                // Also a single insert of up to 1000 tags not already in the backup.
                String storeTagsPerEventQry = String.Format(INSERT_QUERY_TEMPLATE, m_bckDbName + ".TAGS", tmpTagsPerEventStr);
                dbAccess.ExecuteQuery(storeTagsPerEventQry);

                // Delete all TAGS_PER_EVENT from Backup table
                String deleteTagsPerEventQry = String.Format(DELETE_FROM_TAGS_PER_EVENT, m_bckDbName);
                // The clear has to come first, because the copy below inserts every row with no
                // duplicate check.
                dbAccess.ExecuteQuery(deleteTagsPerEventQry);

                // Store TAGS per Event
                storeTagsPerEventQry = String.Format("INSERT INTO {0} {1}", m_bckDbName + ".TAGS_PER_EVENT", SELECT_FROM_TAGS_PER_EVENT);
                dbAccess.ExecuteQuery(storeTagsPerEventQry);
            }

            if (m_bckDbMaintenance)
            {
                // The backup stage uses its own period, so backup rows can be kept longer or
                // shorter than main rows.
                String evtFilter = GetFilterForEvt(m_bckDbPeriod);

                foreach (string table in ALL_EVENTS_TABLES)
                {
                    // SELECT * is used only for the count, since the backup pass deletes and
                    // copies nothing.
                    String eventsBackupQry = String.Format(SELECT_FROM_TABLE, m_bckDbName + "." + table, evtFilter);
                    String deleteBkpEvtQry = String.Format(DELETE_FROM_TABLE, m_bckDbName + "." + table, evtFilter);
                    String countEvtQuery = String.Format(COUNT_QUERY_TEMPLATE, eventsBackupQry);

                    int numSteps = GetNumSteps(dbAccess, countEvtQuery);
                    for (int i = 0; i < numSteps; ++i)
                        dbAccess.ExecuteQuery(deleteBkpEvtQry);

                    // Runs after each table's pass, not once at the end, so the cleanup repeats
                    // once per table in the list.
                    dbAccess.ExecuteQuery(String.Format(DELETE_FROM_LPARAMS_BCK, m_bckDbName));
                    dbAccess.ExecuteQuery(String.Format(DELETE_FROM_PPARAMS_BCK, m_bckDbName));
                }
            }
        }

        /// <summary>
        /// Same two stages as the Windows events but for one table, with no related tables to carry
        /// over.
        /// </summary>
        static private void BackupSyslogEvents(DBAccessWr dbAccess)
        {
            if (m_mainDbMaintenance)
            {
                String evtFilter = GetFilterForSyslogOrW3C(m_mainDbPeriod);
                
                String syslogQuery = SELECT_FROM_SYSLOG + " WHERE " + evtFilter;
                // The backup table name is upper case while the select reads syslog_messages, so
                // both name the same table only if the server compares names without regard to
                // case.
                String storeSyslogQuery = String.Format(INSERT_QUERY_TEMPLATE, m_bckDbName + ".SYSLOG_MESSAGES", SELECT_FROM_SYSLOG + " WHERE " + String.Format(BATCH_OF_TABLE, "SYSLOG_MESSAGES", evtFilter));
                String deleteSyslogQuery = String.Format(DELETE_FROM_TABLE, "SYSLOG_MESSAGES", evtFilter);
                String countSyslogQuery = String.Format(COUNT_QUERY_TEMPLATE, syslogQuery);

                int numSteps = GetNumSteps(dbAccess, countSyslogQuery);
                for (int i = 0; i < numSteps; ++i)
                {
                    if (!m_mainDbDeleteOnly)
                        dbAccess.ExecuteQuery(storeSyslogQuery);
                    dbAccess.ExecuteQuery(deleteSyslogQuery);
                }
            }
            if (m_bckDbMaintenance)
            {
                String evtFilter = GetFilterForSyslogOrW3C(m_bckDbPeriod);

                // Used only to count aged backup rows.
                String syslogBackupQuery = String.Format(SELECT_FROM_TABLE,m_bckDbName + ".SYSLOG_MESSAGES", evtFilter);
                String deleteBkpSyslogQry = String.Format(DELETE_FROM_TABLE, m_bckDbName + ".SYSLOG_MESSAGES", evtFilter);
                String countsyslogQuery = String.Format(COUNT_QUERY_TEMPLATE, syslogBackupQuery);

                int numSteps = GetNumSteps(dbAccess, countsyslogQuery);
                for (int i = 0; i < numSteps; ++i)
                    dbAccess.ExecuteQuery(deleteBkpSyslogQry);
            }
        }

        /// <summary>
        /// Moves aged W3C entries, then copies the file and extra-field rows the backup lacks; the
        /// backup stage trims aged entries and then file rows left without entries.
        /// </summary>
        static private void BackupW3CEvents(DBAccessWr dbAccess)
        {
            if (m_mainDbMaintenance)
            {
                String evtFilter = GetFilterForSyslogOrW3C(m_mainDbPeriod);
                
                String w3cQuery = SELECT_FROM_W3CELF_ENTRIES + " WHERE " + evtFilter;
                String storew3cQuery = String.Format(INSERT_QUERY_TEMPLATE, m_bckDbName + ".W3CELF_ENTRIES", SELECT_FROM_W3CELF_ENTRIES + " WHERE " + String.Format(BATCH_OF_TABLE, "W3CELF_ENTRIES", evtFilter));
                String deletew3cQuery = String.Format(DELETE_FROM_TABLE, "W3CELF_ENTRIES", evtFilter);
                String countw3cQuery = String.Format(COUNT_QUERY_TEMPLATE, w3cQuery);

                int numSteps = GetNumSteps(dbAccess, countw3cQuery);
                for (int i = 0; i < numSteps; ++i)
                {
                    // This if governs the ExecuteQuery of storew3cQuery that follows after the
                    // blank line; the delete on the next statement always runs.
                    if (!m_mainDbDeleteOnly)

                        dbAccess.ExecuteQuery(storew3cQuery);
                    dbAccess.ExecuteQuery(deletew3cQuery);
                }

                // Store W3CELF files
                String orphanW3CFiles = String.Format(SELECT_FROM_W3CELFS, m_bckDbName);
                String storeW3CFiles = String.Format(INSERT_QUERY_TEMPLATE, m_bckDbName + ".W3CELFS", orphanW3CFiles);            
                // A single insert, so at most 1000 new file rows per run.
                dbAccess.ExecuteQuery(storeW3CFiles);

                orphanW3CFiles = String.Format(SELECT_FROM_W3CELF_EXTRA_FIELDS, m_bckDbName);
                storeW3CFiles = String.Format(INSERT_QUERY_TEMPLATE, m_bckDbName + ".W3CELF_EXTRA_FIELDS", orphanW3CFiles);            
                // Same limit of 1000 rows per run for extra fields.
                dbAccess.ExecuteQuery(storeW3CFiles);

                dbAccess.ExecuteQuery(DELETE_FROM_W3CELFS);

            }
            if (m_bckDbMaintenance)
            {
                String evtFilter = GetFilterForSyslogOrW3C(m_bckDbPeriod);

                String w3cQuery = String.Format(SELECT_FROM_TABLE, m_bckDbName + ".W3CELF_ENTRIES" , evtFilter);
                String deletew3cQuery = String.Format(DELETE_FROM_TABLE, m_bckDbName + ".W3CELF_ENTRIES" , evtFilter);
                String countw3cQuery = String.Format(COUNT_QUERY_TEMPLATE, w3cQuery);

                int numSteps = GetNumSteps(dbAccess, countw3cQuery);
                for (int i = 0; i < numSteps; ++i)
                    dbAccess.ExecuteQuery(deletew3cQuery);

                // Must follow the entry deletes above, since it removes file rows by checking
                // which ones are still referenced.
                String orphanW3CFiles = String.Format(DELETE_FROM_W3CELFS_BCK, m_bckDbName);                
                dbAccess.ExecuteQuery(orphanW3CFiles);
            }
        }
        
        /// <summary>
        /// Builds one CompactDatabase request and sends it twice through the plugin interface,
        /// first for the main database and then for the backup, changing only the database name
        /// between the calls.
        /// </summary>
        static private void CompactDatabases()
        {
            CompactDatabase dp = new CompactDatabase();

            // An empty user name selects integrated security; user name and password are still
            // copied below in both cases.
            if (DbEngineBase.Settings.User.Length == 0)
            {
                dp.AuthenticationType = AuthenticationType.IntegratedSecurity;
            }
            else
            {
                dp.AuthenticationType = AuthenticationType.SqlAuthentication;
            }
            dp.ServerName = DbEngineBase.Settings.Server;
            dp.UserName = DbEngineBase.Settings.User;
            dp.Password = DbEngineBase.Settings.Pass;

            // compact maintencance database
            dp.DatabaseName = DbEngineBase.Settings.DbName;
            // The request type's name is passed as the first argument along with the object
            // itself.
            m_sp.ProcessData(dp.GetType().Name, dp, false, "DB maintenance", true);

            // compact backup database
            dp.DatabaseName = DbEngineBase.Settings.BackupDatabaseName;
            m_sp.ProcessData(dp.GetType().Name, dp, false, "DB maintenance", true);
        }

        /// <summary>
        /// Looks up the text for the given id in the monitor module's string resources and posts it
        /// as an Info notification from DB maintenance. Log, job and machine are set to N/A because
        /// no single source applies.
        /// </summary>
        static private void SendMonitorMessage(String id)
        {
            ResStrings resStrings = new ResStrings();
            resStrings.SetModule("monitor");
            String messageText = resStrings.GetString(id);

            MonitorData.Message notificationObject = new MonitorData.Message();
            notificationObject.LogName = "N/A";
            notificationObject.JobId = "N/A";
            notificationObject.Machine = "N/A";
            notificationObject.MessageText = messageText;
            notificationObject.Source = MonitorData.MessageSource.DbMaintenance;
            notificationObject.Type = MonitorData.MessageType.Info;

            MonitorDataManager.AddNotificationObject(notificationObject);
        }

        /// <summary>
        /// The check and set of the running flag happen under one lock, so a second caller sees it
        /// set, logs, posts the skip notice and returns without doing any work.
        /// </summary>
        static public void PerformBackup(IPluginInterface sp)
        {
            // Stored before the running check, so a skipped call still replaces the handle that a
            // running backup uses for its compaction requests.
            m_sp = sp;

            lock (typeof(SQLBackup))
            {
                if (m_backupRunning)
                {
                    LANDETROLog.LogEntry(LANDETROLogType.DbGeneral, "Backup running, skiping");
                    SendMonitorMessage("ID_MAINTENANCE_SKIP");
                    return;
                }
                else
                {
                    m_backupRunning = true;
                }
            }

            try
            {   
                LANDETROLog.LogEntry(LANDETROLogType.DbGeneral, "Performing backup ...");

                DBAccessWr dbAccess = new DBAccessWr();
                // If the connection fails, no table work happens, yet the finished log entry and
                // notification still follow.
                dbAccess.Connect();

                if (dbAccess.IsConnected())
                {
                    // Settings are reloaded on every run, so changes to the periods or modes take
                    // effect at the next backup.
                    LoadMaintenanceSettings();

                    // Copy Windows Logs Events from Main DB Tables to Backup DB Tables
                    BackupWindowsEvents(dbAccess);

                    // Cleanup
                    CompactDatabases();

                    // Copy Syslog events from Main DB Tables to Backup DB Tables
                    BackupSyslogEvents(dbAccess);

                    // Cleanup
                    CompactDatabases();

                    // Copy W3CELF events from Main DB Tables to Backup DB Tables
                    BackupW3CEvents(dbAccess);   
                
                    // Cleanup
                    CompactDatabases();
                }

                LANDETROLog.LogEntry(LANDETROLogType.DbGeneral, "Backup finished ...");

                SendMonitorMessage("ID_MAINTENANCE_FINISHED");
            }
            catch (Exception ex)
            {
                // Only the message is logged; any exception, including a settings parse failure,
                // ends the run without the finished notification.
                LANDETROLog.LogEntry(LANDETROLogType.DbError, "Exception during maintenance: {0}", ex.Message);
            }

            // Mark backup process as not running
            lock(typeof(SQLBackup))
            {
                m_backupRunning = false;
            }
        }
    } // SQLBackup

    /// <summary>
    /// Simple Session Manager object.
    /// key is guid, value is Session object
    /// </summary>
    public class SessionManager
    {
		/// <summary>
		/// Maps Guid session ids to Session objects. It is accessed only under lock(this).
		/// </summary>
		private Hashtable m_sessions;

		public SessionManager()
		{
			LANDETROLog.LogEntry( LANDETROLogType.DbGeneral, "Constructing session manager object." );
			m_sessions = new Hashtable();
		}

        /// <summary>
        /// Creates a Session with the given database choice and registers it under its own
        /// SessionId. Hashtable.Add throws if that id is already present.
        /// </summary>
        public Guid CreateSession(bool useBackupDatabase)
        {
            lock(this)
            {
                LANDETROLog.LogEntry( LANDETROLogType.DbGeneral, "Executing CreateSession." );
                Session session = new Session(useBackupDatabase);
                m_sessions.Add(session.SessionId, session);
                return session.SessionId;
            }
        }

        /// <summary>
        /// Returns null when the id is unknown and logs a warning, so callers must check for null.
        /// </summary>
        public Session LookupSession(Guid sessionId)
        {
            lock(this)
            {
                LANDETROLog.LogEntry( LANDETROLogType.DbGeneral, "Executing LookupSession." );
                Session session;
                
                if( m_sessions.ContainsKey(sessionId) )
                {
                    LANDETROLog.LogEntry( LANDETROLogType.DbGeneral, "Session found." );
                    session = (Session)m_sessions[sessionId];
                }
                else
                {
                    LANDETROLog.LogEntry( LANDETROLogType.DbWarning, "Session not found." );
                    session = null;
                }
                    
                return session;
            }
        }
        
        /// <summary>
        /// Calls LookupSession while holding the same lock; C# monitors are re-entrant on one
        /// thread, so this does not deadlock. An unknown id is logged twice, once as a warning by
        /// the lookup and once here.
        /// </summary>
        public void DestroySession(Guid sessionId)
        {
            lock(this)
            {
                LANDETROLog.LogEntry( LANDETROLogType.DbGeneral, "Executing destroy session." );
                Session session;
                session = LookupSession(sessionId);

                if( session != null )
                {
                    LANDETROLog.LogEntry( LANDETROLogType.DbGeneral, "Session found." );
					// The session is taken out of the table before its resources are freed, so no
					// lookup can return it once FreeResources runs.
					m_sessions.Remove(sessionId);
					session.FreeResources();
                }
                else
                {
                    LANDETROLog.LogEntry( LANDETROLogType.DbGeneral, "Session not found." );
                }
            }
        }

        /// <summary>
        /// Reads the count under the lock so it is consistent with concurrent creates and destroys.
        /// </summary>
        public int GetSessionCount()
        {
            lock(this)
            {
                LANDETROLog.LogEntry( LANDETROLogType.DbGeneral, "Executing GetSessionCount." );
                int count = m_sessions.Count;
                return count;
            }
        }
    } // SessionManager
}
