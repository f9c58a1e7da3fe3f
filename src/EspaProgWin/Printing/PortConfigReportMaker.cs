/*
 * Builds the report section for one serial port configuration. StartReport writes a heading with
 * the title and element count and opens a borderless table. ReportElement adds one two-column row
 * per setting, with each label passed through the main window's text lookup. FinishReport closes
 * the table.
 */
using EspaProgWin.DataClasses;
using EspaProgWin.Support;

namespace EspaProgWin.Printing
{
    public class PortConfigReportMaker : IReportMaker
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
            // The "as" cast gives null for any other type, so such elements add no rows at all.
            BMZ_ESPA_PortConfig portConfig = _element as BMZ_ESPA_PortConfig;
            if (portConfig != null)
            {
                _str.XmlAppendFormat(@"<r> <c>{0}</c> <c>{1}</c> </r>", _Text("Eigene Adresse"), portConfig.PortAdress);
                _str.XmlAppendFormat(@"<r> <c>{0}</c> <c>{1}</c> </r>", _Text("Baudrate"), portConfig.Baudrate);
                _str.XmlAppendFormat(@"<r> <c>{0}</c> <c>{1}</c> </r>", _Text("Datenbits"), portConfig.DataBits);
                string resultString;
                // Parity is shown as a translated word, and any value not listed here prints an
                // untranslated "?".
                switch (portConfig.Parity)
                {
                    case ParityBits.even: resultString = _Text("Gerade"); break;
                    case ParityBits.odd: resultString = _Text("Ungerade"); break;
                    case ParityBits.none: resultString = _Text("Keine"); break;
                    case ParityBits.zero: resultString = _Text("Null"); break;
                    case ParityBits.one: resultString = _Text("Eins"); break;
                    default: resultString = "?"; break;
                }
                _str.XmlAppendFormat(@"<r> <c>{0}</c> <c>{1}</c> </r>", _Text("Parität"), resultString);

                // Stop bits are printed as plain numbers without translation, so onePointFive
                // appears as "1.5".
                switch (portConfig.StopBit)
                {
                    case StopBits.one: resultString = "1"; break;
                    case StopBits.onePointFive: resultString = "1.5"; break;
                    case StopBits.two: resultString = "2"; break;
                    default: resultString = "?"; break;
                }
                _str.XmlAppendFormat(@"<r> <c>{0}</c> <c>{1}</c> </r>", _Text("Stoppbits"), resultString);
            }
        }

        public void FinishReport(Reports.XmlStringBuilder _str)
        {
            // This closes the table opened in StartReport, so it must follow that call for the
            // same section.
            _str.XmlAppendFormat(@"</t>");
        }

        static string _Text(string key)
        {
            return MainWindow._Text(key);
        }
    }
}
