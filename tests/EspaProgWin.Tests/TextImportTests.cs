/*
 * Each test writes a sample file into a temp folder owned by this test instance and runs one
 * importer over it. xUnit creates a fresh instance per test, so the constructor and Dispose give
 * each test its own empty folder and remove it afterwards. AssertElement checks every imported
 * ElementText for the all-events code and its type, panel, zone, detector and text. Formats
 * covered are binary PRC records, Winmag semicolon text, Hekatron CSV and Excel, Bosch comma CSV,
 * and the Seconet XML assignment import, which yields BmzZuordnung rows rather than texts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EspaProgWin.DataClasses;
using EspaProgWin.Protocol;
using EspaProgWin.TextImport;
using Xunit;

namespace EspaProgWin.Tests
{
    public class TextImportTests : IDisposable
    {
        /// <summary>
        /// "N" formats the GUID without hyphens, so folders of separate instances never collide.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "TextImportTests_" + Guid.NewGuid().ToString("N"));

        public TextImportTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            // Recursive delete removes the sample files with the folder.
            Directory.Delete(m_dir, true);
        }

        private string WriteFile(string _name, string _text)
        {
            string path = Path.Combine(m_dir, _name);
            // Written in Encoding.Default, so umlauts such as ü reach the importer in that
            // encoding and must decode to match the expected texts.
            File.WriteAllText(path, _text, Encoding.Default);
            return path;
        }

        private static void AssertElement(ElementText _e, DeviceType _type, byte _panel, uint _zone, ushort _detector, string _text)
        {
            Assert.Equal(EventCodes.Alle_Ereignisse, _e.EventCode);
            // The fields are boxed into object arrays, so each expected value must have the
            // field's exact type (byte panel, uint zone, ushort detector) or Equal fails even on
            // equal numbers.
            Assert.Equal(new object[] { _type, _panel, _zone, _detector, _text }, new object[] { _e.DeviceType, _e.Panel, _e.Zone, _e.Detectror, _e.Text });
        }

        private static byte[] PrcRecord(byte _info, byte _panel, ushort _group, byte _detector, string _text)
        {
            // A record is 14 header bytes: info, panel, two zeros, group high byte then low byte,
            // detector and seven zeros. Group 5, for example, gives bytes 0x00, 0x05.
            var record = new List<byte> { _info, _panel, 0, 0, (byte)(_group >> 8), (byte)_group, _detector, 0, 0, 0, 0, 0, 0, 0 };
            // Then 40 text bytes in code page 850, zero-padded, making 54 bytes per record; a text
            // longer than 40 bytes makes CopyTo throw.
            var text = new byte[40];
            Encoding.GetEncoding(850).GetBytes(_text).CopyTo(text, 0);
            record.AddRange(text);
            return record.ToArray();
        }

        [Fact]
        public void PrcImportReadsGroupAndControlGroup()
        {
            string path = Path.Combine(m_dir, "texte.prc");
            var data = new List<byte>(PrcRecord(0x80, 1, 5, 3, "Treppenhaus"));
            // Its info byte differs from the first record's, and it is expected back as DEV_AE
            // with detector 0 even though 9 was written.
            data.AddRange(PrcRecord(0x81, 1, 7, 9, "Lüftung"));
            File.WriteAllBytes(path, data.ToArray());

            List<ElementText> list = new PrcTextImporter().ImportTextElements(path, ImportOptions.None);
            // Opening with FileShare.None throws an IOException while any other handle to the file
            // is still open.
            File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();     // die Datei ist wieder frei

            Assert.Equal(2, list.Count);
            AssertElement(list[0], DeviceType.DEV_GRPMELD, 1, 5, 3, "Treppenhaus");
            AssertElement(list[1], DeviceType.DEV_AE, 1, 7, 0, "Lüftung");
        }

        [Fact]
        public void WinmagImportReadsGroupDetectorAndOutputLines()
        {
            // Each row's address splits into zone and detector: 5/2 gives zone 5, detector 2,
            // while the group row 5/1 and the output row 3/1 come back with detector 0. The Nr
            // column decides which type each row gets.
            string path = WriteFile("winmag.txt",
                "Nr;Bezeichnung;Adresse;Text;Gruppe;Melder\r\n" +
                "1760;Gruppe 5;5/1;Treppenhaus;0;0\r\n" +
                "0;Melder 5/2;5/2;Büro 12;0;0\r\n" +
                "885;Ausgang 3;3/1;Sirene;0;0\r\n");

            List<ElementText> list = new WinmagTextImporter().ImportTextElements(path, ImportOptions.None);
            File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();     // die Datei ist wieder frei

            Assert.Equal(3, list.Count);
            AssertElement(list[0], DeviceType.DEV_GRPMELD, 0, 5, 0, "Treppenhaus");
            AssertElement(list[1], DeviceType.DEV_GRPMELD, 0, 5, 2, "Büro 12");
            AssertElement(list[2], DeviceType.DEV_AE, 0, 3, 0, "Sirene");
        }

        [Fact]
        public void HekatronCsvImportFindsHeaderMapsTypesAndHonoursOptionsAndAbort()
        {
            // The header is on the second line, so the importer must search for it. The quoted
            // "Flur; Nord" keeps its semicolon, and the two text lines are joined with a space.
            // Type 0 maps to DEV_GRPMELD, 2 to DEV_OUT, and the type 99 row is skipped.
            string path = WriteFile("integral.csv",
                "Integral Export;;;;;\r\n" +
                "UZ-Nr;Element-Typ;Element-Nr;Element-Sub-Nr;Text-Zeile 1;Text-Zeile 2\r\n" +
                "1;0;12;0;\"Flur; Nord\";EG\r\n" +
                "1;2;4;1;Sirene;\r\n" +
                "2;0;13;0;;\r\n" +
                "1;99;5;0;Unbekannter Typ;\r\n");
            var importer = new HekatronCsvImporter();
            int events = 0;
            // The count of 3 shows an event is raised only for kept elements, not for the skipped
            // row.
            importer.ElementTextImported += (s, e) => events++;

            List<ElementText> list = importer.ImportTextElements(path, ImportOptions.None);

            Assert.Equal(3, list.Count);
            Assert.Equal(3, events);
            AssertElement(list[0], DeviceType.DEV_GRPMELD, 1, 12, 0, "Flur; Nord EG");
            AssertElement(list[1], DeviceType.DEV_OUT, 1, 4, 1, "Sirene");
            AssertElement(list[2], DeviceType.DEV_GRPMELD, 2, 13, 0, "");

            // This option drops the row with an empty text for panel 2.
            Assert.Equal(2, importer.ImportTextElements(path, ImportOptions.NoEmptyTextElements).Count);

            // Handlers accumulate, so this one is added next to the counter; calling Abort on the
            // first event leaves just that element in the result.
            importer.ElementTextImported += (s, e) => importer.Abort();
            Assert.Single(importer.ImportTextElements(path, ImportOptions.None));
        }

        [Fact]
        public void CsvImportWithoutMandatoryColumnFails()
        {
            // Without an Element-Typ column the import throws InvalidDataException, and its
            // message names the missing column.
            string path = WriteFile("ohnetyp.csv",
                "UZ-Nr;Element-Nr;Element-Sub-Nr;Text-Zeile 1;Text-Zeile 2\r\n" +
                "1;12;0;Flur;\r\n");

            var ex = Assert.Throws<InvalidDataException>(() => new HekatronCsvImporter().ImportTextElements(path, ImportOptions.None));

            Assert.Contains("Element-Typ", ex.Message);
        }

        [Fact]
        public void BoschCsvImportReadsCommaSeparatedFile()
        {
            // Comma separated, with LF line endings and no panel column; the panel comes back as
            // 0, and an empty Melder gives detector 0.
            string path = WriteFile("bosch.csv",
                "Gruppe,Melder,Text\n" +
                "3,1,\"Halle, Tor 2\"\n" +
                "4,,Lager\n");

            List<ElementText> list = new BoschTextImporter().ImportTextElements(path, ImportOptions.None);

            Assert.Equal(2, list.Count);
            AssertElement(list[0], DeviceType.DEV_GRPMELD, 0, 3, 1, "Halle, Tor 2");
            AssertElement(list[1], DeviceType.DEV_GRPMELD, 0, 4, 0, "Lager");
        }

        [Fact]
        public void ExcelImportWithoutOleDbProviderReportsError()
        {
            // Plain text under an .xls name; the importer throws InvalidDataException and leaves a
            // non-empty LastError behind.
            string path = WriteFile("integral.xls", "keine Excel-Datei");
            var importer = new HekatronExcelImporter();

            Assert.Throws<InvalidDataException>(() => importer.ImportTextElements(path, ImportOptions.None));

            Assert.NotEqual("", importer.LastError);
        }

        [Fact]
        public void IntegralSeconetImportTakesOnlyCompleteNodes()
        {
            // The second node has no NodeADR1, so only the first node's row is imported.
            string path = WriteFile("seconet.xml",
                "<CP>" +
                "<NODE><NodeParameter SubnetAdr1=\"2\" NodeADR1=\"5\"/><ClientParameter key=\"0\" UZNr=\"7\"/></NODE>" +
                "<NODE><NodeParameter SubnetAdr1=\"2\"/><ClientParameter key=\"0\" UZNr=\"8\"/></NODE>" +
                "</CP>");
            var importer = new IntegralSeconetImporteur();

            Assert.True(importer.ImportBmzZuordnungen(path));

            BmzZuordnung row = Assert.Single(importer.GetBmzZuordnungen());
            // The row's Bmz comes from UZNr, Subnet and Node from the node attributes, and Client
            // from the key.
            Assert.Equal(new byte[] { 7, 2, 5, 0 }, new byte[] { row.Bmz, row.Subnet, row.Node, row.Client });
            // A successful import leaves LastErrorMessage null.
            Assert.Null(importer.LastErrorMessage);

            var broken = new IntegralSeconetImporteur();
            // Malformed XML makes the import return false rather than throw, and sets an error
            // message.
            Assert.False(broken.ImportBmzZuordnungen(WriteFile("kaputt.xml", "<CP><NODE>")));
            Assert.False(string.IsNullOrEmpty(broken.LastErrorMessage));
        }
    }
}
