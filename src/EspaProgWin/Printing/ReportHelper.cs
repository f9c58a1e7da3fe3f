/*
 * Collects a whole report into one XML string. StartReport creates the builder and opens the
 * report element. ReportElement and ReportElements pass that builder to an IReportMaker that
 * writes one section each. FinishReport closes the element and returns the text. StartReport must
 * come first, because m_str stays null until it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EspaProgWin.Printing
{
    public class ReportHelper
    {
        Reports.XmlStringBuilder m_str;

        public ReportHelper()
        {
        }

        public void StartReport(string _reportCaption)
        {
            m_str = new Reports.XmlStringBuilder();
            m_str.XmlAppendFormat(@"<report caption='{0}'>", _reportCaption);
        }

        public string FinishReport()
        {
            m_str.Append(@"</report>");
            return m_str.ToString();
        }

        public void ReportElement<T>(string _title, T _element, IReportMaker _reportMaker)
        {
            // A single element always gives a count of 1, so its section is always written.
            ReportElements(_title, new List<T>() {_element}, _reportMaker, true);
        }

        public void ReportElements<T>(string _title, List<T> _elements, IReportMaker _reportMaker, bool _reportZeroElements)
        {
            if (_reportMaker != null)
            {
                // With _reportZeroElements false and an empty list, neither the heading nor the
                // closing tag is written, so the section vanishes. With it true, an empty list
                // yields a "(0)" heading and an empty table. A null report maker writes nothing.
                if (_reportZeroElements || _elements.Count > 0)
                {
                    _reportMaker.StartReport(m_str, _title, _elements.Count);
                }
                foreach (var element in _elements)
                {
                    _reportMaker.ReportElement(m_str, element);
                }
                if (_reportZeroElements || _elements.Count > 0)
                {
                    _reportMaker.FinishReport(m_str);
                }
            }
        }
    }
}
