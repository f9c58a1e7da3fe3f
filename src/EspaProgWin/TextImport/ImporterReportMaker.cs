/*
 * Writes one report section per import format. Each element that is an ITextImport adds a heading
 * with its description and file extension, followed by its hint; any other object adds nothing.
 */
namespace EspaProgWin.TextImport
{
    using EspaProgWin.DataClasses;
    using EspaProgWin.Printing;
    using Reports;

    /// <summary>
    /// Hilfsobjekt zum Erzeugen des XML-Reports für den Bericht über alle Drucker mit deren Melder.
    /// </summary>
    class ImporterReportMaker : IReportMaker
    {
        public void StartReport(XmlStringBuilder _str, string _title, int _elementCount) { }

        public void ReportElement(XmlStringBuilder _str, object _element)
        {
            ITextImport importer = _element as ITextImport;
            if (importer != null)
            {
                _str.XmlAppendFormat("<ph> {0} {1} ({2}) </ph>", new multiLanguage._Text("Import "), importer.ImportFileDescriptionText, importer.ImportFileExtension);
                // The hint is appended with plain AppendFormat because it already carries its own
                // <p> markup.
                _str.AppendFormat("{0}", importer.ImportHint);
                _str.XmlAppendFormat("<p/>");
            }
        }

        public void FinishReport(XmlStringBuilder _str) { }
    }
}
