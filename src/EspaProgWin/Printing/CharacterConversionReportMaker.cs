/*
 * Renders character conversions as a two-column table. StartReport writes the title with the
 * element count, opens a borderless table and adds the Unicode/output header row. ReportElement
 * adds one row per conversion, and FinishReport closes the table, so the three calls must run in
 * that order.
 */
using EspaProgWin.DataClasses;

namespace EspaProgWin.Printing
{
    public class CharacterConversionReportMaker : IReportMaker
    {
        public void StartReport(Reports.XmlStringBuilder _str, string _title, int _elementCount)
        {
            _str.XmlAppendFormat(@"
                <p/><p/>
                <h>{0} ({1})</h>
                <t showBorder='false'>
                ", _title, _elementCount);

            _str.XmlAppendFormat("<h> <ch>{0}</ch> <ch>{1}</ch> </h>",
                _Text("Unicode"),
                _Text("Ausgabe"));
        }

        public void ReportElement(Reports.XmlStringBuilder _str, object _element)
        {
            CharacterConversion conv = _element as CharacterConversion;
            if (conv != null)
            {
                // The left cell shows the Unicode character and its code as four hex digits; the
                // right shows the output byte as a character, in decimal and in hex. For example,
                // 'Ä' mapped to 65 prints as 'Ä' (0x00C4) and 'A' (65 / 0x41).
                _str.XmlAppendFormat(@"
                <r>
                    <c>'{0}' (0x{1:X4})</c> <c>'{2}' ({3} / 0x{3:X2})</c>
                </r>
                ",
                conv.OriginalCharacter, (ushort)conv.OriginalCharacter,
                (char)conv.ConvertedCharacterByteValue, conv.ConvertedCharacterByteValue);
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
