/*
 * Reads CSV exports whose rows hold a central number, a numeric element-type code, element and sub
 * numbers and up to two text lines, and turns them into ElementText records through the
 * CsvTextImporter base. FillHeadlines tells the base which header belongs to which Spalte.
 * ParseType sets each element's DeviceType from the code in the type cell, using m_typeMap.
 */
namespace EspaProgWin.TextImport
{
    using EspaProgWin.DataClasses;
    using EspaProgWin.Printing;
    using Reports;
    using System.Collections.Generic;

    public class HekatronCsvImporter : CsvTextImporter
    {
        /// <summary>
        /// Keys are compared as exact text, and several codes share one type: "8" and "9" both give
        /// DEV_MODUL, and "12" and "22" both give DEV_UZ. Codes that are not listed, such as "14"
        /// or " 1" with a leading space, have no entry.
        /// </summary>
        private Dictionary<string, DeviceType> m_typeMap = new Dictionary<string, DeviceType>() {
          {"0",DeviceType.DEV_GRPMELD},
          {"1",DeviceType.DEV_IN},
          {"2",DeviceType.DEV_OUT},
          {"3",DeviceType.DEV_EXT},
          {"4",DeviceType.DEV_LPT},
          {"5",DeviceType.DEV_BFST},
          {"6",DeviceType.DEV_AKKU},
          {"7",DeviceType.DEV_NETZ},
          {"8",DeviceType.DEV_MODUL},
          {"9",DeviceType.DEV_MODUL},
          {"10",DeviceType.DEV_VERZ},
          {"11",DeviceType.DEV_FBF},
          {"12",DeviceType.DEV_UZ},
          {"13",DeviceType.DEV_VERZ},
          {"15",DeviceType.DEV_LINE},
          {"17",DeviceType.DEV_LOOP},
          {"20",DeviceType.DEV_LOESCH},
          {"21",DeviceType.DEV_HZ},
          {"22",DeviceType.DEV_UZ},
          {"24",DeviceType.DEV_OUT},
          {"25",DeviceType.DEV_LPT},
        };

        
        #region implementation of ITextImport
        public override string ImportFileDescriptionText
        {
            get { return new multiLanguage._Text("Integral CSV Datei");}
        }
        #endregion

        /// <summary>
        /// Belegen der Spaltennamen-Synonyme.
        /// </summary>
        protected override void FillHeadlines()
        {
            // Six headers are registered here, including the central number and a second text
            // line, whereas the Excel importer registers no central column.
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
                str.XmlAppendFormat(new multiLanguage._Text(@"Der Export der Integral CSV-Datei geschieht aus dem IntegralText Tool des Integral Application Centers, über den Menüpunkt ""Datei -> Exportieren -> Lichtruf...""."));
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
            // The lookup is exact and case-sensitive, so cell "2" sets DEV_OUT and returns true.
            // "02" or an unknown code returns false and leaves DeviceType unchanged, and a null
            // cell makes TryGetValue throw ArgumentNullException.
            if (m_typeMap.TryGetValue(cell, out type))
            {
                _element.DeviceType = type;
                return true;
            }
            return false;
        }

      
    }
}
