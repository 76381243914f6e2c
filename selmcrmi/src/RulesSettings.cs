using System;
using System.Collections.Generic;

namespace selmcrmi
{
    /// <summary>
    /// Scanning rules. A class, not a namespace: its callers name its types through
    /// "using selmcrmi;" as RulesSettings.X.
    /// </summary>
    public class RulesSettings
    {
        public class RulesManager
        {
        }

        /// <summary>
        /// A rule: the logs it watches, its condition as entered (Tag) and the filter built from it.
        /// </summary>
        public class Rule
        {
            public List<int> EventsLogs { get; set; }
            public string Tag { get; set; }
            public RuleType Type { get; set; }
            public FiltersSettings.Filter Filter { get; set; }
            public int FilterId { get; set; }

            public Rule()
            {
                EventsLogs = new List<int>();
            }
        }

        public enum RuleType
        {
            WindowsEvents = 0
        }
    }
}
