namespace EspaProgWin.TextImport
{
  /// <summary>
  /// Bedeutung einer Spalte der Importdatei.
  /// </summary>
  public enum Spalte
  {
    Zentrale,
    Typ,
    Gruppe,
    Melder,
    Text,
    Text2,
    Text3,
    Text4
  }
}
