/*
 * Reads a whole CSV file into memory, picks the separator by counting, and splits the text into
 * rows of cells with a small state machine that keeps quoted cells intact and turns doubled quotes
 * into one. The rows are stored for the column-scanning base class, which reads them back through
 * GetTotalRows, GetTotalCols and GetCellContent. ResetData empties the stored rows, while Load
 * appends to them without clearing.
 */
namespace EspaProgWin.TextImport
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;

  /// <summary>
  /// Textimport aus einer CSV-Datei (Trennzeichen ';' oder ',', Zellen auch in Anführungszeichen).
  /// </summary>
  public abstract class CsvTextImporter : ColumnScanningTextImporter
  {
    /// <summary>
    /// Rows keep their own length, so they can differ in width; m_columnCount holds the width of
    /// the widest row seen.
    /// </summary>
    private List<string[]> m_rows = new List<string[]>();
    private int m_columnCount = 0;

    #region implementation of ITextImport
    public override string ImportFileExtension { get { return "*.csv"; } }
    #endregion

    public override void ResetData()
    {
      m_rows.Clear();
      m_columnCount = 0;
    }

    /// <exception cref="FileNotFoundException">Thrown when the specified file cannot be found</exception>
    public override bool Load(string _filename)
    {
      // The separator is whichever of ';' and ',' splits the text into more pieces, with ties
      // going to ';'. For example, "a;b,c;d" gives 3 pieces against 2, so ';' is used.
      string text;
      using (var reader = new StreamReader(new FileStream(_filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.Default))
        text = reader.ReadToEnd();

      // das häufigere Zeichen ist das Trennzeichen
      char separator = text.Split(';').Length >= text.Split(',').Length ? ';' : ',';

      var cells = new List<string>();
      var cell = new StringBuilder();
      bool quoted = false;
      // The loop runs one step past the end and treats that step as a line break, so a last line
      // without a trailing newline is still stored as a row.
      for (int i = 0; i <= text.Length; i++)
      {
        char c = i < text.Length ? text[i] : '\n';
        if (quoted)
        {
          // Inside quotes, separators and line breaks are kept as text. A doubled quote adds one
          // quote and skips the second, so "a""b" becomes a"b.
          if (c != '"')
            cell.Append(c);
          else if (i + 1 < text.Length && text[i + 1] == '"')
            cell.Append(text[++i]);
          else
            quoted = false;
        }
        else if (c == '"')
          quoted = true;
        else if (c == separator)
        {
          cells.Add(cell.ToString());
          cell.Length = 0;
        }
        else if (c == '\r' || c == '\n')
        {
          // CR followed by LF counts as one line break, so Windows line ends don't produce an
          // extra pass.
          if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
            i++;
          // Empty lines add no row. A line holding only ";" does add a row, with two empty cells.
          if (cells.Count > 0 || cell.Length > 0)
          {
            cells.Add(cell.ToString());
            m_rows.Add(cells.ToArray());
            m_columnCount = Math.Max(m_columnCount, cells.Count);
          }
          cells.Clear();
          cell.Length = 0;
        }
        else
          cell.Append(c);
      }
      return true;
    }

    public override int GetTotalCols()
    {
      return m_columnCount;
    }

    public override int GetTotalRows()
    {
      return m_rows.Count;
    }

    public override string GetCellContent(int _row, int _col)
    {
      if (_row >= 0 && _row < m_rows.Count)
      {
        string[] cols = m_rows[_row];
        if (_col >= 0 && _col < cols.Length)
          return cols[_col];
      }
      // Indices outside the data give an empty string, so cells missing from shorter rows read as
      // empty.
      return "";
    }
  }
}
