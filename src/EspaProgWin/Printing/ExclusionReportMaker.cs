/*
 * Prints exclusion rules in a borderless table without a column header. Each RuleExclusion gets a
 * header row with its name, followed by detail rows that RuleDisplayHelper builds and
 * ReportDetailsHelper writes; other objects produce nothing.
 */
using EspaProgWin.Support;
using EspaProgWin.DataClasses;

namespace EspaProgWin.Printing
{
    public class ExclusionReportMaker : IReportMaker
    {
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
            RuleExclusion rule = _element as RuleExclusion;

            if (rule != null)
            {
                EventCodeString eventCode = new EventCodeString(rule.EventEnumCode);

                // The rule name gets a header row of its own, so each rule starts a new block
                // within the shared table.
                _str.XmlAppendFormat("<h> <ch>{0}</ch> <c/> </h>", rule.Name);
                var details = RuleDisplayHelper.RuleToDetailsList(rule, true);
                ReportDetailsHelper.ReportElementDetails(_str, details);
            }
        }

        public void FinishReport(Reports.XmlStringBuilder _str)
        {
            _str.XmlAppendFormat("</t>");
        }


        private static string _Text(string key)
        {
            return MainWindow._Text(key);
        }
    }
}
