/*
 * Prints each pager group as a block of rows: the group name sits in the first column of the first
 * row, each pager gets a row with its name and phone number, and a blank row follows each group.
 */
using System.Linq;

using EspaProgWin.DataClasses;

namespace EspaProgWin.Printing
{
    public class PagerGroupReportMaker : IReportMaker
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
            PagerGroup group = _element as PagerGroup;
            if (group != null)
            {
                string label = group.GroupName;

                foreach (Pager p in group.Pagers)
                {
                    _str.XmlAppendFormat(@"
                    <r>
                        <ch>{0}</ch> <c>{1} ({2})</c>
                    </r>
                    ", label, p.PagerName, p.PagerPhoneNumber);

                    // Clearing the label leaves the first column empty for the remaining pagers; a
                    // group with no pagers prints only the blank row, without its name.
                    label = "";
                }

                _str.Append("<r><c/><c/></r>");
            }
        }

        public void FinishReport(Reports.XmlStringBuilder _str)
        {
            _str.XmlAppendFormat("</t>");
        }
    }
}
