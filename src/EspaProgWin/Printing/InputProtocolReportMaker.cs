/*
 * Prints the input-side protocol settings of one port. The constructor takes the protocol
 * selector, the protocol-specific provider and the port configuration. For an EspaConfig element,
 * ReportElement gathers the protocol name, the optional own address, the serial port parameters
 * and every supported input setting into one Details list, then hands it to ReportDetailsHelper.
 * Input setting values come from the element's extended configuration bits; the address and serial
 * parameters come from the port configuration.
 */
using System.Collections.Generic;
using System.Linq;

using EspaProgWin.Support;
using EspaProgWin.DataClasses;
using EspaProgWin.Protocol;
using EspaProgWin.Protocol.Settings.InputSettings;
using EspaProgWin.KdfInterpreter;

namespace EspaProgWin.Printing
{
    class InputProtocolReportMaker : IReportMaker
    {
        private Reports.XmlStringBuilder m_str;
        /// <summary>
        /// Source of the own address and serial parameters; it is fixed at construction, so one
        /// instance describes one port.
        /// </summary>
        private BMZ_ESPA_PortConfig m_portConfig;
        private IProtocolDataSelector m_protocolDataSelector;
        private IProtocolSpecificDataProvider m_protocolDataProvider;

        public InputProtocolReportMaker(IProtocolDataSelector _protocolDataSelector, IProtocolSpecificDataProvider _protocolDataProvider, BMZ_ESPA_PortConfig _portConfig)
        {
            m_portConfig = _portConfig;
            m_protocolDataSelector = _protocolDataSelector;
            m_protocolDataProvider = _protocolDataProvider;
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
            m_str = _str;

            if (config != null)
            {
                Details details = new Details();

                // add details
                details.Add("Protocol", m_protocolDataSelector.ProtocolString);

                // conditional port address must only be displayed for those protocols that need them
                if (m_protocolDataProvider.ProtocolNeedsAddress)
                {
                    details.Add("Eigene Adresse", m_portConfig.PortAdress.ToString());
                }

                details.AddRange(DataDisplayHelper.SerialPortConfigToDetails(m_portConfig));

                // we take our definitions
                List<InputSettingsDefinition> settings = m_protocolDataProvider.GetSupportedInputSettings();

                // read all values from the config
                KdfHelper.ReadInputSettings(settings, ref config.ExtendedConfigBits.TkdAllgemein);

                // and add them to our details element
                details.AddRange(DataDisplayHelper.InputSettingsToDetails(settings));

                // add further report elements for KDF input settings
                ReportDetailsHelper.ReportElementDetails(_str, details);
            }
        }

        public void FinishReport(Reports.XmlStringBuilder _str)
        {
            _str.XmlAppendFormat("</t>");
        }
    }
}
