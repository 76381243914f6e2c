using System;
using System.Collections.Generic;

namespace selmcrmi
{
    /// <summary>
    /// Alert templates and the mail servers to send them through (alertingoptions.xml: module
    /// "Options", then one module "MailServer" per server in fail-over order).
    /// </summary>
    public class AlertingOptions
    {
        /// <summary>
        /// The mail-server cursor is one per process: a sender that makes a new instance to move
        /// next goes on from the server it used last.
        /// </summary>
        private static int mailServer;

        private Dictionary<string, string> options = new Dictionary<string, string>();
        private List<Dictionary<string, string>> mailServers = new List<Dictionary<string, string>>();

        public AlertingOptions()
        {
            foreach (KeyValuePair<string, Dictionary<string, string>> module in Store.ReadModules("alertingoptions.xml"))
            {
                if (String.Equals(module.Key, "MailServer", StringComparison.OrdinalIgnoreCase))
                    mailServers.Add(module.Value);
                else if (String.Equals(module.Key, "Options", StringComparison.OrdinalIgnoreCase))
                    options = module.Value;
            }
        }

        /// <summary>
        /// An alerting option; "" when it is missing.
        /// </summary>
        public string GetProperty(string name)
        {
            string value;
            return options.TryGetValue(name, out value) ? value : "";
        }

        /// <summary>
        /// A property of the current mail server; "" when there is none.
        /// </summary>
        public string GetMailServerProperty(string name)
        {
            string value;
            if (mailServer < mailServers.Count && mailServers[mailServer].TryGetValue(name, out value))
                return value;
            return "";
        }

        /// <summary>
        /// Goes to the first mail server; 0 when there is none.
        /// </summary>
        public int MoveFirstMailServer()
        {
            mailServer = 0;
            return mailServers.Count > 0 ? 1 : 0;
        }

        /// <summary>
        /// Goes to the next mail server; 0 past the last one.
        /// </summary>
        public int MoveNextMailServer()
        {
            if (mailServer < mailServers.Count)
                mailServer++;
            return mailServer < mailServers.Count ? 1 : 0;
        }

        /// <summary>
        /// Saves the given alerting options and properties of the first mail server (the others
        /// stay) and records the change.
        /// </summary>
        public void Save(IDictionary<string, string> options, IDictionary<string, string> mailServer)
        {
            Store.WriteValues("alertingoptions.xml", "Options", options);
            Store.WriteValues("alertingoptions.xml", "MailServer", mailServer);
            ConfigurationChanges.UpdateLastChangeDateForModule();
        }
    }
}
