/*
 * Turns two named text lists into code and text pairs for syslog facilities and severities; each
 * text's position in the list from FieldValuesInfo.GetTexts becomes its code. Every call builds a
 * fresh list and caches nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace selmcrmi.SyslogInfo
{
    /// <summary>
    /// Syslog facilities and severities with their display texts (the SYSLOGINFO.FACILITY and
    /// SYSLOGINFO.SEVERITY lists of fieldvalues.xml, where the position is the code).
    /// </summary>
    public class SyslogInfoManager
    {
        public List<FacilityData> LoadFacilityData()
        {
            List<FacilityData> facilities = new List<FacilityData>();
            ArrayList texts = new FieldValuesInfo().GetTexts("SYSLOGINFO.FACILITY");
            for (int i = 0; i < texts.Count; i++)
            {
                FacilityData data = new FacilityData();
                // The index is the code, so the third text gets Value 2; reordering or removing a
                // stored entry shifts every later code.
                data.Value = i;
                // The cast throws InvalidCastException if an entry is not a string.
                data.DisplayValue = (string)texts[i];
                facilities.Add(data);
            }
            return facilities;
        }

        public List<SeverityData> LoadSeverityData()
        {
            List<SeverityData> severities = new List<SeverityData>();
            ArrayList texts = new FieldValuesInfo().GetTexts("SYSLOGINFO.SEVERITY");
            for (int i = 0; i < texts.Count; i++)
            {
                SeverityData data = new SeverityData();
                // Severity codes follow the same rule as facility codes: position is value.
                data.Value = i;
                data.DisplayValue = (string)texts[i];
                severities.Add(data);
            }
            return severities;
        }
    }

    public class FacilityData
    {
        public int Value;
        public string DisplayValue;
    }

    public class SeverityData
    {
        public int Value;
        public string DisplayValue;
    }
}
