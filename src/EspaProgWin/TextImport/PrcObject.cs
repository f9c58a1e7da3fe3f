namespace EspaProgWin.TextImport
{
  using System;
  using System.Runtime.InteropServices;
  using System.Text;

  using Sylelia;

  internal class PrcObject
  {
    #region Const 

    // Info:
    private const int SFINFO_STEUERGRU = 0x01;   // Bit0: BMZ/LZB (Gruppe) / GLT (Melder)
    private const int SFINFO_EDM = 0x02;         // Bit1: AWAG / Steuergruppe in BMZ (Melder)
    private const int SFINFO_KOPPLER = 0x04;     // Bit2: DEW bzw Bit2: EDFC / Steuergruppenmeldeleitung in ESmart (Melder)
    private const int SFINFO_STICH = 0x08;       // Bit3: Stich (Melder)

    // Info2:
    private const int SFINFO_MELDAUSG = 0x10; // Bit4: Esmart: Melderausgang / Loop2: Esmartgruppe NEU in eine Gruppe hängen LZB

    // Zusatztext:
    private const int SFINFO_ZUTEXT = 0x80; // Bit7: Zusatztext der Gruppe / des Melders lesen

    public const int ZUSATZTEXT_SIZE = 40;
    public const int PRCDATA_SIZE = 14;

    public const int STATE_WANT_DATA = 1;
    public const int STATE_WANT_TEXT = 2;
    public const int STATE_COMPLETE = 3;
    #endregion

    // Zeichenkodierung
    private Encoding m_textEncoding;

    // aus PRC interpetiertes Ergebnis
    private ushort m_gruppe;
    private byte m_melder;
    private byte m_zentrale;

    // Endlichautomat (State Machine)
    private int m_state;
    private int m_length;

    // Datenspeicher
    private PRCData m_data;
    private byte[] m_buffer;
    private byte[] m_text;

    /// <summary>
    /// Ctor
    /// </summary>
    public PrcObject()
    {
      m_textEncoding = Encoding.GetEncoding(850);
      reset();
    }

    public void put(byte _input)
    {
      switch (m_state)
      {
        case STATE_WANT_DATA:
          if (m_length < PRCDATA_SIZE)
          {
            m_buffer[m_length] = _input;
            m_length++;
          }
          if (m_length >= PRCDATA_SIZE)
          {
            auswerten();
            if (withZusatzText())
            {
              m_state = STATE_WANT_TEXT;
              m_length = 0;
            }
            else
            {
              m_state = STATE_COMPLETE;
            }
          }
          break;

        case STATE_WANT_TEXT:
          if (m_length < ZUSATZTEXT_SIZE)
          {
            m_text[m_length] = _input;
            m_length++;
          }
          if (m_length >= ZUSATZTEXT_SIZE)
            m_state = STATE_COMPLETE;
          break;

        case STATE_COMPLETE:
          break;

        default:
          m_state = STATE_WANT_DATA;
          break; //Alles gelesen
      }
    }

    public bool needBytes()
    {
      return (m_state != STATE_COMPLETE);
    }

    public ushort getGruppe()
    {
      return m_gruppe;
    }

    public byte getMelder()
    {
      return m_melder;
    }

    public byte getZentrale()
    {
      return m_zentrale;
    }

    public Boolean isSteuerGrp()
    {
      return ((m_data.Info & SFINFO_STEUERGRU) != 0);
    }

    public Boolean isKoppler()
    {
      return ((m_data.Info & SFINFO_KOPPLER) != 0);
    }

    public Boolean isEdm()
    {
      return ((m_data.Info & SFINFO_EDM) != 0);
    }

    public Boolean isStich()
    {
      return ((m_data.Info & SFINFO_STICH) != 0);
    }

    public Boolean isMelderAusgang()
    {
      return ((m_data.Info & SFINFO_MELDAUSG) != 0);
    }

    public Boolean withZusatzText()
    {
      return ((m_data.Info & SFINFO_ZUTEXT) != 0);
    }

    public String getZusatzText()
    {
      return m_textEncoding.GetString(m_text).TrimEnd('\x00', '\t', '\r', '\n');
    }

    #region Implementation

    public void reset()
    {
      m_gruppe = 0;
      m_melder = 0;

      m_state = STATE_WANT_DATA;
      m_length = 0;

      m_data = new PRCData();
      m_buffer = new byte[PRCDATA_SIZE];
      m_text = new byte[ZUSATZTEXT_SIZE];
    }

    /// <summary>
    /// Prüft nach dem Verarbeiten eines PRC-Strings, auf welcher Ebene das Element Text gespeichert werden soll.
    /// </summary>
    private void auswerten()
    {
      // Puffer zu einer Struktur umschichten
      m_data = Utils.buffer_to_struct<PRCData>(m_buffer);

      if ((m_data.Info & SFINFO_STEUERGRU) == 0)      // (steht für Zentrale, Gruppe und Melder)
      {
        if ((m_data.Info & SFINFO_KOPPLER) == 0)
        {
          m_gruppe = Utils.swap_hilo(m_data.GruNr);   // Info bit0 = 0
          m_melder = m_data.MelNr;
        }
        else
        {
          m_gruppe = Utils.swap_hilo(m_data.KopGruNr);  // Info bit0 = 0, Info bit2 = 1
          m_melder = 0;
        }
      }
      else                                            // Info bit0 = 1
      {
        if ((m_data.Info & SFINFO_KOPPLER) != 0 || (m_data.Info & SFINFO_MELDAUSG) != 0)
        {
          m_gruppe = Utils.swap_hilo(m_data.KopGruNr);   // Info bit0 = 1, Info bit2 = 1 und bit4 = 1
          m_melder = 0;
        }
        else
        {
          m_gruppe = Utils.swap_hilo(m_data.GruNr);   // Info bit0 = 1 
          m_melder = 0;
        }
      }

      m_zentrale = m_data.ZNr;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct PRCData
    {
      public byte Info;
      public byte ZNr, MMNr, MMTyp;
      public ushort GruNr;
      public byte MelNr;
      public uint SerNr;
      public byte Idx;
      public ushort KopGruNr;
    };
    
    #endregion
  }
}
