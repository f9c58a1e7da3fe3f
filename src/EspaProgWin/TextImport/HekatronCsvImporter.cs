namespace EspaProgWin.TextImport
{
    using EspaProgWin.DataClasses;
    using EspaProgWin.Printing;
    using Reports;
    using System.Collections.Generic;

    public class HekatronCsvImporter : CsvTextImporter
    {
        private Dictionary<string, DeviceType> m_typeMap = new Dictionary<string, DeviceType>() {
          {"0",DeviceType.DEV_GRPMELD},
          {"1",DeviceType.DEV_EINGANG},
          {"2",DeviceType.DEV_AUSGANG},
          {"3",DeviceType.DEV_AST},
          {"4",DeviceType.DEV_PRINTER},
          {"5",DeviceType.DEV_BD},
          {"6",DeviceType.DEV_BATTERIE},
          {"7",DeviceType.DEV_NETZ},
          {"8",DeviceType.DEV_MODUL},
          {"9",DeviceType.DEV_MODUL},
          {"10",DeviceType.DEV_VERZOEG},
          {"11",DeviceType.DEV_FBF},
          {"12",DeviceType.DEV_UNTZE},
          {"13",DeviceType.DEV_VERZOEG},
          {"15",DeviceType.DEV_LEI},
          {"17",DeviceType.DEV_RING},
          {"20",DeviceType.DEV_LOSCH},
          {"21",DeviceType.DEV_HAUPTZENTRALE},
          {"22",DeviceType.DEV_UNTZE},
          {"24",DeviceType.DEV_AUSGANG},
          {"25",DeviceType.DEV_PRINTER},
        };

        
        #region implementation of ITextImport
        public override string ImportFileDescriptionText
        {
            get { return multiLanguage._Text("Integral CSV Datei");}
        }
        #endregion

        /// <summary>
        /// Belegen der Spaltennamen-Synonyme.
        /// </summary>
        protected override void FillHeadlines()
        {
            SetHeadline("#ImportHekatronUZ-Nr", Spalte.Zentrale, true);
            SetHeadline("#ImportHekatronElement-Typ", Spalte.Typ, true);
            SetHeadline("#ImportHekatronElement-Nr", Spalte.Gruppe, true);
            SetHeadline("#ImportHekatronElement-Sub-Nr", Spalte.Melder, true);
            SetHeadline("#ImportHekatronText-Zeile 1", Spalte.Text, true);
            SetHeadline("#ImportHekatronText-Zeile 2", Spalte.Text2, true);
        }

        public override string ImportHint { 
            get {
                XmlStringBuilder str = new XmlStringBuilder();
                str.XmlAppendFormat(@"<p>");
                str.XmlAppendFormat(multiLanguage._Text(@"Der Export der Integral CSV-Datei geschieht aus dem IntegralText Tool des Integral Application Centers, über den Menüpunkt ""Datei -> Exportieren -> Lichtruf...""."));
                str.XmlAppendFormat(@"</p>");
                return str.ToString();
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
