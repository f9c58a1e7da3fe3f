/*
 * Holds a complete device configuration in fields (rule, exclusion, pager, group and text lists,
 * EspaConfig and two port configurations), reads and writes it as KDF byte data, and shows it in
 * list views. The provider chosen through m_protocolDataSelector supplies the general record, the
 * BMZ port settings, the code texts and the input settings, and SetProtocol and OpenKdf replace
 * it. readKdf fills new containers and swaps them in only when reading succeeds. RefreshViews
 * rebuilds every list from the fields and records where the input settings start, which the
 * double-click handler needs. ModificationTracker is set on edits and cleared after loading or
 * saving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using EspaProgWin.DataClasses;
using EspaProgWin.Forms;
using EspaProgWin.KdfInterpreter;
using EspaProgWin.Protocol;
using EspaProgWin.Protocol.Settings.InputSettings;
using EspaProgWin.Protocol.Settings.OutputSettings;
using EspaProgWin.Support;
using EspaProgWin.TextImport;
using IntelHexComm.KdfInterpreter;
using IntelHexComm.Structures;
using static IntelHexComm.Structures.Kdf;
using static EspaProgWin.Transfer.DeviceVersionInfo;

namespace EspaProgWin.UserControls
{
    /// <summary>
    /// Hält die Konfiguration (Regeln, Ausnahmen, Empfänger, Gruppen, Texte, Einstellungen) und zeigt sie an.
    /// </summary>
    public partial class MainView : UserControl
    {
        #region Konfiguration

        /// <summary>
        /// The selector holds the current protocol. m_protocolDataProvider is derived from it and
        /// has to be fetched again whenever the protocol number or string changes.
        /// </summary>
        private readonly IProtocolDataSelector m_protocolDataSelector = new DefaultProtocolDataSelector();
        private readonly IOutputSettingsSelector m_outputSettingsSelector = new DefaultOutputSettingsSelector();
        private IProtocolSpecificDataProvider m_protocolDataProvider;
        private TextRuleHelper m_textRuleHelper = new TextRuleHelper();

        /// <summary>
        /// readKdf and ImportElementTexts replace these lists with new instances instead of
        /// refilling them, so references kept from before a load point to the old data.
        /// </summary>
        private List<Rule> m_rules = new List<Rule>();
        private List<RuleExclusion> m_exclusions = new List<RuleExclusion>();
        private List<Pager> m_pagers = new List<Pager>();
        private List<PagerGroup> m_pagerGroups = new List<PagerGroup>();
        private List<SysText> m_codeTexts = new List<SysText>();
        private List<ElementText> m_elementTexts = new List<ElementText>();
        private BMZ_ESPA_PortConfig m_bmzPortConfig = new BMZ_ESPA_PortConfig();
        private BMZ_ESPA_PortConfig m_espaPortConfig = new BMZ_ESPA_PortConfig();

        /// <summary>
        /// Public fields that readKdf replaces with new objects; code holding the earlier instance
        /// does not see a loaded file.
        /// </summary>
        public EspaConfig espaConfig = new EspaConfig();
        public List<BmzZuordnung> bmzZuordnungen = new List<BmzZuordnung>();

        #endregion

        // Eingangs-Einstellungen, wie sie in der Einstellungsliste ab m_inputSettingsOffset stehen
        private List<InputSettingsDefinition> m_inputSettings = new List<InputSettingsDefinition>();
        /// <summary>
        /// Row index in the settings list of the first input setting. RefreshViews sets it, and
        /// settingsList_DoubleClick subtracts it to find the setting.
        /// </summary>
        private int m_inputSettingsOffset;

        public MainView()
        {
            // InitializeComponent has to run before SetProtocol, because SetProtocol ends in
            // RefreshViews, which fills the controls.
            InitializeComponent();
            // Protokoll des leeren allgemeinen Datensatzes
            SetProtocol(Sylelia.Utils.buffer_to_struct<TKDAllgemein>(FixKdf.TKDAllgemein).Protocol);
            // This works only after SetProtocol, because that call is what sets
            // m_protocolDataProvider.
            espaConfig.DefaultTextRule = m_protocolDataProvider.DefaultTextRule;
            // The default serial parameters depend on the output protocol code of the fresh
            // EspaConfig, because OutputSettingsProvider is looked up from it.
            SerialConfig comParameter = OutputSettingsProvider.DefaultComParameter;
            m_espaPortConfig.Baudrate = comParameter.Baudrate;
            m_espaPortConfig.DataBits = (byte)comParameter.DataBits;
            m_espaPortConfig.Parity = comParameter.ParityBits;
            m_espaPortConfig.StopBit = comParameter.StopBits;
        }

        #region Provider

        public IProtocolSpecificDataProvider ProtocolDataProvider
        {
            get { return m_protocolDataProvider; }
        }

        public IProtocolDataSelector ProtocolDataSelector
        {
            get { return m_protocolDataSelector; }
        }

        /// <summary>
        /// Looked up on every access, so it always matches the current
        /// espaConfig.OutputProtocolCode, including after a load replaces espaConfig.
        /// </summary>
        public IOutputSettingsProvider OutputSettingsProvider
        {
            get { return m_outputSettingsSelector.GetOutputSettingsProvider(espaConfig.OutputProtocolCode); }
        }

        public IOutputSettingsProvider StandardSettingsProvider
        {
            get { return m_outputSettingsSelector.GetStandardSettingsProvider(); }
        }

        public TextRuleHelper GetTextRuleHelper()
        {
            return m_textRuleHelper;
        }

        public void SetTextRuleHelper(TextRuleHelper _textRuleHelper)
        {
            m_textRuleHelper = _textRuleHelper;
        }

        #endregion

        #region Protokoll, Öffnen, Speichern, Import

        /// <summary>
        /// Wählt das Protokoll der BMZ; der allgemeine Datensatz, die BMZ-Schnittstelle und die Codetexte
        /// kommen dann vom Provider des Protokolls.
        /// </summary>
        public void SetProtocol(string _protocolString)
        {
            // This overload marks the configuration as modified and refreshes the views. The byte
            // overload below does neither.
            m_protocolDataSelector.ProtocolString = _protocolString;
            useProtocolDataProvider();
            ModificationTracker.SetModified();
            RefreshViews();
        }

        /// <summary>
        /// Switches only the provider and the parts loaded from it, without marking a change or
        /// redrawing.
        /// </summary>
        private void SetProtocol(byte _protocolNumber)
        {
            m_protocolDataSelector.ProtocolNumber = _protocolNumber;
            useProtocolDataProvider();
        }

        private void useProtocolDataProvider()
        {
            // The language is set right after the provider is fetched, before any texts are read
            // from it.
            m_protocolDataProvider = m_protocolDataSelector.GetProtocolDataProvider();
            m_protocolDataProvider.LanguageString = MainWindow.currentCulture.Name;

            // The provider's general record replaces the one in espaConfig. The BMZ port settings
            // are read into the existing m_bmzPortConfig object.
            TKDAllgemein allgemein = Sylelia.Utils.buffer_to_struct<TKDAllgemein>(m_protocolDataProvider.GetTkdAllgemein());
            espaConfig.ExtendedConfigBits.TkdAllgemein = allgemein;
            KdfReader.ReadTkdSio(m_protocolDataProvider.GetBMZSio(), m_bmzPortConfig);
            // Lets the provider apply its device-specific values to espaConfig after the general
            // record has been set.
            m_protocolDataProvider.SetDeviceSpecificConfig(espaConfig);

            // The list is emptied first so that only the code texts of the new provider remain.
            m_codeTexts.Clear();
            KdfHelper.GetSupportedCodeTextList(m_codeTexts, m_protocolDataProvider);
        }

        /// <summary>
        /// Liest eine KDF-Datei. Weist KdfReader sie zurück, bleibt die Konfiguration unverändert.
        /// </summary>
        /// <returns>false, wenn die Datei keine gültige KDF ist</returns>
        public bool OpenKdf(string _fileName)
        {
            // File.ReadAllBytes throws if the file cannot be read; that exception reaches the
            // caller.
            byte[] kdf = File.ReadAllBytes(_fileName);
            byte protocolNo;
            // The first read uses the current provider. If it fails, no field has changed yet and
            // the method returns false.
            if (!readKdf(kdf, m_protocolDataProvider, out protocolNo))
                return false;

            // If the file names another protocol, the data is read again with that protocol's
            // provider. For example, with protocol 3 active and a file for protocol 5, the
            // selector switches to 5 and the fields from the first read are overwritten.
            if (protocolNo != m_protocolDataSelector.ProtocolNumber)
            {
                // erneut lesen mit dem Provider des Protokolls der Datei
                m_protocolDataSelector.ProtocolNumber = protocolNo;
                m_protocolDataProvider = m_protocolDataSelector.GetProtocolDataProvider();
                m_protocolDataProvider.LanguageString = MainWindow.currentCulture.Name;
                readKdf(kdf, m_protocolDataProvider, out protocolNo);
            }
            // Unlike useProtocolDataProvider, the list is not cleared here, so this works on the
            // code texts just read from the file.
            KdfHelper.GetSupportedCodeTextList(m_codeTexts, m_protocolDataProvider);

            // A freshly loaded file counts as unmodified.
            ModificationTracker.ClearModified();
            RefreshViews();
            return true;
        }

        private bool readKdf(byte[] _kdf, IProtocolSpecificDataProvider _protocolData, out byte _protocolNo)
        {
            // The reader fills new containers, so a failed read leaves every field of the view as
            // it was.
            List<Rule> rules = new List<Rule>();
            List<RuleExclusion> exclusions = new List<RuleExclusion>();
            List<Pager> pagers = new List<Pager>();
            List<PagerGroup> pagerGroups = new List<PagerGroup>();
            List<SysText> codeTexts = new List<SysText>();
            List<ElementText> elementTexts = new List<ElementText>();
            List<BmzZuordnung> zuordnungen = new List<BmzZuordnung>();
            EspaConfig config = new EspaConfig();
            BMZ_ESPA_PortConfig bmzPortConfig = new BMZ_ESPA_PortConfig();
            BMZ_ESPA_PortConfig espaPortConfig = new BMZ_ESPA_PortConfig();

            KdfReader reader = new KdfReader(rules, exclusions, pagerGroups, pagers, codeTexts, elementTexts, config,
                bmzPortConfig, espaPortConfig, _protocolData, zuordnungen, HardwareType.HW_UNKNOWN);
            // Set before reading because an out parameter must be assigned on every path; a failed
            // read reports 0.
            _protocolNo = 0;
            if (!reader.ReadKdf(_kdf))
                return false;

            _protocolNo = reader.ProtocolNo;
            // Reached only after a successful read. Every field is replaced at once, including the
            // public espaConfig and bmzZuordnungen.
            m_rules = rules;
            m_exclusions = exclusions;
            m_pagers = pagers;
            m_pagerGroups = pagerGroups;
            m_codeTexts = codeTexts;
            m_elementTexts = elementTexts;
            bmzZuordnungen = zuordnungen;
            espaConfig = config;
            m_bmzPortConfig = bmzPortConfig;
            m_espaPortConfig = espaPortConfig;
            return true;
        }

        /// <summary>
        /// Schreibt die Konfiguration als KDF-Datei.
        /// </summary>
        public void SaveKdf(string _fileName)
        {
            // File.WriteAllBytes overwrites an existing file. The modified flag is cleared only
            // after writing succeeds.
            File.WriteAllBytes(_fileName, WriteKdf());
            ModificationTracker.ClearModified();
        }

        /// <summary>
        /// Die Konfiguration als KDF-Daten (Speichern und Übertragen in das Modul).
        /// </summary>
        public byte[] WriteKdf()
        {
            // The writer gets both the output settings provider, looked up from espaConfig now,
            // and the standard settings provider, alongside all configuration fields.
            KdfWriter writer = new KdfWriter(m_rules, m_exclusions, m_pagerGroups, m_pagers, m_codeTexts, m_elementTexts, espaConfig,
                m_bmzPortConfig, m_espaPortConfig, m_protocolDataProvider, OutputSettingsProvider, StandardSettingsProvider, bmzZuordnungen);
            byte[] kdf;
            writer.WriteKdf(out kdf);
            return kdf;
        }

        /// <summary>
        /// Importiert die Elementtexte aus der Exportdatei der Zentrale; sie ersetzen die bisherigen.
        /// Fehler des Importers kommen als Exception.
        /// </summary>
        public void ImportElementTexts(ITextImport _importer, string _fileName)
        {
            // The importer's result replaces the list. If the importer throws, the old element
            // texts and the modified state stay unchanged.
            m_elementTexts = _importer.ImportTextElements(_fileName, ImportOptions.NoEmptyTextElements);
            ModificationTracker.SetModified();
            RefreshViews();
        }

        #endregion

        #region Ansichten

        /// <summary>
        /// Füllt alle Listen neu aus der Konfiguration.
        /// </summary>
        public void RefreshViews()
        {
            // fillListView stores each object in the item's Tag, and showDetails reads it back
            // from there for the selected row.
            fillListView(listRules, m_rules, RuleDisplayHelper.RuleToListViewItem);
            fillListView(listExclusions, m_exclusions, RuleDisplayHelper.RuleToListViewItem);
            fillListView(listPagers, m_pagers, DataDisplayHelper.PagerToListViewItem);
            fillListView(listPagerGroups, m_pagerGroups, DataDisplayHelper.PagerGroupToListViewItem);
            elementTextCtrl.SetElements(m_elementTexts);

            // settingsList_DoubleClick treats row 0 as the text rule, so the first entry from
            // MessagePreferencesToDetails has to stay the text rule.
            Details settings = new Details();
            settings.AddRange(DataDisplayHelper.MessagePreferencesToDetails(espaConfig, m_protocolDataProvider));
            settings.Add("BMZ-Schnittstelle", "");
            settings.AddRange(DataDisplayHelper.SerialPortConfigToDetails(m_bmzPortConfig));
            settings.Add("ESPA-Schnittstelle", "");
            settings.AddRange(DataDisplayHelper.SerialPortConfigToDetails(m_espaPortConfig));
            settings.Add("Eingangsprotokoll", m_protocolDataSelector.ProtocolString);
            // The input settings are fetched from the provider again, and their current values are
            // read from the general record, which is passed by reference.
            m_inputSettings = m_protocolDataProvider.GetSupportedInputSettings();
            KdfHelper.ReadInputSettings(m_inputSettings, ref espaConfig.ExtendedConfigBits.TkdAllgemein);
            // Taken before the input settings are added. For example, if 12 rows come before them,
            // input setting 0 is row 12.
            m_inputSettingsOffset = settings.Count;
            settings.AddRange(DataDisplayHelper.InputSettingsToDetails(m_inputSettings));
            settingsList.Objects.Set(settings);

            // The lists have just been rebuilt, so the old selection details no longer apply.
            detailsList.Objects.Clear();
        }

        private static void fillListView<T>(ListView _listView, List<T> _objects, Func<T, ListViewItem> _toItem)
        {
            // BeginUpdate and EndUpdate keep the list from redrawing for every added item.
            _listView.BeginUpdate();
            _listView.Items.Clear();
            foreach (T obj in _objects)
            {
                ListViewItem item = _toItem(obj);
                item.Tag = obj;
                _listView.Items.Add(item);
            }
            // Each column gets the width of its widest text, header included, plus 12 pixels. For
            // example, a 40-pixel header with a longest cell of 95 pixels gives 107.
            foreach (ColumnHeader column in _listView.Columns)
            {
                int width = TextRenderer.MeasureText(column.Text, _listView.Font).Width;
                foreach (ListViewItem item in _listView.Items)
                {
                    // Items with fewer subitems than columns are skipped for that column.
                    if (column.Index < item.SubItems.Count)
                        width = Math.Max(width, TextRenderer.MeasureText(item.SubItems[column.Index].Text, _listView.Font).Width);
                }
                column.Width = width + 12;
            }
            _listView.EndUpdate();
        }

        private void showDetails(ListView _listView, Func<object, List<KeyValuePair<string, string>>> _toDetails)
        {
            // Only the first selected item is shown; with nothing selected, the details are
            // cleared.
            if (_listView.SelectedItems.Count > 0)
                detailsList.Objects.Set(_toDetails(_listView.SelectedItems[0].Tag));
            else
                detailsList.Objects.Clear();
        }

        private void listRules_SelectedIndexChanged(object sender, EventArgs e)
        {
            showDetails(listRules, o => RuleDisplayHelper.RuleToDetailsList((Rule)o, false));
        }

        private void listExclusions_SelectedIndexChanged(object sender, EventArgs e)
        {
            showDetails(listExclusions, o => RuleDisplayHelper.RuleToDetailsList((RuleExclusion)o, true));
        }

        private void listPagers_SelectedIndexChanged(object sender, EventArgs e)
        {
            showDetails(listPagers, o => DataDisplayHelper.PagerToDetailsList((Pager)o));
        }

        private void listPagerGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            showDetails(listPagerGroups, o => DataDisplayHelper.PagerGroupToDetailsCsv((PagerGroup)o));
        }

        /// <summary>
        /// Läuft nach der Taste des Elementtext-Steuerelements: hat Entf Zeilen entfernt, sind die übrigen die Elementtexte.
        /// </summary>
        private void elementTextCtrl_KeyDown(object sender, KeyEventArgs e)
        {
            ObjectList.ObjectListView<ElementText> list = elementTextCtrl.ObjectListCtrl;
            // Changes are detected by count only. If the list still has as many rows as
            // m_elementTexts, nothing is copied.
            if (list.Items.Count == m_elementTexts.Count)
                return;

            // A new list is built from the rows left in the control, in their displayed order.
            m_elementTexts = new List<ElementText>();
            foreach (ListViewItem item in list.Items)
            {
                m_elementTexts.Add(list.GetObject(item));
            }
            ModificationTracker.SetModified();
        }

        private void tabViews_SelectedIndexChanged(object sender, EventArgs e)
        {
            detailsList.Objects.Clear();
        }

        /// <summary>
        /// Text-Regel bearbeiten (erster Eintrag der Einstellungsliste).
        /// </summary>
        private void EditTextRule()
        {
            // The new rule and the helper settings are taken over only when the dialog closes with
            // OK.
            using (TextRuleEditForm dlg = MyApplication.CreateTextRuleEditForm(espaConfig.DefaultTextRule))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    espaConfig.DefaultTextRule = dlg.TextRule;
                    MyApplication.StoreNewTextRuleHelperSettings(dlg.TextRuleHelper);
                    ModificationTracker.SetModified();
                }
            }
        }

        private void settingsList_DoubleClick(object sender, EventArgs e)
        {
            if (settingsList.SelectedIndices.Count == 0)
                return;

            int index = settingsList.SelectedIndices[0];
            // Row 0 opens the text rule editor. Other rows before m_inputSettingsOffset have no
            // action.
            if (index == 0)
            {
                EditTextRule();
                RefreshViews();
                return;
            }

            // Example: with an offset of 12, a double-click on row 14 selects input setting 2.
            int settingIndex = index - m_inputSettingsOffset;
            if (settingIndex >= 0 && settingIndex < m_inputSettings.Count)
            {
                // Only settings of type ActionInputSetting react; they run their action with their
                // own parameter, and the views are rebuilt afterwards.
                ActionInputSetting actionSetting = m_inputSettings[settingIndex] as ActionInputSetting;
                if (actionSetting != null)
                {
                    actionSetting.Action(actionSetting.ActionParam);
                    RefreshViews();
                }
            }
        }

        #endregion
    }
}
