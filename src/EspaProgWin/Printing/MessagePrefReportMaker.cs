/*
 * Prints message preferences of an EspaConfig as detail rows in a borderless table.
 * DataDisplayHelper builds the rows using the protocol-specific provider given to the constructor,
 * and elements of other types add nothing.
 */
using EspaProgWin.Support;
using EspaProgWin.DataClasses;
using EspaProgWin.Protocol;

namespace EspaProgWin.Printing
{
    public class MessagePrefReportMaker : IReportMaker
    {
        /// <summary>
        /// Kept for the lifetime of the report maker and passed to every
        /// MessagePreferencesToDetails call, so the rows follow the protocol chosen at
        /// construction.
        /// </summary>
        private IProtocolSpecificDataProvider m_protcolData;

        public MessagePrefReportMaker(IProtocolSpecificDataProvider _protcolData)
        {
            m_protcolData = _protcolData;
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
            EspaConfig config = _element as EspaConfig;

            if (config != null)
            {
                Details details = DataDisplayHelper.MessagePreferencesToDetails(config, m_protcolData);

                // add details
                ReportDetailsHelper.ReportElementDetails(_str, details);
            }
        }

        public void FinishReport(Reports.XmlStringBuilder _str)
        {
            _str.XmlAppendFormat("</t>");
        }
    }
}
