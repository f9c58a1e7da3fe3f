/*
 * Prints the general ESPA settings as label/value rows in a table without a column header. Each
 * EspaConfig element yields a fixed sequence of rows: plan number display, text rule, interface
 * monitoring, missing acknowledgement, leading zeros, pause between messages, address and
 * master/slave role. Labels and yes/no words go through the localized text lookup.
 */
using EspaProgWin.DataClasses;

namespace EspaProgWin.Printing
{
    public class EspaConfigReportMaker : IReportMaker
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
            EspaConfig ec = _element as EspaConfig;

            if (ec != null)
            {
                // Here str holds a lookup key that the next line translates; every later
                // assignment stores text that is already translated.
                string str = ec.ShowPlannumber ? "Anzeigen der Plannummer" : "Anzeigen von Gruppe / Melder";

                _str.XmlAppendFormat("<r> <c>{0}</c> <c>{1}</c> </r>", _Text("Plannummernanzeige"), _Text(str));
                // The text rule is wrapped in quotes, so an empty or space-only rule still shows
                // in the report.
                _str.XmlAppendFormat("<r> <c>{0}</c> <c>\"{1}\"</c> </r>", _Text("Text-Regel"), ec.DefaultTextRule);

                // With monitoring on, the timeout is divided by 1000 for display in seconds. For
                // example, 5000 shows as "Ja (5 Sekunden)", with both words localized.
                if( ec.MonitorOutputInterface)
                str = _Text("Ja") + string.Format(" ({0} {1})", ec.EspaComTimeout / 1000, _Text("Sekunden"));
                else
                    str = _Text("Nein");
                _str.XmlAppendFormat("<r> <c>{0}</c> <c>{1}</c> </r>", _Text("ESPA Überwachung einschalten"), str);

                str = ec.EspaWithoutAck ? _Text("Ja") : _Text("Nein");
                _str.XmlAppendFormat("<r> <c>{0}</c> <c>{1}</c> </r>", _Text("Die ESPA-Gegenstelle sendet kein ACK"), str);

                str = ec.LeadingZeros ? _Text("Ja") : _Text("Nein");
                _str.XmlAppendFormat("<r> <c>{0}</c> <c>{1}</c> </r>", _Text("Objekt-Text wird mit Vornullen generiert"), str);

                str = string.Format("{0} {1}", ec.MessagePause, _Text("Millisekunden"));
                _str.XmlAppendFormat("<r> <c>{0}</c> <c>{1}</c> </r>", _Text("Wartezeit zwischen versandten Pagermeldeungen"), str);

                _str.XmlAppendFormat("<r> <c>{0}</c> <c>{1}</c> </r>", _Text("ESPA Adresse"), ec.EspaAdress);

                str = ec.EspaSlave ? _Text("Verhalten als Slave") : _Text("Verhalten als Master");
                _str.XmlAppendFormat("<r> <c>{0}</c> <c>{1}</c> </r>", _Text("Master / Slave Verhalten"), str);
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
