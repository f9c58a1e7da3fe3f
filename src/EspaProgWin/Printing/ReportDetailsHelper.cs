/*
 * Writes label/value pairs as table rows, wrapping long values over several rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EspaProgWin.Support;

namespace EspaProgWin.Printing
{
    public static class ReportDetailsHelper
    {
        public static void ReportElementDetails(Reports.XmlStringBuilder _str, List<KeyValuePair<string, string>> _detailsList)
        {
            _detailsList.ForEach(kvp =>
            {
                // Each value is cut into 60-character pieces with one row per piece, and only the
                // first row shows the key. A 130-character value gives pieces of 60, 60 and 10 as
                // remainingLength goes 130, 70, 10, -50. An empty value writes no row, not even
                // its key.
                int lineLength = 60;
                int remainingLength = kvp.Value.Length;
                string currentKey = kvp.Key;
                int lineCount = 0;
                while (remainingLength > 0)
                {
                    string currentLengthText = kvp.Value.Substring(lineCount * lineLength, Math.Min(remainingLength, lineLength));
                    _str.XmlAppendFormat(@"<r> <c>{0}</c> <c>{1}</c> </r>", currentKey, currentLengthText);
                    currentKey = "";
                    remainingLength -= lineLength;
                    ++lineCount;
                }
            });
            // A blank row closes each block of details as a separator.
            _str.Append(@"<r><c/><c/></r>");
        }
    }
}
