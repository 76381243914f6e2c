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
        /// <summary>
        /// The rules of the scanning profiles (rules.xml).
        /// </summary>
        public class RulesManager
        {
            private const string RulesFile = "rules.xml";

            /// <summary>
            /// The rules of a profile, in stored order.
            /// </summary>
            public List<Rule> GetRules(int profileId)
            {
                return Store.ReadList<Rule>(RulesFile).FindAll(delegate(Rule r) { return r.ProfileId == profileId; });
            }

            /// <summary>
            /// Stores a new rule under the next free id, which is also set on the given object.
            /// </summary>
            public void AddRule(Rule rule)
            {
                Store.Add(RulesFile, rule);
            }
        }

        /// <summary>
        /// A rule: the logs it watches, its condition as entered (Tag) and the filter built from it.
        /// </summary>
        public class Rule : IStored
        {
            public int Id { get; set; }
            public int ProfileId { get; set; }
            public string Name { get; set; }
            /// <summary>The action profile of the events it matches (their classification).</summary>
            public int ActionProfileId { get; set; }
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
