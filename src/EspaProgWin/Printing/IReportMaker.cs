/*
 * Writes a report into a shared XmlStringBuilder through start, per-element and finish calls.
 */
using Reports;

namespace EspaProgWin.Printing
{
    public interface IReportMaker
    {
        void StartReport(XmlStringBuilder _str, string _title, int _elementCount);
        void ReportElement(XmlStringBuilder _str, object _element);
        void FinishReport(XmlStringBuilder _str);
    }
}
