/*
 * Runs the main window. It loads translated UI strings from embedded resources, opens and saves
 * KDF files through the main view, and fills the protocol and import menus from what that view
 * reports. Both menus depend on the current protocol, so they are refreshed after a file is opened
 * or a protocol is selected. The title shows the file name and a modified mark, and it follows
 * ModificationTracker through an event that is unsubscribed when the window is disposed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using EspaProgWin.multiLanguage;
using EspaProgWin.Printing;
using EspaProgWin.Support;
using EspaProgWin.TextImport;

namespace EspaProgWin
{
    public partial class MainWindow : Form
    {
        #region Sprache

        /// <summary>
        /// Neutrale Kultur der Bedienoberfläche ("de" oder "en"); wählt auch die Systemtexte der KDF.
        /// </summary>
        public static CultureInfo currentCulture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? new CultureInfo("de") : new CultureInfo("en");

        /// <summary>
        /// These static fields cache the string table and the culture it was loaded for. Every
        /// caller shares one table, and a culture change is noticed at the next lookup.
        /// </summary>
        private static Dictionary<string, string> m_strings;
        private static string m_stringsCulture;

        /// <summary>
        /// Übersetzt einen Text über die Stringtabelle der aktuellen Kultur; ohne Eintrag bleibt der Schlüssel.
        /// </summary>
        public static string _Text(string _key)
        {
            // The table loads lazily. If currentCulture changes from "de" to "en", the next call
            // sees the name mismatch and reads Strings.en.txt.
            if (m_strings == null || m_stringsCulture != currentCulture.Name)
            {
                m_strings = LoadStrings(currentCulture.Name);
                m_stringsCulture = currentCulture.Name;
            }
            string value;
            // A missing key returns the key itself, so an untranslated text shows its key instead
            // of failing.
            return m_strings.TryGetValue(_key, out value) ? value : _key;
        }

        private static Dictionary<string, string> LoadStrings(string _cultureName)
        {
            Dictionary<string, string> strings = new Dictionary<string, string>();
            // A missing resource gives an empty table rather than an error, so every lookup falls
            // back to its key.
            Stream stream = typeof(MainWindow).Assembly.GetManifestResourceStream("Strings." + _cultureName + ".txt");
            if (stream != null)
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int tab = line.IndexOf('\t');
                        // Lines without a tab, or starting with one, are skipped, and a later
                        // duplicate key overwrites an earlier one. The text keeps any further tabs
                        // and turns a literal \n into a line break, e.g. "Titel<TAB>A\nB" maps
                        // Titel to two lines.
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

        /// <summary>
        /// Stays empty until a file is opened or saved. The title, the print caption and the Save
        /// As default name all read it.
        /// </summary>
        private string m_fileName = "";

        public MainWindow()
        {
            InitializeComponent();
            MultiLanguageSupport.ApplyOnControl(this);

            // The view is registered on MyApplication before it is refreshed and before the menus
            // that query it are built.
            MyApplication.MainWindow = mainView;
            mainView.RefreshViews();
            buildProtocolMenu();
            buildImportMenu();
            InitializeDeviceMenu();

            ModificationTracker.ModifiedChanged += ModificationTracker_ModifiedChanged;
            // ModifiedChanged is reached through the type, so unsubscribing on dispose stops it
            // from keeping the closed window alive and calling updateTitle on it.
            Disposed += (sender, e) => ModificationTracker.ModifiedChanged -= ModificationTracker_ModifiedChanged;
            updateTitle();
        }

        private void ModificationTracker_ModifiedChanged(object sender, EventArgs e)
        {
            updateTitle();
        }

        private void updateTitle()
        {
            string title = "EspaProg-Win";
            // E.g. a file named anlage.kdf with unsaved changes gives "EspaProg-Win - anlage.kdf
            // *".
            if (!string.IsNullOrEmpty(m_fileName))
                title += " - " + Path.GetFileName(m_fileName);
            if (ModificationTracker.IsModified())
                title += " *";
            Text = title;
        }

        #region Menü Datei

        private void menuFileOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = _Text("KDF-Dateien") + " (*.kdf)|*.kdf|" + _Text("Alle Dateien") + " (*.*)|*.*";
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;

                // On failure the file name, menus and title keep their old state. On success the
                // loaded file may carry another protocol, so the checkmarks and the import menu
                // are refreshed.
                if (!mainView.OpenKdf(dlg.FileName))
                {
                    MessageBox.Show(this, string.Format(_Text("Die Datei {0} ist keine gültige KDF-Datei."), dlg.FileName), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                m_fileName = dlg.FileName;
                updateProtocolMenu();
                buildImportMenu();
                updateTitle();
            }
        }

        private void menuFileSaveAs_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = _Text("KDF-Dateien") + " (*.kdf)|*.kdf";
                dlg.DefaultExt = "kdf";
                // Only the name part is offered, and it is empty when no file has been opened or
                // saved.
                dlg.FileName = Path.GetFileName(m_fileName);
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;

                // If SaveKdf throws, the lines below are skipped, so the file name and title keep
                // their old values.
                mainView.SaveKdf(dlg.FileName);
                m_fileName = dlg.FileName;
                updateTitle();
            }
        }

        private void menuFilePrint_Click(object sender, EventArgs e)
        {
            PrintConfiguration();
        }

        private void menuFileExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Menü Protokoll

        private void buildProtocolMenu()
        {
            // Clearing first keeps repeated calls from duplicating entries. Each item's text
            // doubles as the protocol string later passed to SetProtocol.
            menuProtocol.DropDownItems.Clear();
            foreach (string protocol in mainView.ProtocolDataSelector.GetSupportedProtocolStrings())
            {
                ToolStripMenuItem item = new ToolStripMenuItem(protocol);
                item.Click += menuProtocolItem_Click;
                menuProtocol.DropDownItems.Add(item);
            }
            updateProtocolMenu();
        }

        private void updateProtocolMenu()
        {
            foreach (ToolStripMenuItem item in menuProtocol.DropDownItems)
            {
                // Checks every item whose text equals the view's current ProtocolString. If none
                // matches, no item is checked.
                item.Checked = (item.Text == mainView.ProtocolDataSelector.ProtocolString);
            }
        }

        private void menuProtocolItem_Click(object sender, EventArgs e)
        {
            SelectProtocol(((ToolStripMenuItem)sender).Text);
        }

        /// <summary>
        /// Wählt das Protokoll der BMZ und baut Ansichten und Import-Menü neu auf.
        /// </summary>
        private void SelectProtocol(string _protocolString)
        {
            // The view must switch first, because updateProtocolMenu and buildImportMenu then read
            // the new protocol and its importers from it.
            mainView.SetProtocol(_protocolString);
            updateProtocolMenu();
            buildImportMenu();
        }

        #endregion

        #region Menü Import

        private void buildImportMenu()
        {
            menuImport.DropDownItems.Clear();
            // The importer is kept in Tag, so menuImportItem_Click can get it back without a
            // lookup.
            foreach (ITextImport importer in mainView.ProtocolDataProvider.GetAvaliableTextImporter())
            {
                ToolStripMenuItem item = new ToolStripMenuItem(importer.ImportFileDescriptionText + "...");
                item.Tag = importer;
                item.Click += menuImportItem_Click;
                menuImport.DropDownItems.Add(item);
            }
            // The separator and hints entry are added only when at least one importer exists. A
            // protocol without importers leaves the menu empty and disabled.
            if (menuImport.DropDownItems.Count > 0)
            {
                menuImport.DropDownItems.Add(new ToolStripSeparator());
                menuImport.DropDownItems.Add(_Text("Hinweise zum Import..."), null, menuImportHints_Click);
            }
            menuImport.Enabled = (menuImport.DropDownItems.Count > 0);
        }

        private void menuImportHints_Click(object sender, EventArgs e)
        {
            ReportHelper report = new ReportHelper();
            report.StartReport(_Text("Hinweise zum Import"));
            // Lists every importer available for the current protocol and shows the result in the
            // same preview used for printing.
            report.ReportElements("", mainView.ProtocolDataProvider.GetAvaliableTextImporter(), new ImporterReportMaker(), true);
            ShowReportPreview(report.FinishReport());
        }

        private void menuImportItem_Click(object sender, EventArgs e)
        {
            ITextImport importer = (ITextImport)((ToolStripMenuItem)sender).Tag;
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                // The extension appears both in the shown text and in the pattern, e.g. "Bosch CSV
                // Datei (*.csv)|*.csv" when ImportFileExtension is "*.csv".
                dlg.Filter = string.Format("{0} ({1})|{1}", importer.ImportFileDescriptionText, importer.ImportFileExtension);
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;

                // Any exception from the import, such as an InvalidDataException for missing
                // mandatory columns, is shown in a message box titled with the importer's
                // description instead of ending the program.
                try
                {
                    mainView.ImportElementTexts(importer, dlg.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, importer.ImportFileDescriptionText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #endregion
    }
}
