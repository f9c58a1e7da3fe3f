/*
 * Builds the output-protocol section of a printed report as XML markup appended to a
 * caller-supplied builder. Calls must run in order: StartReport writes a heading with the title
 * and element count and opens a borderless table, ReportElement adds rows for each element, and
 * FinishReport closes the table. For each EspaConfig element, a list of label/value details is
 * filled by a helper chosen from its OutputProtocolCode and then handed to ReportDetailsHelper.
 * Serial-based protocols read port settings from the port config given to the constructor.
 * Network-based protocols read the client IP config from the element itself.
 */
using System.Collections.Generic;

using EspaProgWin.Support;
using EspaProgWin.DataClasses;

namespace EspaProgWin.Printing
{
    public class OutputProtocolReportMaker : IReportMaker
    {
        private Reports.XmlStringBuilder m_str;
        /// <summary>
        /// One port config is shared by every element. The ESPA 444, CSDL, modem and SMS sections
        /// all read their serial settings and own address from here, not from the element.
        /// </summary>
        private BMZ_ESPA_PortConfig m_portConfig;

        public OutputProtocolReportMaker(BMZ_ESPA_PortConfig _portConfig)
        {
            m_portConfig = _portConfig;
        }

        public void StartReport(Reports.XmlStringBuilder _str, string _title, int _elementCount)
        {
            // The table opened here stays open until FinishReport appends the closing tag, so
            // every row written by ReportElement lands inside it.
            _str.XmlAppendFormat(@"
                <p/><p/>
                <h>{0} ({1})</h>
                <t showBorder='false'>
                ", _title, _elementCount);
        }

        public void ReportElement(Reports.XmlStringBuilder _str, object _element)
        {
            m_str = _str;       // for the handlers

            // Elements that are null or not an EspaConfig fail this cast and add nothing to the
            // report.
            EspaConfig config = _element as EspaConfig;

            if (config != null)
            {
                Details details = new Details();

                // add details
                details.Add("Protocol", DataDisplayHelper.OutputProtocolToString(config.OutputProtocolCode));

                // Each case appends protocol-specific details after the Protocol entry. The
                // default case writes a single-cell row and returns before ReportElementDetails,
                // so for an unknown code the Protocol detail added above is never printed.
                switch (config.OutputProtocolCode)
                {
                    case ProtocolVersion.Version_CSDL:
                        ReportCsdlConfig(details, config);
                        break;

                    case ProtocolVersion.Version_ESPAX:
                        ReportEspaXConfig(details, config);
                        break;

                    case ProtocolVersion.Version_MODEM:
                        ReportModemPrinterConfig(details, config);
                        break;

                    case ProtocolVersion.Version_SMS:
                        ReportSmsConfig(details, config);
                        break;

                    case ProtocolVersion.Version_MAIL:
                        ReportSmtpMailConfig(details, config);
                        break;

                    case ProtocolVersion.Version_SOS_Access_II:
                        ReportSosAccessConfig(details, config);
                        break;

                    case ProtocolVersion.Version444:
                        ReportEspa444Config(details, config);
                        break;

                    default:
                        _str.XmlAppendFormat("<r> <c>{0}</c> </r>", (multiLanguage._Text)"Kein Ausgabeprotokoll definiert!");
                        return;
                }

                ReportDetailsHelper.ReportElementDetails(_str, details);
            }
        }

        private void ReportEspa444Config(Details details, EspaConfig config)
        {
            details.AddRange(DataDisplayHelper.SerialPortConfigToDetails(m_portConfig));
            // The own address comes from the shared port config, while the ESPA address comes from
            // the element, so two elements on the same port show the same own address.
            details.Add("Eigene Adresse", m_portConfig.PortAdress.ToString());
            details.Add("ESPA Adresse", config.EspaAdress.ToString());

            string str;

            if (config.MonitorOutputInterface)
            {
                // The timeout is divided by 1000 to show seconds. For example, an EspaComTimeout
                // of 30000 prints as "(30" followed by the seconds label and ")". The timeout is
                // shown only when monitoring is on.
                str = (multiLanguage._Text)"Ja" + string.Format(" ({0} {1})", config.EspaComTimeout / 1000, (multiLanguage._Text)"Sekunden");
            }
            else
            {
                str = (multiLanguage._Text)"Nein";
            }

            details.Add("ESPA Überwachung einschalten", str);
            details.AddBool("Die ESPA-Gegenstelle sendet kein ACK", config.EspaWithoutAck);
            details.Add("Verwende Sonderversion", new SonderversionString(config.Sonderversion).ToString());

            // The slave flag selects one of two fixed labels, so this detail is always present for
            // ESPA 444.
            details.Add("Master / Slave Verhalten", config.EspaSlave ?
                (multiLanguage._Text)"Verhalten als Slave" :
                (multiLanguage._Text)"Verhalten als Master");
        }

        /// <summary>
        /// CSDL shows only the serial port settings and has no protocol-specific fields.
        /// </summary>
        private void ReportCsdlConfig(Details details, EspaConfig config)
        {
            details.AddRange(DataDisplayHelper.SerialPortConfigToDetails(m_portConfig));
        }

        private void ReportEspaXConfig(Details details, EspaConfig config)
        {
            // The network details come from the element's client IP config and are listed before
            // the server fields.
            details.AddRange(DataDisplayHelper.IPConfigToDetails(config.ClientIPConfig));

            details.Add("Server", config.EspaXConfig.Address);
            details.Add("Port", config.EspaXConfig.Port.ToString());
            details.Add("Username", config.EspaXConfig.Username);
            details.Add("Password", config.EspaXConfig.Password);
        }

        private void ReportModemPrinterConfig(Details details, EspaConfig config)
        {
            details.AddRange(DataDisplayHelper.SerialPortConfigToDetails(m_portConfig));

            details.Add("Dial Prefix", config.ModemPrinterConfig.ModemDialPrefix);
            details.Add("Init Sequence", config.ModemPrinterConfig.ModemInitSequence);
            details.Add("Printer ctrl after connect", config.ModemPrinterConfig.PrinterControlAfterConnect);
            details.Add("Printer ctrl after message", config.ModemPrinterConfig.PrinterControlAfterMessage);
            details.Add("Printer ctrl before disconnect", config.ModemPrinterConfig.PrinterControlBeforeDisconnect);
            details.Add("Printer ctrl before message", config.ModemPrinterConfig.PrinterControlBeforeMessage);

        }

        private void ReportSmsConfig(Details details, EspaConfig config)
        {
            details.AddRange(DataDisplayHelper.SerialPortConfigToDetails(m_portConfig));

            details.Add("Init sequence", config.SMSConfig.GSMModemInitSequence);
            details.Add("PIN", config.SMSConfig.PIN);
            details.Add("Service number (SMSC)", config.SMSConfig.ServiceNumber);

            details.AddBool("Suppress GSM fault message", config.SMSConfig.SuppressGsmFaultMessage);

        }

        private void ReportSmtpMailConfig(Details details, EspaConfig config)
        {
            details.AddRange(DataDisplayHelper.IPConfigToDetails(config.ClientIPConfig));

            // Authentication is stored as a number. Any nonzero value prints as enabled, and 0
            // prints as disabled.
            details.AddBool("Use Authentication", config.SMTPConfig.Authentication != 0);
            details.Add("User name", config.SMTPConfig.Username);
            details.Add("Password", config.SMTPConfig.Password);
            details.Add("Server", config.SMTPConfig.Server);
            details.Add("Port", config.SMTPConfig.Port.ToString());
            details.Add("Sender Address", config.SMTPConfig.Sender);
        }

        private void ReportSosAccessConfig(Details details, EspaConfig config)
        {
            details.AddRange(DataDisplayHelper.IPConfigToDetails(config.ClientIPConfig));

            details.Add("Server", config.SOSAccessConfig.Address);
            details.Add("Port", config.SOSAccessConfig.Port.ToString());
            details.Add("Authentication password", config.SOSAccessConfig.Password);
            // The interval is printed as its raw number, with no unit added.
            details.Add("Heartbeat interval", config.SOSAccessConfig.Interval.ToString());
            details.Add("Transmitter type", config.SOSAccessConfig.TransmitterType);
            details.Add("Transmitter code", config.SOSAccessConfig.TransmitterCode);
            details.Add("Ereigniscode", config.SOSAccessConfig.EventCode);
        }

        public void FinishReport(Reports.XmlStringBuilder _str)
        {
            // This closes the table opened in StartReport. It must follow StartReport exactly
            // once, or the markup is left unbalanced.
            _str.XmlAppendFormat("</t>");
        }
    }
}
