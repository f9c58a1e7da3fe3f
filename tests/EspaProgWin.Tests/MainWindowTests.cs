/*
 * Drives the main window through opening, editing, saving and protocol switching of KDF
 * configuration files. WriteKdf builds a KDF image with KdfWriter from a protocol's general record
 * plus the given rules and element texts, and puts it in a temp file. Each test loads such a file
 * with MainView.OpenKdf, acts on child controls looked up by Name, and may then save with SaveKdf
 * and read the result back through a separate KdfReader. ModificationTracker is static, so tests
 * that read or change it rely on the assembly-wide ban on parallel runs set in StartTests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EspaProgWin.DataClasses;
using EspaProgWin.Protocol;
using EspaProgWin.Protocol.Settings.OutputSettings;
using EspaProgWin.Support;
using EspaProgWin.UserControls;
using IntelHexComm.KdfInterpreter;
using IntelHexComm.Structures;
using Sylelia;
using Xunit;
using static EspaProgWin.Transfer.DeviceVersionInfo;

namespace EspaProgWin.Tests
{
    public class MainWindowTests
    {
        // a KDF of the protocol with the named element texts and rules
        private static string WriteKdf(string _protocol, string[] _texts, params string[] _ruleNames)
        {
            // The provider is picked from the protocol string, and its general record bytes become
            // the TKDAllgemein struct, so the written KDF carries that protocol's header.
            IProtocolSpecificDataProvider provider = new DefaultProtocolDataSelector { ProtocolString = _protocol }.GetProtocolDataProvider();
            EspaConfig espa = new EspaConfig();
            espa.ExtendedConfigBits.TkdAllgemein = Utils.buffer_to_struct<Kdf.TKDAllgemein>(provider.GetTkdAllgemein());
            // Rule names keep their argument order, and every rule gets the event code Alarme,
            // which the read-back tests compare against.
            List<Rule> rules = _ruleNames.Select(n => new Rule(n) { EventEnumCode = EventCodes.Alarme }).ToList();
            // The index sets the zone: texts {"Halle 1 Nord", "Halle 1 Sued"} get zones 12 and 13,
            // with panel 1 and detector 3, so no two texts share an address.
            List<ElementText> texts = _texts.Select((t, i) => new ElementText(EventCodes.Alle_Ereignisse, DeviceType.DEV_GRPMELD, 1, (uint)(12 + i), 3, t)).ToList();
            DefaultOutputSettingsSelector output = new DefaultOutputSettingsSelector();
            byte[] kdf;
            // Every other list is empty, both port configs are defaults and output settings
            // provider 0 is used, so the file holds only the rules and texts asked for.
            new KdfWriter(rules, new List<RuleExclusion>(), new List<PagerGroup>(), new List<Pager>(), new List<SysText>(), texts, espa,
                new BMZ_ESPA_PortConfig(), new BMZ_ESPA_PortConfig(), provider, output.GetOutputSettingsProvider(0), output.GetStandardSettingsProvider(),
                new List<BmzZuordnung>()).WriteKdf(out kdf);
            // GetTempFileName creates an empty file, and WriteAllBytes then replaces its contents.
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, kdf);
            return path;
        }

        private static MainView View(Form _window)
        {
            // Find searches all nested controls; indexing [0] throws if no control is named
            // mainView.
            return (MainView)_window.Controls.Find("mainView", true)[0];
        }

        private static string[] Rows(Form _window, string _listName)
        {
            // Yields each row's Text, which is its first column, in display order.
            return ((ListView)_window.Controls.Find(_listName, true)[0]).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        private static KdfReader ReadKdf(string _fileName, List<Rule> _rules, List<ElementText> _elementTexts)
        {
            // The reader fills the lists it is given in place, so callers inspect their own lists
            // afterwards; it always uses IntegralDataProvider, whatever protocol the file holds.
            KdfReader reader = new KdfReader(_rules, new List<RuleExclusion>(), new List<PagerGroup>(), new List<Pager>(), new List<SysText>(), _elementTexts,
                new EspaConfig(), new BMZ_ESPA_PortConfig(), new BMZ_ESPA_PortConfig(), new IntegralDataProvider(), new List<BmzZuordnung>(), HardwareType.HW_UNKNOWN);
            // A KDF the reader refuses fails the calling test right here.
            Assert.True(reader.ReadKdf(File.ReadAllBytes(_fileName)));
            return reader;
        }

        private static ToolStripMenuItem Menu(Form _window, string _text)
        {
            // Menu texts are translated through _Text, so callers pass the untranslated key;
            // Single throws when no item or more than one item matches.
            return _window.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(m => m.Text == MainWindow._Text(_text));
        }

        [Fact]
        public void WindowStartsWithViewsAndMenus()
        {
            MainWindow window = new MainWindow();
            // Showing the window and pumping messages lets its load handling run before the
            // assertions below.
            window.Show();
            Application.DoEvents();
            MainView view = View(window);

            Assert.Same(view, MyApplication.MainWindow);
            // ESSER is the protocol the window starts with.
            Assert.Equal("ESSER", view.ProtocolDataSelector.ProtocolString);
            Assert.IsType<EsserDataProvider>(view.ProtocolDataProvider);
            ToolStripMenuItem[] protocols = Menu(window, "Protokoll").DropDownItems.Cast<ToolStripMenuItem>().ToArray();
            // The Protokoll menu must list exactly the supported protocols, in the same order.
            Assert.Equal(view.ProtocolDataSelector.GetSupportedProtocolStrings(), protocols.Select(m => m.Text));
            Assert.Equal(new[] { "ESSER" }, protocols.Where(m => m.Checked).Select(m => m.Text));
            Assert.True(Menu(window, "Import").DropDownItems.Count > 0);
            Assert.NotEmpty(Rows(window, "settingsList"));
            window.Close();
        }

        [Fact]
        public void OpenFillsViewsAndRefusedFileChangesNothing()
        {
            string kdf = WriteKdf("INTEGRAL", new[] { "Flur EG" }, "Feuer", "Stoerung");
            string damaged = Path.GetTempFileName();
            // A truncated copy holding only the first 300 bytes of the valid file, which OpenKdf
            // must refuse.
            File.WriteAllBytes(damaged, File.ReadAllBytes(kdf).Take(300).ToArray());
            using (MainWindow window = new MainWindow())
            {
                MainView view = View(window);
                // Opening an INTEGRAL file switches the view's provider away from the ESSER
                // default, as checked below.
                Assert.True(view.OpenKdf(kdf));

                Assert.Equal(new[] { "Feuer", "Stoerung" }, Rows(window, "listRules"));
                // The element text control wraps an ObjectListView, whose GetObject maps a row
                // back to its ElementText.
                ObjectList.ObjectListView<ElementText> texts = ((ElementTextObjectListCtrl)window.Controls.Find("elementTextCtrl", true)[0]).ObjectListCtrl;
                Assert.Equal(new[] { "Flur EG" }, texts.Items.Cast<ListViewItem>().Select(i => texts.GetObject(i).Text));
                Assert.IsType<IntegralDataProvider>(view.ProtocolDataProvider);

                // References are kept so that Assert.Same can show a refused open keeps the very
                // same provider and config objects, not merely equal ones.
                IProtocolSpecificDataProvider provider = view.ProtocolDataProvider;
                EspaConfig config = view.espaConfig;
                Assert.False(view.OpenKdf(damaged));
                Assert.Equal(new[] { "Feuer", "Stoerung" }, Rows(window, "listRules"));
                Assert.Same(provider, view.ProtocolDataProvider);
                Assert.Same(config, view.espaConfig);
            }
        }

        [Fact]
        public void SaveWritesWhatKdfReaderReadsBack()
        {
            string kdf = WriteKdf("INTEGRAL", new[] { "Flur EG" }, "Feuer", "Stoerung");
            string saved = Path.GetTempFileName();
            using (MainWindow window = new MainWindow())
            {
                MainView view = View(window);
                Assert.True(view.OpenKdf(kdf));
                // Forcing the flag on first means the False check below can only pass if SaveKdf
                // clears it.
                ModificationTracker.SetModified();
                view.SaveKdf(saved);
                Assert.False(ModificationTracker.IsModified());
            }

            List<Rule> rules = new List<Rule>();
            // 38 is the protocol number the reader finds in the saved INTEGRAL file.
            Assert.Equal(38, ReadKdf(saved, rules, new List<ElementText>()).ProtocolNo);
            Assert.Equal(new[] { "Feuer", "Stoerung" }, rules.Select(r => r.Name));
        }

        [Fact]
        public void DeleteInElementTextsViewReachesSavedKdf()
        {
            string kdf = WriteKdf("INTEGRAL", new[] { "Halle 1 Nord", "Halle 1 Sued" });
            string saved = Path.GetTempFileName();
            using (MainWindow window = new MainWindow())
            {
                // Showing the window creates the handles that the tab switch, row selection and
                // key handling below work on.
                window.Show();
                MainView view = View(window);
                Assert.True(view.OpenKdf(kdf));
                ((TabControl)window.Controls.Find("tabViews", true)[0]).SelectedTab = (TabPage)window.Controls.Find("tabElementTexts", true)[0];
                ListView texts = ((ElementTextObjectListCtrl)window.Controls.Find("elementTextCtrl", true)[0]).ObjectListCtrl;
                // Selects the first row, "Halle 1 Nord".
                texts.Items[0].Selected = true;
                // OnKeyDown is protected on Control, so reflection calls it to deliver a Delete
                // key press to the list without focus or a message loop.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(texts, new object[] { new KeyEventArgs(Keys.Delete) });

                // A trailing asterisk in the title marks unsaved changes.
                Assert.EndsWith("*", window.Text);
                view.SaveKdf(saved);
            }

            List<ElementText> elementTexts = new List<ElementText>();
            ReadKdf(saved, new List<Rule>(), elementTexts);
            // Only the unselected second text is left in the saved file.
            Assert.Equal(new[] { "Halle 1 Sued" }, elementTexts.Select(t => t.Text));
        }

        [Fact]
        public void ProtocolMenuSwitchesProviderGeneralRecordAndImporters()
        {
            using (MainWindow window = new MainWindow())
            {
                MainView view = View(window);
                // Clearing first means the later IsModified check proves the menu click itself
                // marked the change.
                ModificationTracker.ClearModified();
                // PerformClick runs the same handler as a user's click.
                Menu(window, "Protokoll").DropDownItems.Cast<ToolStripItem>().Single(m => m.Text == "INTEGRAL").PerformClick();

                Assert.IsType<IntegralDataProvider>(view.ProtocolDataProvider);
                // 0x26 is 38, the protocol number the save test reads back for INTEGRAL.
                Assert.Equal(0x26, view.espaConfig.ExtendedConfigBits.TkdAllgemein.Protocol);
                // Only Import items with a Tag count; each one's text is an importer description
                // plus "...", in the order IntegralDataProvider returns its importers.
                Assert.Equal(new IntegralDataProvider().GetAvaliableTextImporter().Select(i => i.ImportFileDescriptionText + "..."),
                    Menu(window, "Import").DropDownItems.Cast<ToolStripItem>().Where(m => m.Tag != null).Select(m => m.Text));
                Assert.True(ModificationTracker.IsModified());
                Assert.EndsWith("*", window.Text);
            }
        }
    }
}
