/*
 * Prints an XML report as a paged document. The constructor parses the XML into one flat list of
 * rows: the caption and a blank line first, then one single-cell row per h, p or ph element and
 * one row per r or h row of a table, all rows of a table sharing its widest row's column count.
 * Printing walks that list through m_nextRow, which OnBeginPrint resets, so each print or preview
 * starts at the first row. Each OnPrintPage call draws rows until the page is full and reports
 * whether rows remain.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml;

namespace Reports
{
  /// <summary>
  /// Druckdokument für einen XML-Report (XmlStringBuilder): gibt Überschrift (report caption), Überschriften (h),
  /// Absätze (p, ph) und Tabellen (t, Zeilen r/h aus Zellen c/ch gleicher Breite) seitenweise aus.
  /// </summary>
  public class ReportDocument : PrintDocument
  {
    /// <summary>
    /// Any Align other than HAlign.center is drawn left-aligned.
    /// </summary>
    private class Cell
    {
      public string Text;
      public Font Font;
      public HAlign Align;
    }

    private class Row
    {
      public List<Cell> Cells = new List<Cell>();
      /// <summary>
      /// Divides the page width evenly; plain text rows keep 1 and span the full width.
      /// </summary>
      public int Columns = 1;
    }

    /// <summary>
    /// Gap on each side of a cell's text, included in the row height.
    /// </summary>
    private const float m_padding = 2;

    private Font m_captionFont = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold);
    private Font m_headingFont = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold);
    private Font m_boldFont = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold);
    private Font m_font = new Font(FontFamily.GenericSansSerif, 9);

    private List<Row> m_rows = new List<Row>();
    /// <summary>
    /// Index of the first row not yet printed, carried from one page to the next.
    /// </summary>
    private int m_nextRow;

    public ReportDocument(string _reportXml)
    {
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(_reportXml);

      string caption = doc.DocumentElement.GetAttribute("caption");
      DocumentName = caption;
      AddRow(new Cell { Text = caption, Font = m_captionFont, Align = HAlign.center });
      // Blank separator row after the caption.
      AddRow(new Cell { Text = "", Font = m_font });

      foreach (XmlNode node in doc.DocumentElement.ChildNodes)
      {
        XmlElement element = node as XmlElement;
        if (element == null)
          continue;

        // Elements with other names are ignored.
        switch (element.Name)
        {
          case "h": AddRow(new Cell { Text = element.InnerText.Trim(), Font = m_headingFont }); break;
          case "p": AddRow(new Cell { Text = element.InnerText.Trim(), Font = m_font }); break;
          case "ph": AddRow(new Cell { Text = element.InnerText.Trim(), Font = m_boldFont }); break;
          case "t": AddTable(element); break;
        }
      }
    }

    private void AddRow(Cell _cell)
    {
      Row row = new Row();
      row.Cells.Add(_cell);
      m_rows.Add(row);
    }

    private void AddTable(XmlElement _table)
    {
      List<Row> rows = new List<Row>();
      int columns = 1;

      foreach (XmlNode rowNode in _table.ChildNodes)
      {
        if (rowNode.Name != "r" && rowNode.Name != "h")
          continue;

        Row row = new Row();
        foreach (XmlNode cellNode in rowNode.ChildNodes)
        {
          if (cellNode.Name == "c" || cellNode.Name == "ch")
          {
            row.Cells.Add(new Cell { Text = cellNode.InnerText.Trim(), Font = cellNode.Name == "ch" ? m_boldFont : m_font });
          }
        }
        // E.g. rows with 3 and 2 cells both get 3 columns, so the 2-cell row leaves its last third
        // empty.
        columns = Math.Max(columns, row.Cells.Count);
        rows.Add(row);
      }

      rows.ForEach(row => row.Columns = columns);
      m_rows.AddRange(rows);
    }

    protected override void OnBeginPrint(PrintEventArgs e)
    {
      // Without this reset, a print after a preview would start after the last row and output
      // nothing.
      m_nextRow = 0;
      base.OnBeginPrint(e);
    }

    protected override void OnPrintPage(PrintPageEventArgs e)
    {
      base.OnPrintPage(e);

      if (PrintController.IsPreview)
      {
        e.HasMorePages = DrawPage(e.Graphics, e.MarginBounds);
        return;
      }

      // Monos Drucker-Graphics zeichnet Text in falscher Größe und Lage: die Seite geht wie in der Vorschau
      // gezeichnet, in dreifacher Auflösung, als Bild zum Drucker
      using (Bitmap page = new Bitmap(e.PageBounds.Width * 3, e.PageBounds.Height * 3))
      {
        using (Graphics graphics = Graphics.FromImage(page))
        {
          graphics.Clear(Color.White);
          // The scale lets DrawPage use the same page coordinates on a bitmap with three times as
          // many pixels; DrawImage then shrinks it back into PageBounds.
          graphics.ScaleTransform(3, 3);
          e.HasMorePages = DrawPage(graphics, e.MarginBounds);
        }
        e.Graphics.DrawImage(page, e.PageBounds);
      }
    }

    /// <summary>
    /// Zeichnet die Zeilen ab m_nextRow, bis die Seite voll ist.
    /// </summary>
    /// <returns>true, wenn noch Zeilen für weitere Seiten bleiben</returns>
    private bool DrawPage(Graphics _graphics, Rectangle _bounds)
    {
      float y = _bounds.Top;

      while (m_nextRow < m_rows.Count)
      {
        Row row = m_rows[m_nextRow];
        // E.g. a margin width of 650 with 3 columns gives 216.67 per cell.
        float cellWidth = (float)_bounds.Width / row.Columns;
        float height = 0;

        foreach (Cell cell in row.Cells)
        {
          // An empty text is measured as one space, so a blank row is still one line high.
          string text = cell.Text.Length > 0 ? cell.Text : " ";
          // Text is measured wrapped to the cell width minus padding; the tallest cell sets the
          // row height.
          height = Math.Max(height, _graphics.MeasureString(text, cell.Font, (int)(cellWidth - 2 * m_padding)).Height);
        }
        height += 2 * m_padding;

        // Seite voll: die Zeile beginnt die nächste Seite (außer sie ist allein schon höher als die Seite)
        if (y + height > _bounds.Bottom && y > _bounds.Top)
          break;

        for (int i = 0; i < row.Cells.Count; ++i)
        {
          using (StringFormat format = new StringFormat())
          {
            format.Alignment = row.Cells[i].Align == HAlign.center ? StringAlignment.Center : StringAlignment.Near;
            // NoClip lets text run past its rectangle instead of being cut off, e.g. in a row
            // taller than the page.
            format.FormatFlags = StringFormatFlags.NoClip;
            RectangleF textRect = new RectangleF(_bounds.Left + i * cellWidth + m_padding, y + m_padding, cellWidth - 2 * m_padding, height - 2 * m_padding);
            _graphics.DrawString(row.Cells[i].Text, row.Cells[i].Font, Brushes.Black, textRect, format);
          }
        }

        y += height;
        ++m_nextRow;
      }

      // Becomes HasMorePages, so the print run asks for another page while rows remain.
      return m_nextRow < m_rows.Count;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The fonts are created for each document and released with it.
        m_captionFont.Dispose();
        m_headingFont.Dispose();
        m_boldFont.Dispose();
        m_font.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
