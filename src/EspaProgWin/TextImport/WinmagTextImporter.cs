/*
 * Reads a Winmag text export line by line and turns each line that names a group, detector, output
 * or I/O module into an ElementText. One regular expression pulls out the type word, one or two
 * numbers after it and the text field. GetElementType maps the word to a device kind, and the
 * switch in ImportTextElements takes the group and detector numbers from the captures. Each
 * created element is added to the returned list and also passed to ElementTextImported. Abort
 * stops the loop before the next line is read.
 */
namespace EspaProgWin.TextImport
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;
  using System.Text.RegularExpressions;
  using EspaProgWin.DataClasses;
  using EspaProgWin.Printing;
  using Reports;
  using System.Resources;

  public class  WinmagTextImporter : ITextImport
  {
    #region Basistexte für Auswertung als Konstante.
    static string TXT_GRUPPE = "Gruppe";
    static string TXT_MELDER = "Melder";
    static string TXT_AUSGANG = "Ausgang";
    static string TXT_MODUL = "EA-Modul";
    #endregion

    #region construction of regular expressions string by concatenation of basic texts and some regular expression text

    static string TXT_WINMAGTYPES = TXT_GRUPPE + "|" + TXT_MELDER + "|" + TXT_AUSGANG + "|" + TXT_MODUL;
    //only tested with Winmag files containing german type identifiers...
    static string TXT_REGEXP = "^[^;]*;.*(?i:(" + TXT_WINMAGTYPES + "))\\s+(\\d+)(?:/(\\d+))?[^;]*;[^;]*;\\s*([^;]*);(\\d+);(\\d+).*$";

    #endregion

    private enum WinmagTypes { WMTYPE_Unbekannt, WMTYPE_Gruppe, WMTYPE_Melder, WMTYPE_Ausgang };



    public List<ElementText> ImportTextElements(string _filename, ImportOptions _options)
    {
      var fs = new FileStream(_filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
      var elementList = new List<ElementText>();

      using (var reader = new StreamReader(fs, Encoding.Default))
      {
        var line = "";
        // The flag is cleared at the start of every import, so an Abort call made before this
        // point has no effect.
        m_aborted = false;

        var bytesReadSinceLastEvent = 0L;
      
        var rx = new Regex(TXT_REGEXP, RegexOptions.Compiled);

        while (!m_aborted && !reader.EndOfStream)
        {
          line = reader.ReadLine();
          var m = rx.Match(line);
          if (m.Success)
          {
            var mtype = GetElementType(m.Groups[1].Value);
            var type = DeviceType.DEV_NULL;
            uint gruppe = 0, melder = 0;
            switch (mtype)
            {
              case WinmagTypes.WMTYPE_Gruppe:                            // 1760;Gruppe 1;1/1;I184/KSZ  11;0;0  
                if (!uint.TryParse(m.Groups[2].Value, out gruppe))
                  continue;
                melder = 0;
                type = DeviceType.DEV_GRPMELD;
                break;
              case WinmagTypes.WMTYPE_Melder:                            // 0;Melder 1/1;1/1;I140/Melder Rauchm.;0;0 oder
                // 0;EA-Modul 1/1/8;1/1;I136/E/M AIF;0;0 oder
                // 0;EA-Modul 4/1/2;4/1;I138/E/M AÜFW;0;0 oder 
                //190426;//PLS-LSP 188;1/1/10/1;PLSSK 1.21;
                if (!uint.TryParse(m.Groups[2].Value, out gruppe))
                  continue;
                // A detector or module line without a second number leaves group 3 empty, so the
                // parse fails and the line is skipped. For "EA-Modul 1/1/8" only 1 and 1 are
                // taken, because the trailing /8 is consumed by the pattern.
                if (!uint.TryParse(m.Groups[3].Value, out melder))
                  continue;
                type = DeviceType.DEV_GRPMELD;
                break;
              case WinmagTypes.WMTYPE_Ausgang:                            // 885;Ausgang 1;1/1;I172/externes Netzgerät defekt;0;0
                if (!uint.TryParse(m.Groups[2].Value, out gruppe))
                  continue;
                melder = 0;
                type = DeviceType.DEV_AE;
                break;
              case WinmagTypes.WMTYPE_Unbekannt:
                type = DeviceType.DEV_NULL;
                break;
            }

            var text = m.Groups[4].Value;
            // With NoEmptyTextElements set, a line whose text field is empty is skipped.
            if ((_options & ImportOptions.NoEmptyTextElements) != 0)
            {
              if (text.Length == 0)
                continue;
            }
            if (type != DeviceType.DEV_NULL)
            {
              // Winmag lines carry no panel number, so it is always 0. A detector number above
              // 65535 wraps when cast to ushort.
              var element = new ElementText(EventCodes.Alle_Ereignisse, type, 0, gruppe, (ushort) melder, text);

              elementList.Add(element);
              // BytesProcessed uses the underlying stream position, which StreamReader advances in
              // whole buffer reads, so the counts come in blocks rather than per line.
              OnElementTextImported(new ElementTextImportedEventArgs() { ElementText = element, BytesProcessed = reader.BaseStream.Position - bytesReadSinceLastEvent });
            }
            // Lines left by continue never reach this update, so their bytes are counted in the
            // next event.
            bytesReadSinceLastEvent = reader.BaseStream.Position;
          }
        }
      }
      return (elementList);
    }

    private WinmagTypes GetElementType(string _matchedType)
    {
      // The comparison ignores case to match the case-insensitive group in the pattern, and
      // EA-Modul lines are handled like detectors.
      if (string.Equals(_matchedType, TXT_GRUPPE, StringComparison.OrdinalIgnoreCase))
        return (WinmagTypes.WMTYPE_Gruppe);
      else if (string.Equals(_matchedType, TXT_MELDER, StringComparison.OrdinalIgnoreCase))
        return (WinmagTypes.WMTYPE_Melder);
      else if (string.Equals(_matchedType, TXT_MODUL, StringComparison.OrdinalIgnoreCase))
        return (WinmagTypes.WMTYPE_Melder);
      else if (string.Equals(_matchedType, TXT_AUSGANG, StringComparison.OrdinalIgnoreCase))
        return (WinmagTypes.WMTYPE_Ausgang);
      else
        return (WinmagTypes.WMTYPE_Unbekannt);
    }

    private bool m_aborted = false;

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


    #region implementation of ITextImport

    public string ImportFileDescriptionText
    {
      get { return new multiLanguage._Text("Winmag Txt Datei");}
    }

    public string ImportFileExtension
    {
      get { return "*.txt"; }
    }

    public string ImportHint
    {
      get
      {
        XmlStringBuilder str = new XmlStringBuilder();
        str.XmlAppendFormat(@"<p>{0}</p>", new multiLanguage._Text("#EsserImportHintWinmag"));
        return str.ToString();
      }
    }

    #endregion
  }
}
