/*
 * Writes the report section for rules, using the same heading and table framing as the other
 * report makers. Each rule gets a header row with its name, then its details and the names of any
 * exclusions that refer to it. ReportDetailsHelper turns all of these into rows. The exclusion
 * list is given once at construction and searched again for every rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EspaProgWin.DataClasses;
using EspaProgWin.Support;

namespace EspaProgWin.Printing
{
    public class RuleReportMaker : IReportMaker
    {
        List<RuleExclusion> m_exclusions;
        public RuleReportMaker(List<RuleExclusion> _exclusions)
        {
            m_exclusions = _exclusions;
        }

        public void StartReport(Reports.XmlStringBuilder _str, string _title, int _elementCount)
        {
            _str.XmlAppendFormat(@"
                <p/><p/>
                <h>{0} ({1})</h>
                <t showBorder='false'>
                ", _title, _elementCount);
        }

        public void ReportElement(Reports.XmlStringBuilder _str, object _element)
        {
            Rule rule = _element as Rule;
            if (rule != null)
            {
                EventCodeString eventString = new EventCodeString(rule.EventEnumCode);
                _str.XmlAppendFormat(@"<h> <ch>{0}</ch> <c/> </h>", rule.Name);

                Details ruleDetailsList = RuleDisplayHelper.RuleToDetailsList(rule, false);

                // Exclusions are matched to the rule with == on ReferenceRule.
                List<RuleExclusion> exclusions = m_exclusions.FindAll(exclusion => exclusion.ReferenceRule == rule);
                if(exclusions.Count > 0)
                {
                    // The label carries the count and sits beside the first exclusion's name only.
                    // With three exclusions, "Regelausnahmen (3)" heads the first row and two rows
                    // with empty keys follow. DontTranslateKey keeps the already translated,
                    // count-bearing label unchanged.
                    string exclusionsNumString = string.Format("{0} ({1})", (multiLanguage._Text)"Regelausnahmen", exclusions.Count);
                    ruleDetailsList.Add(exclusionsNumString, exclusions[0].Name, Details.Options.DontTranslateKey);
                    // FindAll returned a new list, so removing the first entry here leaves
                    // m_exclusions intact for later rules.
                    exclusions.RemoveAt(0);
                    exclusions.ForEach(exclusion => ruleDetailsList.Add("", exclusion.Name));
                }
                ReportDetailsHelper.ReportElementDetails(_str, ruleDetailsList);
            }
        }

        public void FinishReport(Reports.XmlStringBuilder _str)
        {
            _str.XmlAppendFormat(@"</t>");
        }

        static string _Text(string key)
        {   
            return MainWindow._Text(key);
        }
    }
}
