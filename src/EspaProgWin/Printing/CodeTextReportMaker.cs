/*
 * Lists event codes with their texts in a two-column table: StartReport opens the titled table
 * with localized headers, ReportElement writes one row for each SysText and ignores any other
 * object, and FinishReport closes the table.
 */
using EspaProgWin.DataClasses;

namespace EspaProgWin.Printing
{
    public class CodeTextReportMaker : IReportMaker
    {
        public void StartReport(Reports.XmlStringBuilder _str, string _title, int _elementCount)
        {
            _str.XmlAppendFormat(@"
            <p/><p/>
            <h>{0} ({1})</h>
            <t showBorder='false'>
            ", _title, _elementCount);

            _str.XmlAppendFormat("<h> <ch>{0}</ch> <ch>{1}</ch> </h>",
                (multiLanguage._Text)"Ereigniscode",
                (multiLanguage._Text)"Ereignistext");
        }

        public void ReportElement(Reports.XmlStringBuilder _str, object _element)
        {
            SysText st = _element as SysText;
            if (st != null)
            {
                // The event code is turned into a string and cast to multiLanguage._Text, while
                // the stored text is inserted as it is.
                _str.XmlAppendFormat("<r> <c>{0}</c> <c>{1}</c> </r>", 
                    (multiLanguage._Text)st.EventCode.ToString(),
                    st.Text);
            }
        }

        public void FinishReport(Reports.XmlStringBuilder _str)
        {
            _str.XmlAppendFormat("</t>");
        }
    }
}
