/*
 * Lists pagers in a two-column table with localized name and target headers. StartReport opens it,
 * ReportElement adds a row with name and phone number for each Pager and ignores any other object,
 * and FinishReport closes the table.
 */
using EspaProgWin.DataClasses;

namespace EspaProgWin.Printing
{
    public class PagerReportMaker : IReportMaker
    {
        public void StartReport(Reports.XmlStringBuilder _str, string _title, int _elementCount)
        {
            _str.XmlAppendFormat(@"
                <p/><p/>
                <h>{0} ({1})</h>
                <t showBorder='false'>
                ", _title, _elementCount);

            _str.XmlAppendFormat("<h> <ch>{0}</ch> <ch>{1}</ch> </h>", 
                _Text("Receiver name"),
                _Text("Receiver target"));
        }

        public void ReportElement(Reports.XmlStringBuilder _str, object _element)
        {
            Pager p = _element as Pager;
            if (p != null)
            {
                // The phone number fills the target column; both values are inserted as stored,
                // without text lookup.
                _str.XmlAppendFormat(@"
                <r>
                    <c>{0}</c> <c>{1}</c>
                </r>
                ",
                p.PagerName,
                p.PagerPhoneNumber);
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
