namespace EspaProgWin.TextImport
{
  using System;
  using System.Collections.Generic;
  using System.IO;

  using EspaProgWin.DataClasses;

  /// <summary>
  /// Basis der Textimporte aus tabellarischen Dateien: sucht die Kopfzeile anhand der Spaltennamen-Synonyme
  /// und erzeugt aus jeder folgenden Zeile ein <see cref="ElementText"/>.
  /// </summary>
  public abstract class ColumnScanningTextImporter : ITextImport
  {
    private class Headline
    {
      public string[] Synonyms;
      public Spalte Spalte;
      public bool Mandatory;
    }

    private List<Headline> m_headlines = new List<Headline>();
    private Dictionary<Spalte, int> m_columns = new Dictionary<Spalte, int>();
    private List<Spalte> m_mandatoryColumns = new List<Spalte>();
    private int m_headlineRow = -1;
    private bool m_aborted = false;

    #region implementation of ITextImport
    public abstract string ImportFileDescriptionText { get; }

    public abstract string ImportFileExtension { get; }

    public abstract string ImportHint { get; }

    /// <exception cref="InvalidDataException">Die Datei ist nicht lesbar oder Pflichtspalten fehlen.</exception>
    public List<ElementText> ImportTextElements(string _filename, ImportOptions _options)
    {
      var l_list = new List<ElementText>();
      m_aborted = false;
      m_headlines.Clear();
      m_columns.Clear();
      m_mandatoryColumns.Clear();
      m_headlineRow = -1;

      ResetData();
      if (!Load(_filename))
        throw new InvalidDataException(String.Format(new multiLanguage._Text("#ImportDateiNichtLesbar"), _filename));

      FillHeadlines();
      PrepareColumns();

      var l_missing = new List<string>();
      foreach (Spalte spalte in m_mandatoryColumns)
      {
        int pos = GetColumn(spalte);
        if (pos < 0 || pos >= GetTotalCols())
        {
          Headline headline = m_headlines.Find(h => h.Spalte == spalte);
          l_missing.Add(headline != null ? headline.Synonyms[0] : spalte.ToString());
        }
      }
      if (l_missing.Count > 0)
        throw new InvalidDataException(String.Format(new multiLanguage._Text("#ImportSpalteFehlt"), String.Join(", ", l_missing)));

      long l_fileSize = new FileInfo(_filename).Length;
      long l_countBytesLastEvent = 0;
      int l_rows = GetTotalRows();
      for (int row = m_headlineRow + 1; row < l_rows && !m_aborted; row++)
      {
        uint gruppe;
        ushort melder = 0;
        byte zentrale = 0;
        if (!uint.TryParse(GetCell(row, Spalte.Gruppe), out gruppe))
          continue;
        string cell = GetCell(row, Spalte.Melder);
        if (cell.Length > 0 && !ushort.TryParse(cell, out melder))
          continue;
        cell = GetCell(row, Spalte.Zentrale);
        if (cell.Length > 0 && !byte.TryParse(cell, out zentrale))
          continue;

        var texts = new List<string>();
        foreach (Spalte spalte in new Spalte[] { Spalte.Text, Spalte.Text2, Spalte.Text3, Spalte.Text4 })
        {
          cell = GetCell(row, spalte);
          if (cell.Length > 0)
            texts.Add(cell);
        }
        string text = String.Join(" ", texts);

        // filter leere Texte wenn die entsprechende Option gesetzt wurde.
        if (text.Length == 0 && (_options & ImportOptions.NoEmptyTextElements) != 0)
          continue;

        var element = new ElementText(EventCodes.Alle_Ereignisse, DeviceType.DEV_GRPMELD, zentrale, gruppe, melder, text);
        if (!ParseType(GetCell(row, Spalte.Typ), element))
          continue;

        l_list.Add(element);
        long l_position = l_fileSize * (row + 1) / l_rows;
        OnElementTextImported(new ElementTextImportedEventArgs() { ElementText = element, BytesProcessed = l_position - l_countBytesLastEvent, TextCount = l_list.Count });
        l_countBytesLastEvent = l_position;
      }
      return l_list;
    }

