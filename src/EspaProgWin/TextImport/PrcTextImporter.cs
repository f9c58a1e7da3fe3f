namespace EspaProgWin.TextImport
{
  using System;
  using System.Collections.Generic;
  using System.IO;

  using EspaProgWin.DataClasses;
  using EspaProgWin.Printing;

  using Sylelia;

  using Reports;

  /// <summary>
  /// Reads a binary PRC file as a sequence of records. Each record is fed byte by byte into
  /// PrcObject until it needs no more bytes.
  /// </summary>
  public class PrcTextImporter : ITextImport
  {
    /// <exception cref="FileNotFoundException">Thrown when the specfied file cannot be found</exception>
    public List<ElementText> ImportTextElements(string _filename, ImportOptions _options)
    {
      var b_ende = false;

      m_aborted = false;

      // FileShare.ReadWrite allows reading while another process has the file open for writing. A
      // missing file throws FileNotFoundException here. Disposing the BinaryReader also closes
      // this stream.
      var fs = new FileStream(_filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
      var l_list = new List<ElementText>();

      using (var br = new BinaryReader(fs))
      {

        var obj = new PrcObject();

        var l_countBytesLastEvent = 0L;

        // Abort is only checked between records, so the record in progress is finished first.
        while (!b_ende && !m_aborted)
        {
          obj.reset();
          while (obj.needBytes())
          {
            if (br.BaseStream.Position < br.BaseStream.Length)
            {
              obj.put(br.ReadByte());
            }
            else
            {
              b_ende = true;
              break;
            }
          }

          // A record cut short by end of file still needs bytes, so it is dropped.
          if (!obj.needBytes())
          {

            // Records with group 0 produce no element.
            if (obj.getGruppe() != 0)
            {
              var s = obj.getZusatzText();
            
              // filter leere Texte wenn die entsprechende Option gesetzt wurde.
              if ((s.Length > 0) || ((_options & ImportOptions.NoEmptyTextElements) == 0))
              {
                // Control groups become DEV_AE and all others DEV_GRPMELD. The detector number is
                // cut to 16 bits by the ushort cast. BytesProcessed covers everything since the
                // previous event, including records that were skipped.
                var element = new ElementText(EventCodes.Alle_Ereignisse, obj.isSteuerGrp() ? DeviceType.DEV_AE : DeviceType.DEV_GRPMELD, obj.getZentrale(), obj.getGruppe(), (ushort) obj.getMelder(), s);
                // alle erfolgreich importierten Textelemente in Liste merken.
                l_list.Add(element);
                // event mit jedem erfolgreich importierten Textelement verarbeiten.
                OnElementTextImported(new ElementTextImportedEventArgs() { ElementText = element, BytesProcessed = br.BaseStream.Position - l_countBytesLastEvent });
                // Anzahl Bytes diesen Event merken.
                l_countBytesLastEvent = br.BaseStream.Position;
              }
            }
          }
        }
      }
      return (l_list);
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
      get { return new multiLanguage._Text("Esser PRC Datei");}
    }

    public string ImportFileExtension
    {
      get { return "*.prc"; }
    }

    public string ImportHint
    {
      get
      {
        XmlStringBuilder str = new XmlStringBuilder();
        str.XmlAppendFormat(@"<p>{0}</p>", new multiLanguage._Text("#EsserImportHintPrc"));
        return str.ToString();
      }
    }

    #endregion
  }
}
