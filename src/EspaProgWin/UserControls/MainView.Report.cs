/*
 * Builds the configuration report as text. Each part of the current configuration is handed to
 * ReportHelper together with a matching report maker, between StartReport and FinishReport.
 * Sections appear in the order of the calls: single objects go through ReportElement, lists
 * through ReportElements. Captions are passed through MainWindow._Text.
 */
using EspaProgWin.Printing;

namespace EspaProgWin.UserControls
{
    public partial class MainView
    {
        /// <summary>
        /// Erzeugt den Report (XML) der Konfiguration mit je einem Abschnitt für Einstellungen, Protokolle,
        /// Schnittstellen, Regeln, Ausnahmen, Empfänger, Empfängergruppen, Element- und Codetexte und Zeichenkonvertierung.
        /// </summary>
        public string CreateReport(string _caption)
        {
            // The makers read the fields of the current view, so the report shows whatever was
            // last loaded, imported or edited.
            ReportHelper report = new ReportHelper();
            report.StartReport(_caption);
            report.ReportElement(MainWindow._Text("ESPA Einstellungen"), espaConfig, new EspaConfigReportMaker());
            report.ReportElement(MainWindow._Text("Meldungseinstellungen"), espaConfig, new MessagePrefReportMaker(m_protocolDataProvider));
            report.ReportElement(MainWindow._Text("Eingangsprotokoll"), espaConfig, new InputProtocolReportMaker(m_protocolDataSelector, m_protocolDataProvider, m_bmzPortConfig));
            report.ReportElement(MainWindow._Text("Ausgangsprotokoll"), espaConfig, new OutputProtocolReportMaker(m_espaPortConfig));
            report.ReportElement(MainWindow._Text("BMZ-Schnittstelle"), m_bmzPortConfig, new PortConfigReportMaker());
            report.ReportElement(MainWindow._Text("ESPA-Schnittstelle"), m_espaPortConfig, new PortConfigReportMaker());
            // The rule maker is also given the exclusion list, so both come from the same
            // configuration. Every list section passes true as the last argument.
            report.ReportElements(MainWindow._Text("Regeln"), m_rules, new RuleReportMaker(m_exclusions), true);
            report.ReportElements(MainWindow._Text("Ausnahmen"), m_exclusions, new ExclusionReportMaker(), true);
            report.ReportElements(MainWindow._Text("Empfänger"), m_pagers, new PagerReportMaker(), true);
            report.ReportElements(MainWindow._Text("Empfängergruppen"), m_pagerGroups, new PagerGroupReportMaker(), true);
            report.ReportElements(MainWindow._Text("Elementtexte"), m_elementTexts, new ElementTextReportMaker(), true);
            report.ReportElements(MainWindow._Text("Codetexte"), m_codeTexts, new CodeTextReportMaker(), true);
            // Character conversions are taken from espaConfig rather than from a field of their
            // own, so they follow whichever EspaConfig was last set.
            report.ReportElements(MainWindow._Text("Zeichenkonvertierung"), espaConfig.CharacterConversions, new CharacterConversionReportMaker(), true);
            return report.FinishReport();
        }
    }
}