    public void Abort()
    {
      m_aborted = true;
    }

    /// <summary>
    /// Die Texte-Import Ereignis-Funktion. Events werden nach dem erfolgreichen Import eines <see cref="ElementText">Textelements</see> ausgelöst.
    /// </summary>
    public event EventHandler<ElementTextImportedEventArgs> ElementTextImported;

    /// <summary>
    /// Übergibt einen Vorgang <see cref="ElementText">Texteintrag</see> an Client über das <see cref="ElementTextImported">Ereignis</see>.
    /// </summary>
    /// <param name="e">Ereignisargument</param>
    protected void OnElementTextImported(ElementTextImportedEventArgs e)
    {
      if (ElementTextImported != null)
      {
        ElementTextImported(this, e);
      }
    }
    #endregion

    #region Datenquelle

    /// <summary>
    /// Verwirft die Daten der zuletzt geladenen Datei.
    /// </summary>
    public abstract void ResetData();

    /// <summary>
    /// Lädt die Zeilen und Spalten der Datei.
    /// </summary>
    public abstract bool Load(string _filename);

    public abstract int GetTotalCols();

    public abstract int GetTotalRows();

    public abstract string GetCellContent(int _row, int _col);

    #endregion

    #region Spalten

    /// <summary>
    /// Belegen der Spaltennamen-Synonyme mit <see cref="SetHeadline"/>.
    /// </summary>
    protected virtual void FillHeadlines()
    {
    }

    /// <summary>
    /// Meldet einen Spaltennamen an. Der übersetzte Text kann mehrere durch '|' getrennte Synonyme enthalten.
    /// </summary>
    protected void SetHeadline(string _key, Spalte _spalte, bool _mandatory)
    {
      string text = new multiLanguage._Text(_key);
      m_headlines.Add(new Headline() { Synonyms = text.Split('|'), Spalte = _spalte, Mandatory = _mandatory });
      if (_mandatory && !m_mandatoryColumns.Contains(_spalte))
        m_mandatoryColumns.Add(_spalte);
    }

    /// <summary>
    /// Initialisert die Datenstrukturen mit der Reihenfolge und Ausprägung der Spalten in der aktuellen Datei.
    /// Sucht die erste Zeile, die einen der Spaltennamen enthält, und ordnet deren Spalten zu.
    /// </summary>
    protected virtual void PrepareColumns()
    {
      for (int row = 0; row < GetTotalRows() && m_headlineRow < 0; row++)
      {
        for (int col = 0; col < GetTotalCols(); col++)
        {
          string cell = GetCellContent(row, col).Trim();
          Headline headline = m_headlines.Find(h => Array.Exists(h.Synonyms, s => String.Equals(s.Trim(), cell, StringComparison.OrdinalIgnoreCase)));
          if (headline != null && GetColumn(headline.Spalte) < 0)
          {
            SetColumn(col, headline.Spalte, headline.Mandatory);
            m_headlineRow = row;
          }
        }
      }
    }

    /// <summary>
    /// Spaltenposition der Spalte oder -1.
    /// </summary>
    protected int GetColumn(Spalte _spalte)
    {
      int pos;
      return m_columns.TryGetValue(_spalte, out pos) ? pos : -1;
    }

    /// <summary>
    /// Ordnet der Spalte die Spaltenposition zu. Pflichtspalten müssen in der Datei vorhanden sein.
    /// </summary>
    protected void SetColumn(int _pos, Spalte _spalte, bool _mandatory)
    {
      m_columns[_spalte] = _pos;
      if (_mandatory && !m_mandatoryColumns.Contains(_spalte))
        m_mandatoryColumns.Add(_spalte);
    }

    /// <summary>
    /// Auswertung der Elementtypen; false verwirft die Zeile.
    /// </summary>
    protected virtual bool ParseType(string cell, ElementText _element)
    {
      return true;
    }

    private string GetCell(int _row, Spalte _spalte)
    {
      int pos = GetColumn(_spalte);
      return pos < 0 ? "" : GetCellContent(_row, pos).Trim();
    }

    #endregion
  }
}
