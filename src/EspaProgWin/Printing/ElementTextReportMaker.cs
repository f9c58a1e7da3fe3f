/*
 * Lists element texts in a table headed by event code, device type, group, detector and text.
 * StartReport opens it, ReportElement adds a row for each ElementText and skips any other object,
 * and FinishReport closes the table.
 */
using EspaProgWin.DataClasses;

namespace EspaProgWin.Printing
{
    public class ElementTextReportMaker : IReportMaker
    {
        public void StartReport(Reports.XmlStringBuilder _str, string _title, int _elementCount)
        {
            _str.XmlAppendFormat(@"
                <p/><p/>
                <h>{0} ({1})</h>
                <t showBorder='false'>
                ", _title, _elementCount);

            _str.XmlAppendFormat("<h> <ch>{0}</ch> <ch>{1}</ch> <ch>{2}</ch> <ch>{3}</ch> <ch>{4}</ch> </h>",
                _Text("Ereigniscode"),
                _Text("DeviceType"),
                _Text("Gruppe"),
                _Text("Melder"),
                _Text("Elementtext"));
        }

        public void ReportElement(Reports.XmlStringBuilder _str, object _element)
        {
            ElementText et = _element as ElementText;
            if (et != null)
            {
                // Event code and device type are not printed raw: each value's ToString output is
                // passed as the key to the localized text lookup.
                _str.XmlAppendFormat("<r> <c>{0}</c> <c>{1}</c> <c>{3}</c> <c>{4}</c> <c>{5}</c> </r>",
                    _Text(et.EventCode.ToString()),
                    _Text(et.DeviceType.ToString()),
                    et.Panel,
                    et.Zone,
                    et.Detectror,
                    et.Text);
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
