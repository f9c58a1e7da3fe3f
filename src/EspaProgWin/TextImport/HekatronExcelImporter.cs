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
            get { return multiLanguage._Text("Integral Excel Datei"); }
        }

        public override string ImportHint
        {
            get
            {
                XmlStringBuilder str = new XmlStringBuilder();
                str.XmlAppendFormat(@"<p>");
                str.XmlAppendFormat(multiLanguage._Text(
                  "Der Export der Integral-Textdaten im Excel-Format geschieht aus dem IntegralText Tool des Integral Application Centers über den Menüpunkt \"Bearbeiten -> Kopieren nach Excel...\". Die BMZ-Nr. ist in diesen Daten nicht enthalten und kann daher nicht übernommen werden."));
                str.XmlAppendFormat(@"</p>");
                return str.ToString();
            }
        }
        #endregion

        private Dictionary<string, DeviceType> m_typeMap = new Dictionary<string, DeviceType>() {
          {"Gruppe",DeviceType.DEV_GRPMELD},
          {"Eingang",DeviceType.DEV_EINGANG},
          {"Steuerung",DeviceType.DEV_AUSGANG},
          {"Extern",DeviceType.DEV_AST},
          {"Drucker",DeviceType.DEV_PRINTER},
          {"Bedienfeld",DeviceType.DEV_BD},
          {"Akku",DeviceType.DEV_BATTERIE},
          {"Netz",DeviceType.DEV_NETZ},
          {"ModulAktiv",DeviceType.DEV_MODUL},
          {"ModulPassiv",DeviceType.DEV_MODUL},
          {"Verzögerung",DeviceType.DEV_VERZOEG},
          {"Feuerwehrbedienfeld",DeviceType.DEV_FBF},
          {"Teilzentrale",DeviceType.DEV_UNTZE},
          {"Intervention",DeviceType.DEV_VERZOEG},
          {"Leitung",DeviceType.DEV_LEI},
          {"Ring",DeviceType.DEV_RING},
          {"Löschbereich",DeviceType.DEV_LOSCH},
          {"Hauptzentrale",DeviceType.DEV_HAUPTZENTRALE},
          {"Unterzentrale",DeviceType.DEV_UNTZE},
          {"Überwachte Steuerung",DeviceType.DEV_AUSGANG},
          {"Externer Drucker",DeviceType.DEV_PRINTER},
        };

        /// <summary>
        /// Belegen der Spaltennamen-Synonyme.
        /// </summary>
        protected override void FillHeadlines()
        {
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
            if (m_typeMap.TryGetValue(cell, out type))
            {
                _element.DeviceType = type;
                return true;
            }
            return false;
        }
    }
}
