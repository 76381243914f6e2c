using System;
using System.IO;
using System.Xml.Serialization;

namespace ScanningProfiles
{
    /// <summary>
    /// Base of the conditions of a rule as the user entered them; they are kept as XML in the
    /// rule's Tag.
    /// </summary>
    public class RuleCondition
    {
        /// <summary>
        /// The condition as XML of the given type (its own type, e.g. WindowsRuleCondition).
        /// </summary>
        public static string Serialize(RuleCondition condition, Type type)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(type).Serialize(writer, condition);
                return writer.ToString();
            }
        }
    }
}
