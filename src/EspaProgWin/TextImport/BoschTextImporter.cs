namespace EspaProgWin.TextImport
{
  using Reports;

  /// <summary>
  /// Textimport aus einer CSV-Datei mit den Spalten Gruppe, Melder und Text.
  /// </summary>
  public class BoschTextImporter : CsvTextImporter
  {
    #region implementation of ITextImport

    public override string ImportFileDescriptionText
    {
      get { return new multiLanguage._Text("Bosch CSV Datei"); }
    }

    public override string ImportHint
    {
      get
      {
        XmlStringBuilder str = new XmlStringBuilder();
        str.XmlAppendFormat(@"<p>{0}</p>", new multiLanguage._Text("#BoschImportHint"));
        return str.ToString();
      }
    }

    #endregion

    /// <summary>
    /// Belegen der Spaltennamen-Synonyme.
    /// </summary>
    protected override void FillHeadlines()
    {
      SetHeadline("#ImportBoschGruppe", Spalte.Gruppe, true);
      SetHeadline("#ImportBoschMelder", Spalte.Melder, false);
      SetHeadline("#ImportBoschText", Spalte.Text, true);
    }
  }
}
