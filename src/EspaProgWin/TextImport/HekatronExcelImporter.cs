/*
 * Reads Excel exports in which the type column names the element type in German words instead of
 * numeric codes, and up to four text lines sit side by side. The ExcelImporter base matches the
 * headers registered in FillHeadlines. PrepareColumns then adds the three columns after Text as
 * further text lines, and ParseType converts the type cell through m_typeMap.
 */
namespace EspaProgWin.TextImport
{
    using EspaProgWin.DataClasses;
    using EspaProgWin.Printing;
    using Reports;
    using System.Collections.Generic;
    using System.Data.OleDb;

    public class HekatronExcelImporter : ExcelImporter
    {
        #region ITextImport Members

        public override string ImportFileDescriptionText
        {
            get { return new multiLanguage._Text("Integral Excel Datei"); }
        }

        public override string ImportHint
        {
            get
            {
                XmlStringBuilder str = new XmlStringBuilder();
                str.XmlAppendFormat(@"<p>");
                str.XmlAppendFormat(new multiLanguage._Text(
                  "Der Export der Integral-Textdaten im Excel-Format geschieht aus dem IntegralText Tool des Integral Application Centers über den Menüpunkt \"Bearbeiten -> Kopieren nach Excel...\". Die BMZ-Nr. ist in diesen Daten nicht enthalten und kann daher nicht übernommen werden."));
                str.XmlAppendFormat(@"</p>");
                return str.ToString();
            }
        }
        #endregion

        /// <summary>
        /// Keys are the type names exactly as written, umlauts and spaces included, as in
        /// "Überwachte Steuerung". Several names share one type: "ModulAktiv" and "ModulPassiv"
        /// both give DEV_MODUL, and "Verzögerung" and "Intervention" both give DEV_VERZ.
        /// </summary>
        private Dictionary<string, DeviceType> m_typeMap = new Dictionary<string, DeviceType>() {
          {"Gruppe",DeviceType.DEV_GRPMELD},
          {"Eingang",DeviceType.DEV_IN},
          {"Steuerung",DeviceType.DEV_OUT},
          {"Extern",DeviceType.DEV_EXT},
          {"Drucker",DeviceType.DEV_LPT},
          {"Bedienfeld",DeviceType.DEV_BFST},
          {"Akku",DeviceType.DEV_AKKU},
          {"Netz",DeviceType.DEV_NETZ},
          {"ModulAktiv",DeviceType.DEV_MODUL},
          {"ModulPassiv",DeviceType.DEV_MODUL},
          {"Verzögerung",DeviceType.DEV_VERZ},
          {"Feuerwehrbedienfeld",DeviceType.DEV_FBF},
          {"Teilzentrale",DeviceType.DEV_UZ},
          {"Intervention",DeviceType.DEV_VERZ},
          {"Leitung",DeviceType.DEV_LINE},
          {"Ring",DeviceType.DEV_LOOP},
          {"Löschbereich",DeviceType.DEV_LOESCH},
          {"Hauptzentrale",DeviceType.DEV_HZ},
          {"Unterzentrale",DeviceType.DEV_UZ},
          {"Überwachte Steuerung",DeviceType.DEV_OUT},
          {"Externer Drucker",DeviceType.DEV_LPT},
        };

        /// <summary>
        /// Belegen der Spaltennamen-Synonyme.
        /// </summary>
        protected override void FillHeadlines()
        {
            // No header is registered for Spalte.Zentrale, so elements imported from this format
            // get no central number. Only the first text column is located by its header.
            SetHeadline("#ImportHekatronTyp", Spalte.Typ, true);
            SetHeadline("#ImportHekatronNummer", Spalte.Gruppe, true);
            SetHeadline("#ImportHekatronSubnummer", Spalte.Melder, true);
            SetHeadline("Text", Spalte.Text, true);
        }

        /// <summary>
        /// Initialisert die Datenstrukturen mit der Reihenfolge und Ausprägung der Spalten in der aktuellen Datei.
        /// Abgeleitete Klassen müssen diese Methode überschreiben und die SetColumn-Methode aufrufen.
        /// </summary>
        protected override void PrepareColumns()
        {
            base.PrepareColumns();
            // verschiedene Textzeilen
            int pos = GetColumn(Spalte.Text);
            // When Text has no column, GetColumn returns -1 and no extra text columns are set.
            // Otherwise the next three positions become Text2 to Text4 without any header check:
            // Text at 4 gives Text2 at 5, Text3 at 6 and Text4 at 7.
            if (pos != -1)
            {
                SetColumn(pos + 1, Spalte.Text2, false);
                SetColumn(pos + 2, Spalte.Text3, false);
                SetColumn(pos + 3, Spalte.Text4, false);
            }
        }

        
        /// <summary>
        /// Auswertung der Elementtypen.
        /// </summary>
        protected override bool ParseType(string cell, ElementText _element)
        {
            DeviceType type = DeviceType.DEV_NULL;
            // Matching is exact and case-sensitive, so "gruppe" or a name with a trailing space
            // returns false and leaves DeviceType unchanged.
            if (m_typeMap.TryGetValue(cell, out type))
            {
                _element.DeviceType = type;
                return true;
            }
            return false;
        }
    }
}
