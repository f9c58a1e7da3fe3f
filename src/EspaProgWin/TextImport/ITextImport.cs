namespace EspaProgWin.TextImport
{
  using System;
  using System.Collections.Generic;

  using EspaProgWin.DataClasses;

  /// <summary>
  /// Ereignisargumente der Ereignis-Funktion TextImportProcess#OnElementTextImported
  /// </summary>
  public class ElementTextImportedEventArgs : EventArgs
  {
    /// <summary>
    /// Anzahl der seit dem letzten Aufruf der Event-Methode verarbeiteten Bytes des Textimports
    /// </summary>
    public Int64 BytesProcessed { get; set; }
    /// <summary>
    /// Reference auf die Textelement-Instanz mit den Daten des gerade importierten Textes
    /// </summary>
    public ElementText ElementText { get; set; }
    /// <summary>
    /// Anzahl Importierte Texte in diesem Textimport
    /// </summary>
    public Int32 TextCount { get; set; }
  }

  /// <summary>
  /// A text import operation can be configured using this options. (Interpret &lt;enter&gt; as empty text element 
  /// or ignore empty text element. This is a bit mask. Multiple options can be selected at the same time.
  /// Do NOT relocate, because text import implementations exist in different assemblies!
  /// </summary>
  [Flags]
  public enum ImportOptions {
    None = 0,
    NoEmptyTextElements = 0x01
  }

  /// <summary>
  /// Interface für alle Textimporte (Excel, Hekatron, Esser usw.)
  /// </summary>
  public interface ITextImport
  {
    /// <summary>
    /// Beschreibung des Import-Formats.
    /// </summary>
    string ImportFileDescriptionText { get; }

    /// <summary>
    /// Import-Dateifilter.
    /// </summary>
     string ImportFileExtension { get; }

    /// <summary>
    /// Import-Hinweis.
    /// </summary>
    string ImportHint { get; }
    /// <summary>
    /// Hauptfunktion des Textimports
    /// </summary>
    /// <param name="_filename">Dateiname der zu importierenden Datei</param>
    /// <param name="_options">Optionen, u.A. soll bestimmt werden, ob leere Texte importiert werden sollen.<para />
    ///  Wird diese Option gesetzt, dann sollen keine leeren Texte importiert werden.</param>
    /// <returns>Alle Elemente, welche erfolgreich importiert werden konnten.
    /// Wird entweder eigenständig nach Ableben der Event-Verarbeitungsfunktion <see cref="TextImportProcess.OnElementTextImported">TextImportProcess.OnElementTextImported</see> vollständig durchgeführt,
    /// oder innerhalb der Event-Verarbeitungs-Funktion instant jeder erfolgreiche Import <see cref="ElementText"/> instant verarbeitet.</returns>
    List<ElementText> ImportTextElements(string _filename, ImportOptions _options);

    /// <summary>
    /// Vorzeitiger Abbruch des Imports, dies kann vor allen von einem Progressdialog aufgerufen werden.
    /// </summary>
    void Abort();

    /// <summary>
    /// Ereignisfunktion über welche erfolgreich importierten Texte gerouted werden.
    /// </summary>
    event EventHandler<ElementTextImportedEventArgs> ElementTextImported;
  }
}
