using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using EspaProgWin.multiLanguage;

namespace EspaProgWin
{
    public partial class MainWindow : Form
    {
        #region Sprache

        /// <summary>
        /// Neutrale Kultur der Bedienoberfläche ("de" oder "en"); wählt auch die Systemtexte der KDF.
        /// </summary>
        public static CultureInfo currentCulture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? new CultureInfo("de") : new CultureInfo("en");

        private static Dictionary<string, string> m_strings;
        private static string m_stringsCulture;

        /// <summary>
        /// Übersetzt einen Text über die Stringtabelle der aktuellen Kultur; ohne Eintrag bleibt der Schlüssel.
        /// </summary>
        public static string _Text(string _key)
        {
            if (m_strings == null || m_stringsCulture != currentCulture.Name)
            {
                m_strings = LoadStrings(currentCulture.Name);
                m_stringsCulture = currentCulture.Name;
            }
            string value;
            return m_strings.TryGetValue(_key, out value) ? value : _key;
        }

        private static Dictionary<string, string> LoadStrings(string _cultureName)
        {
            Dictionary<string, string> strings = new Dictionary<string, string>();
            Stream stream = typeof(MainWindow).Assembly.GetManifestResourceStream("Strings." + _cultureName + ".txt");
            if (stream != null)
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0)
                        {
                            strings[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
                        }
                    }
                }
            }
            return strings;
        }

        #endregion

        public MainWindow()
        {
            Text = "EspaProg-Win";
            Size = new System.Drawing.Size(1000, 700);
            MultiLanguageSupport.ApplyOnControl(this);
        }
    }
}
