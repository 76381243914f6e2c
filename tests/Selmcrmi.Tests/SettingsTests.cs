/*
 * Runs the selmcrmi settings classes against the temporary store that TempStore sets up. Most
 * checks write through one instance and read through a new one, so a value can only pass if it was
 * persisted rather than held in memory. Other checks cover StockEx encryption,
 * NormalOpTimeEncoder's week mask, how GlobalConfig resolves DataFolder, the mail-server cursor
 * shared by AlertingOptions instances, and the shipped texts looked up by ResStrings,
 * FieldValuesInfo and Settings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using selmcrmi;
using Xunit;

namespace Selmcrmi.Tests
{
    public class SettingsTests : TempStore
    {
        /// <summary>
        /// Every StockEx call in these tests passes the same phrase, salt, hash name, iteration
        /// count, IV and key size. The last StockEx test shows that a different phrase makes
        /// GetData throw.
        /// </summary>
        private const string Phrase = "<PASS_PHRASE>", Salt = "<SALT_VALUE>", Iv = "0123456789012345";

        [Fact]
        public void ConfigNVPsSavedByOneInstanceAreReadByAnotherAndUnknownModulesAreEmpty()
        {
            // Each read uses a new ConfigNVPs, so "1514" must come back from the store. "enabled"
            // reads "0" although it is never set here, so it comes from the copied shipped data.
            new ConfigNVPs().SetValue("syslogConfiguration", "port", "1514");
            Assert.Equal("1514", new ConfigNVPs().GetConfigNVPsForModule("syslogConfiguration")["port"]);
            Assert.Equal("0", new ConfigNVPs().GetConfigNVPsForModule("syslogConfiguration")["enabled"]);
            // An unknown module gives an empty collection rather than null or an exception.
            Assert.Empty(new ConfigNVPs().GetConfigNVPsForModule("nothing"));
        }

        [Fact]
        public void DatabaseSettingsAreSavedEncryptedAndMissingKeysReadEmpty()
        {
            DatabaseSettings settings = new DatabaseSettings();
            // The value is encrypted before SetProperty, and GetData decrypts it after reading, so
            // DatabaseSettings stores the value exactly as it is given.
            settings.SetProperty("ServerName", StockEx.SetData("db.local", Phrase, Salt, "SHA1", 5, Iv, 256));
            // A second instance sees the value only after SaveUpdates.
            settings.SaveUpdates();
            string stored = new DatabaseSettings().GetProperty("ServerName");
            Assert.Equal("db.local", StockEx.GetData(stored, Phrase, Salt, "SHA1", 5, Iv, 256));
            // DatabaseName is never set here, so the encrypted "EventsManager" comes from the
            // shipped settings.
            Assert.Equal("EventsManager", StockEx.GetData(new DatabaseSettings().GetProperty("DatabaseName"), Phrase, Salt, "SHA1", 5, Iv, 256));
            // A missing key reads as "" and does not throw.
            Assert.Equal("", new DatabaseSettings().GetProperty("NoSuchKey"));
        }

        [Fact]
        public void LicenceKeyIsKeptOnlyWhenSaved()
        {
            Licensing licensing = new Licensing();
            licensing.LicenseKey = "KEY-1";
            // Before SaveUpdates, a fresh Licensing still reads "". Setting the property changes
            // only this instance.
            Assert.Equal("", new Licensing().LicenseKey);
            licensing.SaveUpdates();
            Assert.Equal("KEY-1", new Licensing().LicenseKey);
        }

        [Fact]
        public void ASaveRecordsTheChangeDateOfThisProgram()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            // GetEntryAssembly can be null under a test runner, so the process's main module name
            // is used instead.
            string program = entry != null ? Path.GetFileName(entry.Location) : Process.GetCurrentProcess().MainModule.ModuleName;
            // A fresh store has no change recorded for this program, which shows as
            // DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, ConfigurationChanges.GetLastChangeDateForModule(program));
            // The console's date is read first so the test can show that a save by this program
            // leaves another module's entry alone.
            DateTime console = ConfigurationChanges.GetLastChangeDateForModule("esmui.exe");
            DateTime before = DateTime.Now;
            new ConfigNVPs().SetValue("computers", "sortGroup", "1");
            // Any ConfigNVPs save stamps the current time, so the date must fall between the time
            // taken just before the save and the time now.
            Assert.InRange(ConfigurationChanges.GetLastChangeDateForModule(program), before, DateTime.Now);
            Assert.Equal(console, ConfigurationChanges.GetLastChangeDateForModule("esmui.exe"));
        }

        [Fact]
        public void StockExDecryptsWhatItEncryptedAndFailsOnAnotherPassPhrase()
        {
            string cipher = StockEx.SetData("sa password", Phrase, Salt, "SHA1", 5, Iv, 256);
            Assert.NotEqual("sa password", cipher);
            Assert.Equal("sa password", StockEx.GetData(cipher, Phrase, Salt, "SHA1", 5, Iv, 256));
            Assert.Equal("", StockEx.GetData(StockEx.SetData("", Phrase, Salt, "SHA1", 5, Iv, 256), Phrase, Salt, "SHA1", 5, Iv, 256));
            Assert.ThrowsAny<CryptographicException>(() => StockEx.GetData(cipher, "PASS_PHRASE_PLACEHOLDER", Salt, "SHA1", 5, Iv, 256));
        }

        [Fact]
        public void NormalOpTimeEncoderReadsAndWritesTheWeekMask()
        {
            NormalOpTimeEncoder encoder = new NormalOpTimeEncoder("1fe00,1fe00,1fe00,1fe00,1fe00,0,0,");
            Assert.True(encoder[0, 9]);
            Assert.True(encoder[4, 16]);
            Assert.False(encoder[0, 17]);
            Assert.False(encoder[5, 12]);
            encoder[6, 23] = true;
            encoder[0, 9] = false;
            Assert.Equal("1fc00,1fe00,1fe00,1fe00,1fe00,0,800000,", encoder.ToString());
            Assert.Equal("0,0,0,0,0,0,0,", new NormalOpTimeEncoder("").ToString());
        }

        [Fact]
        public void DataFolderComesFromCrmiiniWithTheHomeFolderExpanded()
        {
            // This overwrites the crmiini.xml that TempStore wrote. %HOME_FOLDER% expands to
            // HomeFolder, which is the directory of the selmcrmi assembly, not the temporary copy.
            File.WriteAllText(GlobalConfig.IniFile, @"<Initialization><DataFolder>%HOME_FOLDER%\Data</DataFolder></Initialization>");
            GlobalConfig config = new GlobalConfig();
            Assert.Equal(Path.Combine(config.HomeFolder, "Data"), config.DataFolder);
            Assert.Equal(Path.GetDirectoryName(typeof(GlobalConfig).Assembly.Location), config.HomeFolder);
        }

        [Fact]
        public void MailServerCursorIsSharedSoFailOverEnds()
        {
            File.WriteAllText(Path.Combine(Home, "Data", "alertingoptions.xml"),
                "<Store><Module name='Options'><Value name='WinEmailSubject'>s</Value></Module>" +
                "<Module name='MailServer'><Value name='ServerName'>a</Value></Module><Module name='MailServer'><Value name='ServerName'>b</Value></Module></Store>");
            // Each call uses a new AlertingOptions, yet the cursor moves from "a" to "b" and then
            // past the end, so the position is shared between instances. Move returns 1 while it
            // is on a server and 0 once it has passed the last one.
            Assert.Equal(1, new AlertingOptions().MoveFirstMailServer());
            Assert.Equal("a", new AlertingOptions().GetMailServerProperty("ServerName"));
            Assert.Equal(1, new AlertingOptions().MoveNextMailServer());
            Assert.Equal("b", new AlertingOptions().GetMailServerProperty("ServerName"));
            Assert.Equal(0, new AlertingOptions().MoveNextMailServer());
            // The Options module can still be read alongside the repeated MailServer modules.
            Assert.Equal("s", new AlertingOptions().GetProperty("WinEmailSubject"));
        }

        [Fact]
        public void ShippedTextsAreFoundByModuleAndFieldKeysIgnoreCase()
        {
            ResStrings strings = new ResStrings();
            strings.SetModule("monitor");
            // The arguments are given as "web1", "D:\\logs" but appear in the opposite order, so
            // the shipped format string places its second argument first.
            Assert.Equal("Cannot find folder D:\\logs on web1.", strings.GetFormatedString("ID_W3C_ERROR_FINDING", "web1", "D:\\logs"));
            Assert.Equal("", strings.GetString("ID_UNKNOWN"));
            // Field keys match regardless of case. "syslog" has six alert-level texts and
            // DESCRIPTION_ID has none, which gives an empty list.
            Assert.Equal(new FieldValuesInfo().GetTexts("EVENTS.PC_ALERT_LEVEL"), new FieldValuesInfo().GetTexts("events.pc_alert_level"));
            Assert.Equal(6, new FieldValuesInfo().GetTexts("syslog.PC_ALERT_LEVEL").Count);
            Assert.Empty(new FieldValuesInfo().GetTexts("events.DESCRIPTION_ID"));
            Settings settings = new Settings();
            settings.SetModule("maintenance");
            Assert.Equal("60", settings.GetString("CheckInterval"));
        }
    }
}
