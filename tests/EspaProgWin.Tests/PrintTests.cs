/*
 * Checks the printable configuration report, from the XML that MainView.CreateReport builds to the
 * pages ReportDocument renders. WriteKdf writes an Esser KDF holding at least one item of each
 * kind, so every report section has something to show. The report test parses the XML and pairs
 * each h heading with the t element that follows it. The page tests render through
 * PreviewPrintController into images, then compare PNG bytes of first pages to show that both the
 * caption and the cell contents reach page one.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Xml;
using EspaProgWin.DataClasses;
using EspaProgWin.Printing;
using EspaProgWin.Protocol;
using EspaProgWin.UserControls;
using IntelHexComm.KdfInterpreter;
using IntelHexComm.Structures;
using Reports;
using Sylelia;
using Xunit;

namespace EspaProgWin.Tests
{
    public class PrintTests
    {
        // a KDF file with rules, an exclusion, receivers, a group, element and code texts, a character conversion
        static string WriteKdf()
        {
            // The protocol is given as "Esser", while the report is later expected to show "ESSER"
            // under Eingangsprotokoll.
            IProtocolSpecificDataProvider provider = new DefaultProtocolDataSelector { ProtocolString = "Esser" }.GetProtocolDataProvider();
            // German language, so section texts match the German keys below.
            provider.LanguageString = "de";
            Pager p1 = new Pager("Station 1") { PagerPhoneNumber = "101" }, p2 = new Pager("Station 2") { PagerPhoneNumber = "102" };
            PagerGroup group = new PagerGroup("Alle");
            group.Pagers.AddRange(new[] { p1, p2 });
            // Station 1 is reached both directly and through the group; the Keller exclusion
            // targets Station 2.
            Rule fire = new Rule("Feuer") { EventEnumCode = EventCodes.Alarme, RuleType = RuleTypes.InAndOut };
            fire.TargetPagerList.Add(p1);
            fire.TargetPagerGroupList.Add(group);
            RuleExclusion exclusion = new RuleExclusion("Keller", fire);
            exclusion.TargetPagerList.Add(p2);
            // DefaultTextRule and AppearanceText are the values later looked for in the ESPA
            // Einstellungen section (in quotes) and the Meldungseinstellungen section.
            EspaConfig espa = new EspaConfig { EspaAdress = 2, MessagePause = 500, DefaultTextRule = "[C] [E]", AppearanceText = "Kommt",
                OutputProtocolCode = ProtocolVersion.Version444 };
            espa.ExtendedConfigBits.TkdAllgemein = Utils.buffer_to_struct<Kdf.TKDAllgemein>(provider.GetTkdAllgemein());
            // The report shows this entry as 'ä' (0x00E4), the character and its code point, not
            // the target byte.
            espa.CharacterConversions.Add(new CharacterConversion('\u00e4', 0x7B));
            var selector = new Protocol.Settings.OutputSettings.DefaultOutputSettingsSelector();
            // The first port config at 600 baud is expected under BMZ-Schnittstelle; the second at
            // 1200 baud under ESPA-Schnittstelle and Ausgangsprotokoll.
            KdfWriter writer = new KdfWriter(new List<Rule> { fire }, new List<RuleExclusion> { exclusion }, new List<PagerGroup> { group },
                new List<Pager> { p1, p2 }, new List<SysText> { new SysText(EventCodes.Alarme, "Feueralarm") },
                new List<ElementText> { new ElementText(EventCodes.Alle_Ereignisse, DeviceType.DEV_GRPMELD, 1, 12, 3, "Flur EG") }, espa,
                new BMZ_ESPA_PortConfig { Baudrate = 600, DataBits = 8, Parity = ParityBits.odd, StopBit = StopBits.one },
                new BMZ_ESPA_PortConfig { Baudrate = 1200, DataBits = 7, Parity = ParityBits.even, StopBit = StopBits.two, PortAdress = 5 },
                provider, selector.GetOutputSettingsProvider(espa.OutputProtocolCode), selector.GetStandardSettingsProvider(), new List<BmzZuordnung>());
            byte[] kdf;
            Assert.True(writer.WriteKdf(out kdf));
            // A random name with a .kdf extension, so runs never share a file.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".kdf");
            File.WriteAllBytes(file, kdf);
            return file;
        }

        [Fact]
        public void ReportOfOpenedConfigurationHoldsASectionPerMakerWithItsValues()
        {
            string file = WriteKdf();
            var view = new MainView();
            Assert.True(view.OpenKdf(file));
            // The file is deleted straight after opening, so the report must come entirely from
            // what the view already holds.
            File.Delete(file);

            var doc = new XmlDocument();
            // Quotes and an ampersand in the caption test escaping: LoadXml would throw on a bare
            // &, and GetAttribute returns the unescaped text.
            doc.LoadXml(view.CreateReport("Konfiguration 'A' & B"));
            Assert.Equal("Konfiguration 'A' & B", doc.DocumentElement.GetAttribute("caption"));
            // ToDictionary throws if two headings have the same text, and SelectSingleNode finds
            // the first t after each heading.
            var sections = doc.DocumentElement.SelectNodes("h").Cast<XmlNode>()
                .ToDictionary(h => h.InnerText, h => h.SelectSingleNode("following-sibling::t[1]").InnerText);

            // In each pair, the first string is an untranslated heading key and the second a text
            // its section must contain. "Station 2102" is Station 2's name and number adjacent in
            // InnerText.
            var expected = new[] {
                new[] { "ESPA Einstellungen", "\"[C] [E]\"" }, new[] { "Meldungseinstellungen", "Kommt" },
                new[] { "Eingangsprotokoll", "ESSER" }, new[] { "Ausgangsprotokoll", "1200" },
                new[] { "BMZ-Schnittstelle", "600" }, new[] { "ESPA-Schnittstelle", "1200" },
                new[] { "Regeln", "Feuer" }, new[] { "Ausnahmen", "Keller" },
                new[] { "Empfänger", "Station 2102" }, new[] { "Empfängergruppen", "Alle" },
                new[] { "Elementtexte", "Flur EG" }, new[] { "Codetexte", "Feueralarm" },
                new[] { "Zeichenkonvertierung", "'ä' (0x00E4)" } };
            // Exactly these 13 sections and no others.
            Assert.Equal(expected.Length, sections.Count);
            foreach (var e in expected)
                Assert.Contains(e[1], sections.Single(s => s.Key.StartsWith(MainWindow._Text(e[0]) + " (")).Value);
        }

        static string PagerReport(string _caption, string _firstPager)
        {
            // 120 receivers, so the list runs past one page; only the first name varies between
            // calls, and numbers run "01710", "01711" and so on.
            var pagers = Enumerable.Range(0, 120).Select(i => new Pager(i == 0 ? _firstPager : "Pager " + i) { PagerPhoneNumber = "0171" + i }).ToList();
            var report = new ReportHelper();
            report.StartReport(_caption);
            report.ReportElements("Empfänger", pagers, new PagerReportMaker(), true);
            return report.FinishReport();
        }

        static PreviewPageInfo[] Preview(string _xml)
        {
            using (var doc = new ReportDocument(_xml))
            {
                // The preview controller renders pages to images instead of a printer; Print
                // drives pagination, and GetPreviewPageInfo returns one entry per page.
                var controller = new PreviewPrintController();
                doc.PrintController = controller;
                doc.Print();
                return controller.GetPreviewPageInfo();
            }
        }

        static byte[] Png(Image _image)
        {
            using (var stream = new MemoryStream())
            {
                // PNG bytes let Assert.Equal compare rendered images by content.
                _image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void LongReportBreaksPagesWithCaptionAndCellsOnFirstPage()
        {
            var pages = Preview(PagerReport("Konfiguration A", "Pager X"));
            // The 120 rows must break onto more than one page.
            Assert.True(pages.Length > 1);

            byte[] first = Png(pages[0].Image);
            // A different caption changes page one, and a different first receiver name does too,
            // so both are drawn on the first page.
            Assert.NotEqual(first, Png(Preview(PagerReport("Konfiguration B", "Pager X"))[0].Image));
            Assert.NotEqual(first, Png(Preview(PagerReport("Konfiguration A", "Pager Y"))[0].Image));
        }
    }
}
