using System;

namespace LANDETRO.SEC.WinNTCollector
{
    /// <summary>
    /// This class contains all the tags, names, and predefined values used when performing operation within the plugin
    /// </summary>
    public class Constants
    {
        //number of events to fetch every turn
        public const uint NUMBER_OF_COLLECTED_EVENTS_PER_TURN = 1000;

        public const string SCAN_STATE_TAG = "SCAN_STATE";
        //default value used to initiate the parameter
        public const uint DEFAULT_LAST_SCANNED_EVENT_TIME = 0;

        /// <summary>
        /// Indexes of the lines in the saved scan state; they start at zero and each must stay
        /// distinct.
        /// </summary>
        public const UInt64 LAST_SCANNED_EVENT_TIME_LINE = 0x00000000;
        public const UInt64 TOTAL_EVENTS_NO_LINE = 0x00000001;
        public const UInt64 IGNORED_EVENTS_NO_LINE = 0x00000002;
        /// <summary>
        /// Scan status flags. They reuse the values 1 and 2 from the line indexes above, so the two
        /// sets must not be mixed.
        /// </summary>
        public const UInt64 ARCHIVE_ALL_SCAN_PENDING = 0x00000001;
        public const UInt64 PROCESSING_DONE = 0x00000002;
        /// <summary>
        /// The high bit is set, so this never equals either status flag.
        /// </summary>
        public const UInt64 EXTRACTOR_FAILED = 0x80004005;

        /// <summary>
        /// Separator placed between queued messages; it includes a newline.
        /// </summary>
        public const string MESSAGE_SEPARATOR = "@~\n";
        public const string ALERT_START_TAG = "<alert";
        public const string MONITOR_START_TAG = "<monitor";
        public const string ALERT_EMAIL_TAG = "<alert type=\"email\">";
        public const string ALERT_SMS_TAG = "<alert type=\"sms\">";
        public const string ALERT_NET_TAG = "<alert type=\"network\">";
    }
}
