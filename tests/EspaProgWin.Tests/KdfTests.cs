/*
 * Round-trip and damage tests for the configuration file image. A fixed sample configuration is
 * written to bytes by KdfWriter, read back by KdfReader into fresh lists, and compared property by
 * property through a reflection-based text dump. Other tests corrupt chosen bytes and expect
 * ReadKdf to refuse the image. Further tests check that the protocol selector picks the right data
 * provider, and check KdfHelper's checksum, code table, text block and device-type conversions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EspaProgWin.DataClasses;
using EspaProgWin.KdfInterpreter;
using EspaProgWin.Protocol;
using EspaProgWin.Protocol.Settings.OutputSettings;
using IntelHexComm.KdfInterpreter;
using IntelHexComm.Structures;
using Sylelia;
using Xunit;
using static EspaProgWin.Transfer.DeviceVersionInfo;

namespace EspaProgWin.Tests
{
    public class KdfTests
    {
        // the configuration as the program holds it: the lists and objects KdfWriter and KdfReader take
        private class Configuration
        {
            public List<Rule> Rules = new List<Rule>();
            public List<RuleExclusion> Exclusions = new List<RuleExclusion>();
            public List<PagerGroup> Groups = new List<PagerGroup>();
            public List<Pager> Pagers = new List<Pager>();
            public List<SysText> CodeTexts = new List<SysText>();
            public List<ElementText> ElementTexts = new List<ElementText>();
            public EspaConfig Espa = new EspaConfig();
            public BMZ_ESPA_PortConfig BmzPort = new BMZ_ESPA_PortConfig();
            public BMZ_ESPA_PortConfig EspaPort = new BMZ_ESPA_PortConfig();
            public List<BmzZuordnung> Seconet = new List<BmzZuordnung>();
        }

        private static IProtocolSpecificDataProvider Esser()
        {
            // The provider is picked by protocol string, and its language is then set. Each test
            // creates it once and passes the same instance to both write and read.
            IProtocolSpecificDataProvider provider = new DefaultProtocolDataSelector { ProtocolString = "Esser" }.GetProtocolDataProvider();
            provider.LanguageString = "de";
            return provider;
        }

        private static Configuration BuildConfiguration(IProtocolSpecificDataProvider _provider)
        {
            Configuration c = new Configuration();
            Pager p1 = new Pager("Station 1") { PagerPhoneNumber = "101", MaxPriority = 2 };
            Pager p2 = new Pager("Station 2") { PagerPhoneNumber = "102", MaxPriority = 5 };
            c.Pagers.AddRange(new[] { p1, p2 });
            PagerGroup group = new PagerGroup("Alle");
            // Both pagers belong to the one group. The read group must therefore list pagers with
            // the same names, because Dump prints pager references by name.
            group.Pagers.AddRange(new[] { p1, p2 });
            c.Groups.Add(group);

            // The fire rule sets ranges, a custom message, counts, a bleep mode and a text
            // trigger. The round trip thus covers these fields as well as pager, group and
            // output-setting references.
            Rule fire = new Rule("Feuer") { EventEnumCode = EventCodes.Alarme, DeviceType = DeviceType.DEV_GRPMELD, RuleType = RuleTypes.InAndOut,
                DetectorGroupRangeStart = 1, DetectorGroupRangeEnd = 10, DetectorRangeStart = 1, DetectorRangeEnd = 5,
                UseCustomMessage = true, CustomMessage = "Brand", AlarmTXCount = 2, PagerBleepMode = 3,
                TextTrigger1SearchString = "EG", TextTrigger1Option = 3 };
            fire.TargetPagerList.Add(p1);
            fire.TargetPagerGroupList.Add(group);
            fire.OutputSettings.Add(new OutputSetting { SettingsId = SettingsId.OUTPUTSETTINGS_ESPA_PRIORITY, Value = "3" });
            Rule fault = new Rule("Stoerung") { EventEnumCode = EventCodes.Störungen, RuleType = RuleTypes.Out };
            fault.TargetPagerList.Add(p2);
            c.Rules.AddRange(new[] { fire, fault });
            // The exclusion points at the fire rule, so the read exclusion must refer to a rule
            // named "Feuer". Its target pager is checked the same way.
            RuleExclusion exclusion = new RuleExclusion("Keller", fire) { DetectorGroupRangeStart = 7, DetectorGroupRangeEnd = 7, BlockEspaMessage = false };
            exclusion.TargetPagerList.Add(p2);
            c.Exclusions.Add(exclusion);

            c.CodeTexts.Add(new SysText(EventCodes.Alarme, "Feueralarm"));
            c.ElementTexts.Add(new ElementText(EventCodes.Alle_Ereignisse, DeviceType.DEV_GRPMELD, 1, 12, 3, "Flur EG"));
            c.ElementTexts.Add(new ElementText(EventCodes.Alle_Ereignisse, DeviceType.DEV_OUT, 0, 7, 0, "Sirene"));
            c.Seconet.Add(new BmzZuordnung { Bmz = 1, Subnet = 2, Node = 3, Client = 4 });

            // The general record is the provider's own byte image unmarshalled into the struct.
            // The selector test checks that this image has the struct's size.
            c.Espa.ExtendedConfigBits.TkdAllgemein = Utils.buffer_to_struct<Kdf.TKDAllgemein>(_provider.GetTkdAllgemein());
            c.Espa.Flags = Kdf.ESPAKONFIG_UEBERWACHUNG;
            c.Espa.EspaAdress = 2;
            c.Espa.MessagePause = 500;
            c.Espa.TextWaitTime = 3;
            c.Espa.DefaultTextRule = "[C] [E]";
            c.Espa.EspaComTimeout = 60000;
            c.Espa.RefreshEventTime = 30;
            c.Espa.OutputProtocolCode = ProtocolVersion.Version444;
            c.Espa.AppearanceText = "K";
            c.Espa.DisappearanceText = "G";
            c.Espa.ShowEventDescriptionText = true;
            c.Espa.LeadingZeros = true;
            c.Espa.RefreshOnReset = true;
            c.Espa.AppsioErrIsNoSysErr = true;
            c.Espa.Sonderversion = Sonderversion.HospiCall;
            c.Espa.SMSConfig.SuppressGsmFaultMessage = true;
            c.Espa.SMSConfig.ServiceNumber = "+49123";
            c.Espa.SMTPConfig.Server = "mail.example";
            c.Espa.SMTPConfig.Port = 25;
            c.Espa.EspaXConfig.Username = "espax";
            c.Espa.CharacterConversions.Add(new CharacterConversion('\u00e4', 0x7B));

            // The two port configurations differ in baud rate, data bits, parity, stop bits and
            // address. Swapping them on write or read therefore breaks the comparison.
            c.BmzPort = new BMZ_ESPA_PortConfig { Baudrate = 600, DataBits = 8, Parity = ParityBits.odd, StopBit = StopBits.one, PortAdress = 1 };
            c.EspaPort = new BMZ_ESPA_PortConfig { Baudrate = 1200, DataBits = 7, Parity = ParityBits.even, StopBit = StopBits.two, PortAdress = 5, Flags = 1 };
            return c;
        }

        private static byte[] Write(Configuration _c, IProtocolSpecificDataProvider _provider)
        {
            DefaultOutputSettingsSelector outputSelector = new DefaultOutputSettingsSelector();
            // The output settings provider is chosen by _c.Espa.OutputProtocolCode, so that code
            // must be set before Write is called.
            KdfWriter writer = new KdfWriter(_c.Rules, _c.Exclusions, _c.Groups, _c.Pagers, _c.CodeTexts, _c.ElementTexts, _c.Espa, _c.BmzPort, _c.EspaPort,
                _provider, outputSelector.GetOutputSettingsProvider(_c.Espa.OutputProtocolCode), outputSelector.GetStandardSettingsProvider(), _c.Seconet);
            byte[] kdf;
            // WriteKdf reports success through its return value and hands out the image through
            // its out parameter. A failed write fails the calling test here.
            Assert.True(writer.WriteKdf(out kdf));
            return kdf;
        }

        private static bool Read(byte[] _kdf, Configuration _c, IProtocolSpecificDataProvider _provider)
        {
            // ReadKdf signals a refused image by returning false. The damage test asserts on that
            // result rather than on an exception.
            return new KdfReader(_c.Rules, _c.Exclusions, _c.Groups, _c.Pagers, _c.CodeTexts, _c.ElementTexts, _c.Espa, _c.BmzPort, _c.EspaPort,
                _provider, _c.Seconet, HardwareType.HW_FAT).ReadKdf(_kdf);
        }

        // all public properties of a data object as text; references to pagers, groups and rules by name
        private static string Dump(object _o)
        {
            // Indexers are skipped because GetValue without index arguments throws for them.
            // Sorting by name keeps the text independent of reflection order, giving a form such
            // as "A=1; B=[x, y]".
            return string.Join("; ", _o.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0).OrderBy(p => p.Name)
                .Select(p => p.Name + "=" + Value(p.GetValue(_o))));
        }

        private static string Value(object _v)
        {
            // References print as names, so objects of the written and the read configuration
            // compare equal although they are different instances.
            if (_v is Pager) return ((Pager)_v).PagerName;
            if (_v is PagerGroup) return ((PagerGroup)_v).GroupName;
            if (_v is Rule) return ((Rule)_v).Name;
            if (_v is OutputSetting) return ((OutputSetting)_v).SettingsId + ":" + ((OutputSetting)_v).Value;
            // Strings are IEnumerable of char. They are excluded here so they print as text rather
            // than as a bracketed list of characters.
            if (_v is IEnumerable && !(_v is string)) return "[" + string.Join(", ", ((IEnumerable)_v).Cast<object>().Select(Value)) + "]";
            // Objects from EspaConfig's namespace are dumped recursively, so nested
            // sub-configurations are compared field by field. Enums of that namespace fall through
            // to Convert.ToString and print their names.
            if (_v != null && _v.GetType().Namespace == typeof(EspaConfig).Namespace && !_v.GetType().IsEnum) return "{" + Dump(_v) + "}";
            return Convert.ToString(_v);
        }

        [Fact]
        public void ConfigurationSurvivesWriteAndRead()
        {
            IProtocolSpecificDataProvider provider = Esser();
            Configuration written = BuildConfiguration(provider);
            byte[] kdf = Write(written, provider);

            Configuration read = new Configuration();
            Assert.True(Read(kdf, read, provider));

            // The sequences are compared element by element, so the order of records must also
            // survive the round trip.
            Assert.Equal(written.Rules.Select(Dump), read.Rules.Select(Dump));
            Assert.Equal(written.Exclusions.Select(Dump), read.Exclusions.Select(Dump));
            Assert.Equal(written.Pagers.Select(Dump), read.Pagers.Select(Dump));
            Assert.Equal(written.Groups.Select(Dump), read.Groups.Select(Dump));
            Assert.Equal(written.ElementTexts.Select(Dump), read.ElementTexts.Select(Dump));
            Assert.Equal(written.Seconet.Select(Dump), read.Seconet.Select(Dump));
            Assert.Equal(Dump(written.Espa), Dump(read.Espa));
            Assert.Equal(Dump(written.BmzPort), Dump(read.BmzPort));
            Assert.Equal(Dump(written.EspaPort), Dump(read.EspaPort));
            // Only the alarm code text is checked, via Single, rather than comparing the whole
            // list with the written one.
            Assert.Equal("Feueralarm", read.CodeTexts.Single(t => t.EventCode == EventCodes.Alarme).Text);
        }

        [Fact]
        public void ExclusionsWithoutRuleInListAreLeftOut()
        {
            IProtocolSpecificDataProvider provider = Esser();
            Configuration written = BuildConfiguration(provider);
            // This rule is never added to Rules, so both added exclusions point at a rule that is
            // not written. Only the original "Keller" may come back.
            Rule deleted = new Rule("Geloescht");
            foreach (string name in new[] { "Lager", "Dach" })
            {
                RuleExclusion orphan = new RuleExclusion(name, deleted) { TextTrigger1SearchString = "OG" };
                orphan.TargetPagerList.Add(written.Pagers[0]);
                written.Exclusions.Add(orphan);
            }
            byte[] kdf = Write(written, provider);

            Configuration read = new Configuration();
            Assert.True(Read(kdf, read, provider));
            Assert.Equal(new[] { "Keller" }, read.Exclusions.Select(e => e.Name));
        }

        [Fact]
        public void ReadKdfRefusesDamagedFiles()
        {
            IProtocolSpecificDataProvider provider = Esser();
            byte[] kdf = Write(BuildConfiguration(provider), provider);
            int headerSize = Utils.size_of<Kdf.TKDHeader>.Size;
            // Copies the image and applies one change. If asked, it then recomputes the header
            // checksum, which is the header's last byte. That byte is zeroed first so CalcChecksum
            // over the header does not count its old value. Only the intended fault can then make
            // the read fail.
            Func<Action<byte[]>, bool, byte[]> damage = (_change, _fixHeaderChecksum) =>
            {
                byte[] copy = (byte[])kdf.Clone();
                _change(copy);
                if (_fixHeaderChecksum)
                {
                    copy[headerSize - 1] = 0;
                    copy[headerSize - 1] = KdfHelper.CalcChecksum(copy, headerSize);
                }
                return copy;
            };
            // The pager record's offset is the Adr of the header's directory entry whose Ident is
            // 'L'.
            uint pagerRecord = Utils.buffer_to_struct<Kdf.TKDHeader>(kdf).df.First(df => df.Ident == (byte)'L').Adr;

            Assert.True(Read(kdf, new Configuration(), provider));
            // An image of ten zero bytes must be refused.
            Assert.False(Read(new byte[10], new Configuration(), provider));
            // The ident is changed but the header checksum is refreshed, so the ident alone must
            // make the read fail.
            Assert.False(Read(damage(k => k[2] = (byte)'X', true), new Configuration(), provider));            // header ident
            // The header checksum byte is changed without refreshing it, so only the header
            // checksum is wrong.
            Assert.False(Read(damage(k => k[headerSize - 1]++, false), new Configuration(), provider));         // header checksum
            // A byte inside the pager record is changed with the header left intact, so the
            // record's own checksum must catch it.
            Assert.False(Read(damage(k => k[pagerRecord + 3]++, false), new Configuration(), provider));        // record checksum
            Assert.False(Read(damage(k => k[11] = 5, true), new Configuration(), provider));                    // KDF version 1.5
        }

        [Fact]
        public void ProtocolSelectorChoosesProvider()
        {
            // A device name with the protocol's name embedded between other text still selects
            // that protocol. An unknown name gives ProtocolTypes.None and the generic provider.
            DefaultProtocolDataSelector selector = new DefaultProtocolDataSelector { DeviceNameString = "xxx_ESSER_yyy" };
            Assert.Equal(ProtocolTypes.Esser, selector.ProtocolType);
            Assert.IsType<EsserDataProvider>(selector.GetProtocolDataProvider());

            selector.DeviceNameString = "unbekannt";
            Assert.Equal(ProtocolTypes.None, selector.ProtocolType);
            Assert.IsType<ProtocolSpecificDataProvider>(selector.GetProtocolDataProvider());

            // For every supported protocol string, the provider's general record must have the
            // struct's size, start with ALLGEMIDENT and carry the selector's protocol number.
            foreach (string protocol in selector.GetSupportedProtocolStrings())
            {
                selector.ProtocolString = protocol;
                byte[] record = selector.GetProtocolDataProvider().GetTkdAllgemein();
                Assert.Equal(Utils.size_of<Kdf.TKDAllgemein>.Size, record.Length);
                Assert.Equal((byte)Kdf.ALLGEMIDENT, record[0]);
                Assert.Equal(selector.ProtocolNumber, Utils.buffer_to_struct<Kdf.TKDAllgemein>(record).Protocol);
            }
        }

        [Fact]
        public void KdfHelperRules()
        {
            byte[] data = { 0x10, 0x20, 0xF0, 0 };
            // CalcChecksum returns the byte that makes all bytes sum to zero modulo 256. Here 0x10
            // + 0x20 + 0xF0 = 0x120, so the checksum is 0xE0 and the total 0x200 ends in 00.
            data[3] = KdfHelper.CalcChecksum(data, 3);
            Assert.Equal(0, data.Sum(b => b) & 0xFF);

            byte[] table = KdfHelper.BuildOneToOneCodeTable(new List<EventCodes> { EventCodes.Alarme, EventCodes.Alle_Ereignisse, EventCodes.Störungen }, 0x40);
            int size = Utils.size_of<Kdf.TKDCode>.Size;
            Kdf.TKDCode[] codes = KdfHelper.GetRecords<Kdf.TKDCode>(table, 16, size, 0).ToArray();
            // The table always holds 16 records. The assertions show the first four carrying
            // ExtCode 0x00, 0x01, 0x40 and 0xFFFF, with the low byte of each in Code.
            Assert.Equal(16 * size, table.Length);
            Assert.Equal(new ushort[] { 0x00, 0x01, 0x40, 0xFFFF }, codes.Take(4).Select(c => c.ExtCode));
            Assert.Equal(new byte[] { 0x00, 0x01, 0x40, 0xFF }, codes.Take(4).Select(c => c.Code));
            // Each record is summed over its own size, so every record carries its own checksum,
            // not just the table as a whole.
            Assert.All(Enumerable.Range(0, 16), i => Assert.Equal(0, KdfHelper.CalcChecksum(table, i * size, size)));

            // A text block built for one code and parsed back must yield the text under the
            // matching event code.
            byte[] texts = KdfHelper.BuildKdfSysTextBlock('X', new[] { new CodeTextEntry(Codes.feuer, "Feuer") });
            List<SysText> codeTexts = new List<SysText>();
            KdfHelper.BuildCodeTextList(codeTexts, texts);
            Assert.Equal("Feuer", codeTexts.Single(t => t.EventCode == EventCodes.Alarme).Text);

            // gültige Gerätetypen liegen echt zwischen DEV_UE und DEV_MAX
            Assert.Equal(DeviceType.DEV_GRPMELD, KdfHelper.KdfTypeToDeviceType(KdfHelper.DeviceTypeToKdf(DeviceType.DEV_GRPMELD)));
            // DEV_NULL, DEV_MAX and DEV_UE all read back as DEV_NULL. DEV_ANYTYPE is written as
            // the DEV_UE value, so it reads back as DEV_NULL rather than as itself.
            Assert.Equal(DeviceType.DEV_NULL, KdfHelper.KdfTypeToDeviceType((ushort)DeviceType.DEV_NULL));
            Assert.Equal(DeviceType.DEV_NULL, KdfHelper.KdfTypeToDeviceType((ushort)DeviceType.DEV_MAX));
            Assert.Equal(DeviceType.DEV_NULL, KdfHelper.KdfTypeToDeviceType((ushort)DeviceType.DEV_UE));
            Assert.Equal((ushort)DeviceType.DEV_UE, KdfHelper.DeviceTypeToKdf(DeviceType.DEV_ANYTYPE));
        }
    }
}
