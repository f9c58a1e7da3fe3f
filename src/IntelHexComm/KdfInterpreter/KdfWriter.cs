/*
 * Turns the rules, exclusions, pagers, pager groups, texts, port and protocol settings, output
 * settings and SecoNet assignments handed to the constructor into one binary KDF image. WriteKdf
 * runs three steps in a fixed order: createKdfRecords converts the inputs into typed record lists
 * held in fields, createKdfBuffer sizes a byte array from those lists, and copyKdfRecords writes a
 * header, five fixed blocks and the record tables into it. Records refer to each other by 1-based
 * numbers handed out during conversion and kept in reference-equality maps, so cross-references
 * depend on object identity. Each table is tagged in the header by a one-character ident looked up
 * in m_kdfTableIdentMap.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using IntelHexComm;
using IntelHexComm.Structures;
using static IntelHexComm.Structures.Kdf;
using EspaProgWin.Protocol;
using OutputSettings = EspaProgWin.Protocol.Settings.OutputSettings;
using SyleliaHelper = Sylelia.Utils;
using EspaProgWin.DataClasses;
using EspaProgWin.KdfInterpreter;

namespace IntelHexComm.KdfInterpreter
{
    /// <summary>
    /// Klasse zum Erzeugen einer KDF-Datei
    /// </summary>
    public class KdfWriter : IKdfWriter
    {
        /// <summary>
        /// Converts one grouped source element into its KDF record, given the ushort key under
        /// which fillFromMap grouped it (a rule number for exclusions); the record number and
        /// checksum are set afterwards by fillFromMap.
        /// </summary>
        private delegate K ConvertToKdfCallback<T, K>(T _element, ushort _key);

        /// <summary>
        /// Zu parsende Pager-Liste
        /// </summary>
        private List<Pager> m_pagerList;

        /// <summary>
        /// Zu parsende Pager-Groupen-Liste
        /// </summary>
        private List<PagerGroup> m_pagerGroupList;

        /// <summary>
        /// Zu parsende Regel-Liste
        /// </summary>
        private List<Rule> m_rulesList;

        /// <summary>
        /// Zu parsende Ausschlußregel-Liste
        /// </summary>
        private List<RuleExclusion> m_exclusionList;

        /// <summary>
        /// Zu parsende Code-Text-Liste
        /// </summary>
        private List<SysText> m_codeTextList;

        /// <summary>
        /// Zu parsende Element-Text-Liste
        /// </summary>
        private List<ElementText> m_elementTextList;

        /// <summary>
        /// Zu parsende ESPA-Config
        /// </summary>
        private EspaConfig m_espaConfig;

        /// <summary>
        /// Zu parsende ESPA-Port-Konfiguration
        /// </summary>
        private BMZ_ESPA_PortConfig m_bmzPortConfig;

        /// <summary>
        /// Zu parsende Ausgabe-Port-Konfiguration
        /// </summary>
        private BMZ_ESPA_PortConfig m_outputPortConfig;

        /// <summary>
        /// Die ermittelte KdfRegel-Liste
        /// </summary>
        private List<TKDEspaRegel> m_kdfRules = new List<TKDEspaRegel>();
        /// <summary>
        /// Die ermittelte KdfAusnahme-Liste
        /// </summary>
        private List<TKDEspaAusnahme> m_kdfExclusions = new List<TKDEspaAusnahme>();
        /// <summary>
        /// Die ermittelte KdfPagerGrp-Liste
        /// </summary>
        private List<TKDEspaPagerGrp> m_kdfPagerGroups = new List<TKDEspaPagerGrp>();
        /// <summary>
        /// Die ermittelte KdfPager-Liste
        /// </summary>
        private List<TKDEspaPager> m_kdfPagers = new List<TKDEspaPager>();
        /// <summary>
        /// Die ermittelte Regel->Pager-Relations-Liste
        /// </summary>
        private List<TKDPagerRelation> m_kdfRuleToPager = new List<TKDPagerRelation>();
        /// <summary>
        /// Die ermittelte Ausnahme->Pager-Relations-Liste
        /// </summary>
        private List<TKDPagerRelation> m_kdfExclusionToPager = new List<TKDPagerRelation>();
        /// <summary>
        /// Die ermittelte PagerGrp->Pager-Relations-Liste
        /// </summary>
        private List<TKDPagerGrpZuPager> m_kdfPagerGroupToPager = new List<TKDPagerGrpZuPager>();

        /// <summary>
        /// Holds the single ESPA configuration record built by EspaConfigToKdf, tagged 'K'.
        /// </summary>
        private List<TKDEspaKonfig> m_kdfEspaKonfig = new List<TKDEspaKonfig>();

        /// <summary>
        /// Text trigger records from rules and exclusions, numbered in one sequence across both
        /// lists by processTextTriggers.
        /// </summary>
        private List<TKDTextTrigger> m_kdfTextTrigger = new List<TKDTextTrigger>();
        /// <summary>
        /// Links from a rule number to a trigger number; relation numbers in this list start at 1.
        /// </summary>
        private List<TKDTriggerRelation> m_kdfRuleToTrigger = new List<TKDTriggerRelation>();
        /// <summary>
        /// Same as the rule trigger links but keyed by exclusion number and tagged 'W'; its
        /// relation numbers start at 1 again.
        /// </summary>
        private List<TKDTriggerRelation> m_kdfExclusionToTrigger = new List<TKDTriggerRelation>();

        /// <summary>
        /// One record per entry in the configured character conversions, numbered from 1 in list
        /// order.
        /// </summary>
        private List<TKDUnicodeKonvert> m_kdfUnicodeKonvert = new List<TKDUnicodeKonvert>();

        private List<TKDCode> m_kdfCodeTable = new List<TKDCode>();
        /// <summary>
        /// Element text records built from m_elementTextList, tagged 'T'.
        /// </summary>
        private List<TKDText> m_kdfTextTable = new List<TKDText>();
        /// <summary>
        /// createKdfRecords adds two port records here: number 1 for the BMZ port, number 2 for the
        /// output port.
        /// </summary>
        private List<TKDSio> m_kdfSios = new List<TKDSio>();

        /// <summary>
        /// Output setting records, each pointing into the shared value container by offset and
        /// length; their numbers run on across rule and exclusion settings.
        /// </summary>
        private List<TKDOutputSettingsNew> m_kdfOutputSettings = new List<TKDOutputSettingsNew>();
        /// <summary>
        /// Links from a rule number to an output setting number, tagged 'b'.
        /// </summary>
        private List<TKDSettingsRelation> m_kdfSettingsToRule = new List<TKDSettingsRelation>();
        /// <summary>
        /// Links from an exclusion number to an output setting number, tagged 'd'.
        /// </summary>
        private List<TKDSettingsRelation> m_kdfSettingsToExclusion = new List<TKDSettingsRelation>();
        /// <summary>
        /// Holds the value container record whose data is the concatenation of all setting values
        /// referenced by the output setting records.
        /// </summary>
        private List<TKDValueContainer> m_kdfValueContainer = new List<TKDValueContainer>();
        /// <summary>
        /// SecoNet assignment records, one per entry of m_seconetList, tagged 'g'.
        /// </summary>
        private List<TKDSecoNetTable> m_kdfSeconetTable = new List<TKDSecoNetTable>();

        /// <summary>
        /// Source list of SecoNet assignments, converted in list order by SeconetToKdf.
        /// </summary>
        private List<BmzZuordnung> m_seconetList;

        /// <summary>
        /// Maps each record list instance to the ident byte written to the header; the
        /// reference-equality comparer makes lookups depend on which list object is passed rather
        /// than on its contents, so several empty lists stay distinct keys.
        /// </summary>
        private Dictionary<ICollection, byte> m_kdfTableIdentMap = new Dictionary<ICollection, byte>(new SyleliaHelper.ReferenceEqualityComparer<ICollection>());

        /// <summary>
        /// Supplies the four language-dependent fixed blocks and tells whether the output protocol
        /// needs time zone data.
        /// </summary>
        private IProtocolSpecificDataProvider m_protocolDataProvider;
        /// <summary>
        /// A setting is written only if its Id appears in the definitions of this provider or the
        /// standard one below.
        /// </summary>
        private OutputSettings.IOutputSettingsProvider m_outputSettingsProvider;
        private OutputSettings.IOutputSettingsProvider m_standardSettingsProvider;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public KdfWriter(List<Rule> _ruleList, List<RuleExclusion> _exclusionList, List<PagerGroup> _pagerGroupList, List<Pager> _pagerList, List<SysText> _codeTextList, List<ElementText> _elementTextList, EspaConfig _espaConfig, BMZ_ESPA_PortConfig _bmzPortConfig, BMZ_ESPA_PortConfig _espaPortConfig, IProtocolSpecificDataProvider _protocolDataProvider, OutputSettings.IOutputSettingsProvider _outputSettingsProvider, OutputSettings.IOutputSettingsProvider _standardSettingsProvider, List<BmzZuordnung> _seconetList)
        {
            // The input lists and configuration objects are kept by reference, so changes the
            // caller makes before WriteKdf still reach the output.
            m_rulesList = _ruleList;
            m_exclusionList = _exclusionList;
            m_pagerGroupList = _pagerGroupList;
            m_pagerList = _pagerList;
            m_codeTextList = _codeTextList;
            m_elementTextList = _elementTextList;
            m_espaConfig = _espaConfig;
            m_bmzPortConfig = _bmzPortConfig;
            m_outputPortConfig = _espaPortConfig;
            m_protocolDataProvider = _protocolDataProvider;
            m_outputSettingsProvider = _outputSettingsProvider;
            m_standardSettingsProvider = _standardSettingsProvider;
            m_seconetList = _seconetList;

            // Registers each record list under its one-character table ident;
            // fillHeaderAndCopyDataField and AddValueContainerToKdf look the ident up here, and a
            // list not found in this map is skipped when the image is written.
            m_kdfTableIdentMap.Add(m_kdfSios, identToByte('R'));
            m_kdfTableIdentMap.Add(m_kdfRules, identToByte('H'));
            m_kdfTableIdentMap.Add(m_kdfExclusions, identToByte('J'));
            m_kdfTableIdentMap.Add(m_kdfPagerGroups, identToByte('M'));
            m_kdfTableIdentMap.Add(m_kdfPagers, identToByte('L'));
            m_kdfTableIdentMap.Add(m_kdfRuleToPager, identToByte('N'));
            m_kdfTableIdentMap.Add(m_kdfExclusionToPager, identToByte('B'));
            m_kdfTableIdentMap.Add(m_kdfPagerGroupToPager, identToByte('E'));
            m_kdfTableIdentMap.Add(m_kdfEspaKonfig, identToByte('K'));
            m_kdfTableIdentMap.Add(m_kdfTextTrigger, identToByte('F'));
            m_kdfTableIdentMap.Add(m_kdfRuleToTrigger, identToByte('Q'));
            m_kdfTableIdentMap.Add(m_kdfExclusionToTrigger, identToByte('W'));
            m_kdfTableIdentMap.Add(m_kdfUnicodeKonvert, identToByte('Y'));
            m_kdfTableIdentMap.Add(m_kdfTextTable, identToByte('T'));
            m_kdfTableIdentMap.Add(m_kdfOutputSettings, identToByte('e'));
            m_kdfTableIdentMap.Add(m_kdfSettingsToRule, identToByte('b'));
            m_kdfTableIdentMap.Add(m_kdfSettingsToExclusion, identToByte('d'));
            m_kdfTableIdentMap.Add(m_kdfValueContainer, identToByte('f'));
            m_kdfTableIdentMap.Add(m_kdfSeconetTable, identToByte('g'));
        }

        /// <summary>
        /// Schreibt das KDF in ein byte-Array
        /// </summary>
        /// <param name="_kdf">Das geschriebene KDF</param>
        /// <returns>true bei Erfolg, false sonst</returns>
        public bool WriteKdf(out byte[] _kdf)
        {
            // The method returns true whenever the three steps complete; failures surface as
            // exceptions from the called methods, not as a false result.
            _kdf = null;

            // Order matters: the buffer size is computed from the record lists, so they must be
            // filled before createKdfBuffer, and copyKdfRecords writes into exactly the buffer
            // that sizing produced. The record lists are only appended to, never cleared, in this
            // class.
            createKdfRecords();
            _kdf = createKdfBuffer();
            copyKdfRecords(_kdf);

            return true;
        }

        /// <summary>
        /// Collects the five fixed blocks that follow the header, in this order: the serialized
        /// general settings from the extended config bits, then the code, character set, system
        /// text and code text blocks from the protocol data provider. BuildKdfHeader reads each
        /// block's ident from its first byte, and createKdfBuffer calls this again only to sum the
        /// lengths.
        /// </summary>
        private byte[][] getLanguageSpecificFixKdfBlock()
        {
            List<byte[]> kdfBlock = new List<byte[]>();

            kdfBlock.Add(SyleliaHelper.struct_to_buffer(m_espaConfig.ExtendedConfigBits.TkdAllgemein));
            kdfBlock.Add(m_protocolDataProvider.GetTkdCode());
            kdfBlock.Add(m_protocolDataProvider.GetTkdCharSet());
            kdfBlock.Add(m_protocolDataProvider.GetTkdSysText());
            kdfBlock.Add(m_protocolDataProvider.GetTkdCodeText());

            return kdfBlock.ToArray();
        }

        private void copyKdfRecords(byte[] _kdf)
        {
            // Running write position; BuildKdfHeader sets it to the header size and each table
            // then advances it by the bytes it writes.
            uint lastKdfAddress = 0;
            int dataFieldIndex = 0;
            // BuildKdfHeader fills the first eight data field entries (five fixed blocks and three
            // legacy entries without data) and leaves dataFieldIndex at the next free entry, so
            // the tables below take the following nineteen entries in exactly this order.
            TKDHeader kdfHeader = BuildKdfHeader(_kdf, ref lastKdfAddress, ref dataFieldIndex);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfSios);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfRules);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfExclusions);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfPagerGroups);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfPagers);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfRuleToPager);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfExclusionToPager);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfPagerGroupToPager);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfEspaKonfig);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfTextTrigger);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfRuleToTrigger);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfExclusionToTrigger);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfUnicodeKonvert);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfTextTable); 
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfOutputSettings);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfSettingsToRule);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfSettingsToExclusion);
            // The value container has its own byte layout instead of a plain struct copy, so it
            // goes through AddValueContainerToKdf while keeping its place in the table order.
            AddValueContainerToKdf(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfValueContainer);
            fillHeaderAndCopyDataField(_kdf, ref lastKdfAddress, ref kdfHeader.df[dataFieldIndex++], m_kdfSeconetTable);

            // The header is written last because its entries only become known while the tables
            // are copied; the checksum field is zeroed before the sum is taken so its earlier
            // content does not enter the calculation.
            kdfHeader.CheckSum = 0;
            kdfHeader.CheckSum = KdfHelper.CalcChecksum<TKDHeader>(kdfHeader);
            byte[] hdr = SyleliaHelper.struct_to_buffer(ref kdfHeader);
            Buffer.BlockCopy(hdr, 0, _kdf, 0, hdr.Length);
        }

        /// <summary>
        /// Writes each value container as a variable-length record: ident byte, 1-based record
        /// number as low then high byte, container size as low then high byte, the raw value bytes,
        /// then one checksum byte over everything before it. Example: a container holding 5 value
        /// bytes takes 1+2+2+5+1 = 11 bytes. With an empty list nothing is written and the header
        /// entry stays untouched.
        /// </summary>
        private void AddValueContainerToKdf(byte[] _kdf, ref uint lastKdfAddress, ref datafield _field, List<TKDValueContainer> _container)
        {
            if (_container.Count > 0)
            {
                _field.Ident = m_kdfTableIdentMap[_container];
                _field.Adr = lastKdfAddress;
                _field.FieldNum = (ushort)_container.Count;
                // Len comes from the first record's GetSize, while FieldNum counts records, not
                // bytes.
                _field.Len = (ushort)_container[0].GetSize();

                List<byte> data = new List<byte>();
                for (int i = 0; i < _container.Count; i++)
                {
                    List<byte> containerData = new List<byte>();

                    TKDValueContainer c = _container[i];
                    containerData.Add(_field.Ident);
                    // The number written here is the list position plus one, not the Nummer stored
                    // in the struct.
                    containerData.Add(SyleliaHelper.lo_byte((ushort)(i + 1)));
                    containerData.Add(SyleliaHelper.hi_byte((ushort)(i + 1)));
                    containerData.Add(SyleliaHelper.lo_byte(c.ContainerSize));
                    containerData.Add(SyleliaHelper.hi_byte(c.ContainerSize));
                    containerData.AddRange(c.ValueData);                  
                    // The checksum covers only the bytes gathered so far for this one record.
                    containerData.Add(KdfHelper.CalcChecksum(containerData.ToArray(), containerData.Count));

                    data.AddRange(containerData);
                }

                byte[] kdfData = data.ToArray();
                Buffer.BlockCopy(kdfData, 0, _kdf, (int)lastKdfAddress, kdfData.Length);
                // The write position advances by the bytes actually produced for all containers.
                lastKdfAddress += (uint)kdfData.Length;
            }
        }
        
        /// <summary>
        /// Creates the header and places the five fixed blocks right after it, recording address,
        /// ident and record layout for each in consecutive data field entries, then adds three
        /// legacy entries that carry no data. On return lastKdfAddress points past the last fixed
        /// block and dataFieldIndex at the first free entry.
        /// </summary>
        private TKDHeader BuildKdfHeader(byte[] _kdf, ref uint lastKdfAddress, ref int dataFieldIndex)
        {
            TKDHeader header = SyleliaHelper.create_struct<TKDHeader>();
            header.fixInfo.VersionX = 1;
            header.fixInfo.VersionY = 1;
            // Eight ASCII identifier characters followed by a terminating zero byte.
            header.fixInfo.Ident[0] = (byte)'F';
            header.fixInfo.Ident[1] = (byte)'A';
            header.fixInfo.Ident[2] = (byte)'T';
            header.fixInfo.Ident[3] = (byte)'N';
            header.fixInfo.Ident[4] = (byte)'T';
            header.fixInfo.Ident[5] = (byte)'K';
            header.fixInfo.Ident[6] = (byte)'D';
            header.fixInfo.Ident[7] = (byte)'F';
            header.fixInfo.Ident[8] = 0;
            header.fixInfo.Len = (ushort)SyleliaHelper.size_of<TKDHeader>.Size;
            header.fixInfo.FieldNum = DATAFIELDNUM; // Constant, number of kdf-tables.

            // Data begins directly after the header.
            lastKdfAddress = (uint)SyleliaHelper.size_of<TKDHeader>.Size;

            byte[][] languageSpecificBlock = getLanguageSpecificFixKdfBlock();

            foreach (var data in languageSpecificBlock)
            {
                // Each block is copied first so preCopyBlockModify never alters the array returned
                // by the provider or built from the config.
                byte[] dataCopy = new byte[data.Length];
                Buffer.BlockCopy(data, 0, dataCopy, 0, data.Length);
                header.df[dataFieldIndex].Adr = lastKdfAddress;
                // The block's first byte is its ident; an empty block gets ident 0, which
                // preCopyBlockModify does not handle, so no length or record count is set for it.
                header.df[dataFieldIndex].Ident = dataCopy.Length > 0 ? identToByte((char)dataCopy[0]) : (byte)0;
                header.df[dataFieldIndex].FieldNum = 0;
                preCopyBlockModify(ref header.df[dataFieldIndex], ref dataCopy);
                Buffer.BlockCopy(dataCopy, 0, _kdf, (int)lastKdfAddress, dataCopy.Length);
                // The address advances by the provider's original block length, the same
                // unmodified lengths createKdfBuffer summed to size the buffer.
                lastKdfAddress += (uint)data.Length;
                // Each fixed block takes the next header entry in provider order.
                dataFieldIndex++;
            }
            
            // These three idents get header entries with no records and a length of 65535, all
            // pointing at the current address; nothing is written to the buffer for them and the
            // address does not move.
            char[] legacyNotUsedFields = {'V', 'I', 'P'};

            for (int i = 0; i < legacyNotUsedFields.Length; i++)
            {
                header.df[dataFieldIndex].Adr = lastKdfAddress;
                header.df[dataFieldIndex].Ident = identToByte(legacyNotUsedFields[i]);
                header.df[dataFieldIndex].FieldNum = 0;
                header.df[dataFieldIndex].Len = 65535;
                dataFieldIndex++;
            }

            return header;
        }

        /// <summary>
        /// Adjusts a fixed block before it is copied and fills in the header entry's record length
        /// and count, chosen by the block's ident. Blocks with idents not listed here are copied as
        /// they are and their entry keeps its defaults.
        /// </summary>
        private void preCopyBlockModify(ref datafield _field, ref byte[] _block)
        {
            switch (_field.Ident)
            {
                case (byte)'S':
                    {
                        // The general settings block is rewritten from the port and ESPA
                        // configuration, then checksummed again and serialized back into _block.
                        TKDAllgemein allgemein = SyleliaHelper.buffer_to_struct<TKDAllgemein>(_block);
                        // The baud rate is capped at 57600 before the ushort cast: 115200 becomes
                        // 57600, 9600 stays 9600.
                        allgemein.SIObaud = (ushort)Math.Min(57600, m_bmzPortConfig.Baudrate);
                        // Parity is stored as a single character; any value not listed falls back
                        // to 'n', the same as none.
                        switch (m_bmzPortConfig.Parity)
                        {
                            case (ParityBits.none):
                                allgemein.SIOparity = (byte)'n';
                                break;
                            case (ParityBits.odd):
                                allgemein.SIOparity = (byte)'o';
                                break;
                            case (ParityBits.even):
                                allgemein.SIOparity = (byte)'e';
                                break;
                            case (ParityBits.zero):
                                allgemein.SIOparity = (byte)'0';
                                break;
                            case (ParityBits.one):
                                allgemein.SIOparity = (byte)'1';
                                break;
                            default:
                                allgemein.SIOparity = (byte)'n';
                                break;
                        }
                        allgemein.IMTAddress = m_bmzPortConfig.PortAdress;
                        // With leading zeros on, the display option flag is set and the three
                        // leading-zero values are set to 0, 5 and 2; with it off, only bit 0x0008
                        // of the option word is cleared and the values stay as the block had them.
                        if (m_espaConfig.LeadingZeros)
                        {
                            allgemein.DisplayProtokollOption |= DPO_VORNULLEN_ANZEIGEN;
                            allgemein.VornullenBmz = 0;
                            allgemein.VornullenGruppe = 5;
                            allgemein.VornullenMelder = 2;
                        }
                        else
                            allgemein.DisplayProtokollOption &= 0xFFF7;

                        // Bit 0x0008 of ExtendWord follows SuppressGsmFaultMessage; the else
                        // branch clears just that bit and keeps the others.
                        if (m_espaConfig.SMSConfig.SuppressGsmFaultMessage)
                            allgemein.ExtendWord |= 8;
                        else
                            allgemein.ExtendWord &= 0xFFF7;

                        // Sys[10] receives the Sonderversion value cast to a byte.
                        allgemein.Sys[10] = (byte)m_espaConfig.Sonderversion;

                        // Bit 0x08 of Sys[0] follows RefreshOnReset, leaving the other bits of
                        // that byte unchanged.
                        if (m_espaConfig.RefreshOnReset)
                            allgemein.Sys[0] |= 0x08;
                        else
                            allgemein.Sys[0] &= 0xF7;
                        
                        // Bit 0x0004 of ExtendWord follows AppsioErrIsNoSysErr.
                        if (m_espaConfig.AppsioErrIsNoSysErr)
                            allgemein.ExtendWord |= 4;
                        else
                            allgemein.ExtendWord &= 0xFFFB;

                        // The checksum must be recomputed after all edits, with the field zeroed
                        // first so its old value is not counted.
                        allgemein.CheckSum = 0;
                        allgemein.CheckSum = KdfHelper.CalcChecksum<TKDAllgemein>(allgemein);
                        _block = SyleliaHelper.struct_to_buffer(allgemein);

                        // The record count is the block length divided by the struct size, using
                        // integer division.
                        _field.Len = (ushort)SyleliaHelper.size_of<TKDAllgemein>.Size;
                        _field.FieldNum = (ushort)(_block.Length / _field.Len);
                        break;
                    }
                // Code block: only the header entry is filled; the data is copied unchanged.
                case (byte)'C':
                    {
                        _field.Len = (ushort)SyleliaHelper.size_of<TKDCode>.Size;
                        _field.FieldNum = (ushort)(_block.Length / _field.Len);
                        break;
                    }
                case (byte)'Z':
                    {
                        // Character set records use a fixed length of 13 bytes: a 130-byte block
                        // yields 10 records, and a remainder shorter than 13 bytes is not counted.
                        _field.Len = 13;
                        _field.FieldNum = (ushort)(_block.Length / _field.Len);
                        break;
                    }
                // System text block: each record keeps its Ident and Nummer but gets its text
                // replaced when a user text with the same event code exists.
                case (byte)'X':
                    {
                        _field.Len = (ushort)SyleliaHelper.size_of<TKDSysText>.Size;
                        _field.FieldNum = (ushort)(_block.Length / _field.Len);

                        // Later SysText entries overwrite earlier ones that share an event code.
                        Dictionary<ushort, string> codeToText = new Dictionary<ushort, string>();
                        foreach (SysText s in m_codeTextList)
                        {
                            codeToText[(ushort)s.EventCode] = s.Text;
                        }

                        int targetOffset = 0;
                        // The new block has the original length; any bytes past FieldNum × Len
                        // stay zero.
                        byte[] newBlock = new byte[_block.Length];
                        foreach (TKDSysText tkd in KdfHelper.GetRecords<TKDSysText>(_block, _field.FieldNum, _field.Len, 0))
                        {
                            // Each record starts from an all-zero buffer, so unused text bytes and
                            // fields not copied below become zero instead of carrying over old
                            // content.
                            byte[] newTkdBin = new byte[_field.Len];
                            TKDSysText newTkd = SyleliaHelper.buffer_to_struct<TKDSysText>(newTkdBin);

                            newTkd.Ident = tkd.Ident;
                            newTkd.Nummer = tkd.Nummer;

                            string replacementText;
                            if (codeToText.TryGetValue(tkd.Nummer, out replacementText))
                            {
                                // The replacement text is encoded with the platform default
                                // encoding and cut at the text field length.
                                byte[] textBuffer = Encoding.Default.GetBytes(replacementText);
                                Buffer.BlockCopy(textBuffer, 0, newTkd.Text, 0, Math.Min(newTkd.Text.Length, textBuffer.Length));
                            }
                            else
                                Buffer.BlockCopy(tkd.Text, 0, newTkd.Text, 0, tkd.Text.Length);

                            newTkd.CheckSum = 0;
                            newTkd.CheckSum = KdfHelper.CalcChecksum<TKDSysText>(newTkd);
                            byte[] newTkdBytes = SyleliaHelper.struct_to_buffer(ref newTkd);
                            // Records go back in the order GetRecords yields them, one Len-sized
                            // slot each.
                            Buffer.BlockCopy(newTkdBytes, 0, newBlock, targetOffset, _field.Len);
                            targetOffset += _field.Len;
                        }

                        _block = newBlock;
                        break;
                    }
                // Code text block: only length and count are set, using the same record size as
                // the system text block.
                case (byte)'D':
                    {
                        _field.Len = (ushort)SyleliaHelper.size_of<TKDSysText>.Size;
                        _field.FieldNum = (ushort)(_block.Length / _field.Len);
                        break;
                    }
            }
        }

        /// <summary>
        /// Linear search over the first fixInfo.FieldNum header entries for the given ident;
        /// returns the entry index, or -1 when no entry matches.
        /// </summary>
        private int findHeaderDataField(ref TKDHeader _kdfHeader, char _ident)
        {
            for (int i = 0; i < _kdfHeader.fixInfo.FieldNum; i++)
            {
                if (_kdfHeader.df[i].Ident == identToByte(_ident))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Fills one header entry for a record table and copies each record's marshalled bytes to
        /// the buffer at the running address. A table not registered in m_kdfTableIdentMap returns
        /// at once and leaves the entry untouched. An empty table still gets its ident, address and
        /// Len with FieldNum 0, and writes nothing.
        /// </summary>
        private void fillHeaderAndCopyDataField<T>(byte[] _dstBuf, ref uint _lastAddress, ref datafield _field, ICollection<T> _kdfTable) where T : struct
        {
            byte ident;
            if (!m_kdfTableIdentMap.TryGetValue((ICollection)_kdfTable, out ident))
                return;

            _field.Ident = ident;
            _field.FieldNum = (ushort)_kdfTable.Count;
            // Len is the marshalled struct size, which has to agree with the GetSize value
            // calcKdfSize used, so the records fit in the buffer createKdfBuffer allocated.
            _field.Len = (ushort)SyleliaHelper.size_of<T>.Size;
            _field.Adr = _lastAddress;
            foreach (T t in _kdfTable)
            {
                byte[] bytes = SyleliaHelper.struct_to_buffer(t);
                Buffer.BlockCopy(bytes, 0, _dstBuf, (int)_lastAddress, bytes.Length);
                _lastAddress += (uint)bytes.Length;
            }
        }

        /// <summary>
        /// Sizes the output as header size plus the raw lengths of the five fixed blocks plus count
        /// × record size for each table. The fixed blocks are fetched again only to measure them,
        /// and the order of the table terms does not matter because only the total is used.
        /// </summary>
        private byte[] createKdfBuffer()
        {
            int totalSize = 0;

            byte[][] languageSpecificBlock = getLanguageSpecificFixKdfBlock();

            totalSize += SyleliaHelper.size_of<TKDHeader>.Size;

            foreach (var data in languageSpecificBlock)
            {
                totalSize += data.Length;
            }

            totalSize += calcKdfSize(m_kdfSios);
            totalSize += calcKdfSize(m_kdfRules);
            totalSize += calcKdfSize(m_kdfExclusions);
            totalSize += calcKdfSize(m_kdfPagerGroups);
            totalSize += calcKdfSize(m_kdfPagers);
            totalSize += calcKdfSize(m_kdfRuleToPager);
            totalSize += calcKdfSize(m_kdfExclusionToPager);
            totalSize += calcKdfSize(m_kdfPagerGroupToPager);
            totalSize += calcKdfSize(m_kdfEspaKonfig);
            totalSize += calcKdfSize(m_kdfTextTrigger);
            totalSize += calcKdfSize(m_kdfRuleToTrigger);
            totalSize += calcKdfSize(m_kdfExclusionToTrigger);
            totalSize += calcKdfSize(m_kdfUnicodeKonvert);
            totalSize += calcKdfSize(m_kdfTextTable);
            totalSize += calcKdfSize(m_kdfOutputSettings);
            totalSize += calcKdfSize(m_kdfSettingsToRule);
            totalSize += calcKdfSize(m_kdfSeconetTable);
            totalSize += calcKdfSize(m_kdfValueContainer);
            totalSize += calcKdfSize(m_kdfSettingsToExclusion);

            return new byte[totalSize];
        }

        /// <summary>
        /// Converts every input into record lists and assigns the numbers records use to refer to
        /// each other. Rules, pager groups and pagers are numbered from 1 in list order; exclusions
        /// are numbered by fillFromMap after grouping by rule; relation tables are grouped by the
        /// owning record's number. The number maps built here feed the trigger and output setting
        /// steps further down, so the order of steps must be kept.
        /// </summary>
        private void createKdfRecords()
        {
            // Port record 1 describes the BMZ side with the fixed BMZ protocol code, record 2 the
            // output side with the configured output protocol.
            m_kdfSios.Add(SioToKdf(SIOPROT_BMZ, m_bmzPortConfig, 1));
            m_kdfSios.Add(SioToKdf(m_espaConfig.OutputProtocolCode, m_outputPortConfig, 2));

            // Reference-equality map, so two equal-looking Rule objects still get separate
            // numbers, while the same Rule object listed twice would throw on Add.
            Dictionary<Rule, int> ruleToNum = new Dictionary<Rule, int>(new SyleliaHelper.ReferenceEqualityComparer<Rule>());
            int ruleNum = 1;
            foreach (Rule r in m_rulesList)
            {
                m_kdfRules.Add(ruleToKdf(r, ruleNum));
                ruleToNum.Add(r, ruleNum);
                ruleNum++;
            }

            // Exclusions are grouped by the number of the rule they reference; those whose rule is
            // not in m_rulesList are dropped and, having no number, are skipped by every later
            // exclusion step. The sorted keys make exclusions come out ordered by rule number.
            SortedDictionary<ushort, List<RuleExclusion>> ruleIndexToExclusions = new SortedDictionary<ushort, List<RuleExclusion>>();
            foreach (RuleExclusion e in m_exclusionList)
            {
                int ruleIndex = findElementInKdf<Rule>(e.ReferenceRule, ruleToNum);
                if (ruleIndex < 0)
                    continue;

                List<RuleExclusion> exList;
                if (!ruleIndexToExclusions.TryGetValue((ushort)ruleIndex, out exList))
                {
                    exList = new List<RuleExclusion>();
                    ruleIndexToExclusions.Add((ushort)ruleIndex, exList);
                }
                exList.Add(e);
            }
            // Filled by fillFromMap: rules A=1 and B=2 with exclusions e1→B, e2→A, e3→B give
            // groups {1:[e2], 2:[e1,e3]} and numbers e2=1, e1=2, e3=3.
            Dictionary<RuleExclusion, int> exclusionToNum = new Dictionary<RuleExclusion, int>(new SyleliaHelper.ReferenceEqualityComparer<RuleExclusion>());
            ConvertToKdfCallback<RuleExclusion, TKDEspaAusnahme> exclusionCallback = delegate(RuleExclusion _ex, ushort _key)
            {
            	return exclusionToKdf(_ex, _key);
            };
            fillFromMap(m_kdfExclusions, ruleIndexToExclusions, exclusionToNum, exclusionCallback);

            // Pager groups and then pagers get numbers from 1 in list order; the relation steps
            // below look them up by reference.
            Dictionary<PagerGroup, int> pagerGroupToNum = new Dictionary<PagerGroup, int>(new SyleliaHelper.ReferenceEqualityComparer<PagerGroup>());
            ruleNum = 1;
            foreach (PagerGroup g in m_pagerGroupList)
            {
                m_kdfPagerGroups.Add(pagerGroupToKdf(g, ruleNum));
                pagerGroupToNum.Add(g, ruleNum);
                ruleNum++;
            }

            Dictionary<Pager, int> pagerToNum = new Dictionary<Pager, int>(new SyleliaHelper.ReferenceEqualityComparer<Pager>());
            ruleNum = 1;
            foreach (Pager p in m_pagerList)
            {
                m_kdfPagers.Add(pagerToKdf(p, ruleNum));
                pagerToNum.Add(p, ruleNum);
                ruleNum++;
            }

            // Rule-to-pager relations keyed by rule number; for each rule its direct pagers come
            // first, then its groups, and PagerIstGrp tells which number space the target belongs
            // to. Targets without a number are skipped.
            SortedDictionary<ushort, List<TKDPagerRelation>> ruleToPager = new SortedDictionary<ushort, List<TKDPagerRelation>>();
            foreach(Rule r in m_rulesList)
            {
                int ruleIndex = findElementInKdf<Rule>(r, ruleToNum);
                foreach (Pager p in r.TargetPagerList)
                {
                    int pagerIndex = findElementInKdf<Pager>(p, pagerToNum);
                    if (pagerIndex < 0)
                        continue;

                    List<TKDPagerRelation> pagerRelations;
                    if (!ruleToPager.TryGetValue((ushort)ruleIndex, out pagerRelations))
                    {
                        pagerRelations = new List<TKDPagerRelation>();
                        ruleToPager.Add((ushort)ruleIndex, pagerRelations);
                    }
                    pagerRelations.Add(ruleRelationToKdf(ruleIndex, pagerIndex, false));
                }
                foreach (PagerGroup g in r.TargetPagerGroupList)
                {
                    int groupIndex = findElementInKdf(g, pagerGroupToNum);
                    if (groupIndex < 0)
                        continue;

                    List<TKDPagerRelation> pagerRelations;
                    if (!ruleToPager.TryGetValue((ushort)ruleIndex, out pagerRelations))
                    {
                        pagerRelations = new List<TKDPagerRelation>();
                        ruleToPager.Add((ushort)ruleIndex, pagerRelations);
                    }
                    pagerRelations.Add(ruleRelationToKdf(ruleIndex, groupIndex, true));
                }
            }
            // Relations pass through unchanged; fillFromMap only numbers and checksums them, and
            // no number map is needed, hence null.
            ConvertToKdfCallback<TKDPagerRelation, TKDPagerRelation> pagerRelationCallback = delegate(TKDPagerRelation _rel, ushort _key)
            {
                return _rel;
            };
            fillFromMap(m_kdfRuleToPager, ruleToPager, null, pagerRelationCallback);

            // Same scheme for exclusions, keyed by exclusion number; exclusions dropped earlier
            // are skipped.
            SortedDictionary<ushort, List<TKDPagerRelation>> exclusionToPager = new SortedDictionary<ushort, List<TKDPagerRelation>>();
            foreach (RuleExclusion e in m_exclusionList)
            {
                int exclusionIndex = findElementInKdf(e, exclusionToNum);
                if (exclusionIndex < 0)
                    continue;
                foreach (Pager p in e.TargetPagerList)
                {
                    int pagerIndex = findElementInKdf(p, pagerToNum);
                    if (pagerIndex < 0)
                        continue;

                    List<TKDPagerRelation> pagerRelations;
                    if (!exclusionToPager.TryGetValue((ushort)exclusionIndex, out pagerRelations))
                    {
                        pagerRelations = new List<TKDPagerRelation>();
                        exclusionToPager.Add((ushort)exclusionIndex, pagerRelations);
                    }
                    pagerRelations.Add(exclusionRelationToKdf(exclusionIndex, pagerIndex, false));
                }
                foreach (PagerGroup g in e.TargetPagerGroupList)
                {
                    int groupIndex = findElementInKdf(g, pagerGroupToNum);
                    if (groupIndex < 0)
                        continue;

                    List<TKDPagerRelation> pagerRelations;
                    if (!exclusionToPager.TryGetValue((ushort)exclusionIndex, out pagerRelations))
                    {
                        pagerRelations = new List<TKDPagerRelation>();
                        exclusionToPager.Add((ushort)exclusionIndex, pagerRelations);
                    }
                    pagerRelations.Add(exclusionRelationToKdf(exclusionIndex, groupIndex, true));
                }
            }
            fillFromMap(m_kdfExclusionToPager, exclusionToPager, null, pagerRelationCallback);

            // Group membership relations keyed by group number, skipping pagers that have no
            // number.
            SortedDictionary<ushort, List<TKDPagerGrpZuPager>> pagerGroupToPager = new SortedDictionary<ushort, List<TKDPagerGrpZuPager>>();
            foreach (PagerGroup g in m_pagerGroupList)
            {
                int groupIndex = findElementInKdf(g, pagerGroupToNum);
                foreach (Pager p in g.Pagers)
                {
                    int pagerIndex = findElementInKdf(p, pagerToNum);
                    if (pagerIndex < 0)
                        continue;

                    List<TKDPagerGrpZuPager> relations;
                    if (!pagerGroupToPager.TryGetValue((ushort)groupIndex, out relations))
                    {
                        relations = new List<TKDPagerGrpZuPager>();
                        pagerGroupToPager.Add((ushort)groupIndex, relations);
                    }
                    relations.Add(pagerGroupRelationToKdf(groupIndex, pagerIndex));
                }
            }
            ConvertToKdfCallback<TKDPagerGrpZuPager, TKDPagerGrpZuPager> pagerGroupRelationCallback = delegate(TKDPagerGrpZuPager _rel, ushort _key)
            {
                return _rel;
            };
            fillFromMap(m_kdfPagerGroupToPager, pagerGroupToPager, null, pagerGroupRelationCallback);

            // Builds the single ESPA configuration record.
            EspaConfigToKdf();

            // Trigger numbers continue from rules into exclusions so the trigger table has one
            // sequence: two rules with one trigger each give triggers 1 and 2, and the first
            // exclusion trigger becomes 3.
            int triggerNum = 1;
            processTextTriggers(m_rulesList, m_kdfRuleToTrigger, ruleToNum, ref triggerNum);
            processTextTriggers(m_exclusionList, m_kdfExclusionToTrigger, exclusionToNum, ref triggerNum);

            // When the conversion list is null, no conversion records are written.
            if (m_espaConfig.CharacterConversions != null)
            {
                ruleNum = 1;
                foreach (CharacterConversion c in m_espaConfig.CharacterConversions)
                {
                    m_kdfUnicodeKonvert.Add(unicodeConversionToKdf(c, ruleNum));
                    ruleNum++;
                }
            }

            // Element texts are numbered from 1 in list order; the post-increment hands out the
            // current value before advancing.
            ruleNum = 1;
            foreach (ElementText e in m_elementTextList)
            {
                m_kdfTextTable.Add(ElementTextToKdf(e, ruleNum++));
            }


            // settingsNum runs across rule and exclusion settings while relationNum restarts for
            // exclusions. All accepted setting values are appended to one shared byte list that
            // becomes the value container.
            int settingsNum = 1;
            int relationNum = 1;
            List<byte> settingsValueContainer = new List<byte>();

            // Keyed by rule number so settings are emitted in rule order; every rule has a unique
            // number at this point, so Add meets no duplicate key.
            SortedDictionary<ushort, List<OutputSettings.OutputSetting>> ruleToSettings = new SortedDictionary<ushort, List<OutputSettings.OutputSetting>>();
            foreach (Rule r in m_rulesList)
            {
                int ruleIndex = findElementInKdf(r, ruleToNum);
                ruleToSettings.Add((ushort)ruleIndex, r.OutputSettings);
            }

            foreach (var kvp in ruleToSettings)
            {
                ushort ruleIndex = kvp.Key;
                foreach (var setting in kvp.Value)
                {
                    // Each accepted setting adds one 'e' record and one 'b' relation pointing at
                    // it.
                    OutputSettingToKdf(ruleIndex, setting, m_kdfOutputSettings, m_kdfSettingsToRule, 'b', settingsValueContainer, ref settingsNum, ref relationNum);
                }
            }

            // Exclusion relations are numbered from 1 again, while setting numbers keep counting
            // on from the rules.
            relationNum = 1;
            SortedDictionary<ushort, List<OutputSettings.OutputSetting>> exToSettings = new SortedDictionary<ushort, List<OutputSettings.OutputSetting>>();
            foreach (RuleExclusion e in m_exclusionList)
            {
                int exclusionIdx = findElementInKdf(e, exclusionToNum);
                if (exclusionIdx < 0)
                    continue;
                exToSettings.Add((ushort)exclusionIdx, e.OutputSettings);
            }

            foreach (var kvp in exToSettings)
            {
                ushort ruleIndex = kvp.Key;
                foreach (var setting in kvp.Value)
                {
                    OutputSettingToKdf(ruleIndex, setting, m_kdfOutputSettings, m_kdfSettingsToExclusion, 'd', settingsValueContainer, ref settingsNum, ref relationNum);
                }
            }

            // One container record is added even when no setting was accepted, in which case it
            // holds zero value bytes.
            m_kdfValueContainer.Add(ValueContainerToKdf(settingsValueContainer));

            // SecoNet records are numbered from 1 in list order.
            ruleNum = 1;
            foreach (BmzZuordnung item in m_seconetList)
            {
                m_kdfSeconetTable.Add(SeconetToKdf(item, ruleNum));
                ruleNum++;
            }
        }

        /// <summary>
        /// Copies one SecoNet assignment into a 'g' record and checksums it.
        /// </summary>
        private TKDSecoNetTable SeconetToKdf(BmzZuordnung item, int nummer)
        {
            TKDSecoNetTable secoNet = SyleliaHelper.create_struct<TKDSecoNetTable>();
            secoNet.Ident = identToByte('g');
            secoNet.Nummer = (ushort)nummer;
            secoNet.BmzNr = item.Bmz;
            secoNet.Subnet = item.Subnet;
            secoNet.Node = item.Node;
            secoNet.Client = item.Client;
            secoNet.CheckSum = KdfHelper.CalcChecksum<TKDSecoNetTable>(secoNet);
            return secoNet; 
        }

        /// <summary>
        /// Wraps the collected setting values into the single 'f' record; its CheckSum stays 0
        /// because AddValueContainerToKdf writes its own trailing checksum byte instead of
        /// serializing this struct.
        /// </summary>
        private TKDValueContainer ValueContainerToKdf(List<byte> settingsValueContainer)
        {
            TKDValueContainer c = SyleliaHelper.create_struct<TKDValueContainer>();
            c.Ident = identToByte('f');
            c.Nummer = 1;
            c.ContainerSize = (ushort)settingsValueContainer.Count;
            c.ValueData = new byte[settingsValueContainer.Count];
            Buffer.BlockCopy(settingsValueContainer.ToArray(), 0, c.ValueData, 0, settingsValueContainer.Count);
            c.CheckSum = 0;
            return c;
        }

        /// <summary>
        /// Adds an output setting record and a relation record for one setting, provided the value
        /// is non-empty and its Id is supported. The value bytes are appended to the shared
        /// container and the record stores where they start and how long they are: values "AB" then
        /// "XYZ" get offsets 0 and 2, lengths 2 and 3, and leave the container at 5 bytes. Both
        /// counters advance only when something was written, so the numbers have no gaps.
        /// </summary>
        private void OutputSettingToKdf(ushort _ruleIndex, OutputSettings.OutputSetting _setting, List<TKDOutputSettingsNew> _kdfOutputSettings, List<TKDSettingsRelation> _kdfSettingsToRule, char _relationIdent, List<byte> _valueContainer, ref int _settingsNum, ref int _relationNum)
        {
            if (_setting.Value.Length > 0 && OutputSettingIsSupported(_setting))
            {
                // Encoded with the platform default encoding, so ValueLength counts bytes, which
                // can differ from the string length.
                byte[] settingsValueData = System.Text.Encoding.Default.GetBytes(_setting.Value);
                int valueOffset = _valueContainer.Count;
                _valueContainer.AddRange(settingsValueData);
                TKDOutputSettingsNew s = SyleliaHelper.create_struct<TKDOutputSettingsNew>();
                s.Ident = identToByte('e');
                s.Nummer = (ushort)_settingsNum;
                s.SettingsId = (ushort)_setting.SettingsId;
                s.ValueOffset = (ushort)valueOffset;
                s.ValueLength = (ushort)settingsValueData.Length;
                s.CheckSum = KdfHelper.CalcChecksum<TKDOutputSettingsNew>(s);
                _kdfOutputSettings.Add(s);

                TKDSettingsRelation r = SyleliaHelper.create_struct<TKDSettingsRelation>();
                r.Ident = identToByte(_relationIdent);
                r.Nummer = (ushort)_relationNum;
                r.RegelIndex = _ruleIndex;
                r.SettingsIndex = (ushort)_settingsNum;
                r.CheckSum = KdfHelper.CalcChecksum<TKDSettingsRelation>(r);
                _kdfSettingsToRule.Add(r);

                _settingsNum++;
                _relationNum++;
            }

        }

        /// <summary>
        /// Checks the setting's Id against the definitions of both providers combined; the lists
        /// are fetched anew on every call, and AddRange extends the list object returned by the
        /// first provider.
        /// </summary>
        private bool OutputSettingIsSupported(OutputSettings.OutputSetting _setting)
        {
            List<OutputSettings.OutputSettingsDefinition> settingsDefinitions = m_outputSettingsProvider.GetSupportedOutputSettings();
            settingsDefinitions.AddRange(m_standardSettingsProvider.GetSupportedOutputSettings());
            int index = settingsDefinitions.FindIndex(delegate(OutputSettings.OutputSettingsDefinition settingsDef)
            {
                return settingsDef.Id == _setting.SettingsId;
            });
          
            return index >= 0;
        }
           
        /// <summary>
        /// Builds one port record from a port configuration and protocol code; an unlisted parity
        /// falls back to none and an unlisted stop bit setting to one.
        /// </summary>
        private TKDSio SioToKdf(int _protocol, BMZ_ESPA_PortConfig _portConfig, int _num)
        {
            TKDSio sio = SyleliaHelper.create_struct<TKDSio>();
            sio.Ident = identToByte('R');
            sio.Nummer = (ushort)_num;
            sio.Protokoll = (byte)_protocol;
            sio.Baud = (uint)_portConfig.Baudrate;
            sio.DatenBits = _portConfig.DataBits;
            switch (_portConfig.Parity)
            {
                case (ParityBits.none):
                    sio.Paritaet = SIOPARITY_NONE;
                    break;
                case (ParityBits.odd):
                    sio.Paritaet = SIOPARITY_ODD;
                    break;
                case (ParityBits.even):
                    sio.Paritaet = SIOPARITY_EVEN;
                    break;
                case (ParityBits.zero):
                    sio.Paritaet = SIOPARITY_0;
                    break;
                case (ParityBits.one):
                    sio.Paritaet = SIOPARITY_1;
                    break;
                default:
                    sio.Paritaet = SIOPARITY_NONE;
                    break;
            }
            switch (_portConfig.StopBit)
            {
                case (StopBits.one):
                    sio.StopBits = STOPBITS_1;
                    break;
                case (StopBits.two):
                    sio.StopBits = STOPBITS_2;
                    break;
                default:
                    sio.StopBits = STOPBITS_1;
                    break;
            }
            sio.Option1 = 0;
            sio.Flags = _portConfig.Flags;
            // Wir setzen die Handshakebytes _IMMER_ auf 0, weil die ESPA
            // die Bytes als Pseudo-Adresse behandelt.
            sio.Handshake = 0;
            sio.CheckSum = 0;
            sio.CheckSum = KdfHelper.CalcChecksum<TKDSio>(sio);
            return sio;
        }

        /// <summary>
        /// Builds a 'T' record for one element text; both text index fields are fixed at 1 and only
        /// the byte text is filled, converted by espaTextEncoding and cut to the field length.
        /// </summary>
        private TKDText ElementTextToKdf(ElementText _elementText, int _num)
        {
            TKDText et = SyleliaHelper.create_struct<TKDText>();
            et.Ident = identToByte('T');
            et.Nummer = (ushort)_num;
            et.Code = KdfHelper.EventCodeToKdf(_elementText.EventCode);
            et.typ = KdfHelper.DeviceTypeToKdf(_elementText.DeviceType);
            et.zentrale = _elementText.Panel;
            et.gruppe = _elementText.Zone;
            et.melder = _elementText.Detectror;
            et.TxtIndex1 = 1;
            et.TxtIndex2 = 1;
            copyTextToKdf(_elementText.Text, et.Text, null, et.Text.Length);
            et.CheckSum = KdfHelper.CalcChecksum<TKDText>(et);
            return et;
        }

        /// <summary>
        /// Zero-fills dst, then writes at most dst.Length - 1 ASCII bytes of src, so the last byte
        /// stays zero as a terminator: a 6-byte field receives "abcdefgh" as "abcde" plus a zero.
        /// ASCIIEncoding turns characters outside ASCII into '?'.
        /// </summary>
        private void strcpy(byte[] dst, string src)
        {
            for (int i = 0; i < dst.Length; i++)
                dst[i] = 0;

            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            asciiEncoding.GetBytes(src, 0, Math.Min(src.Length, dst.Length - 1), dst, 0);

        }
        /// <summary>
        /// Builds the single 'K' record from the ESPA configuration and the output port address;
        /// fixed-size string fields go through strcpy, while the default text rule and appearance
        /// texts are written both as converted bytes and as Unicode.
        /// </summary>
        private void EspaConfigToKdf()
        {
            TKDEspaKonfig cfg = SyleliaHelper.create_struct<TKDEspaKonfig>();
            cfg.Ident = identToByte('K');
            cfg.Nummer = 1;
            cfg.Flags = m_espaConfig.Flags;
            cfg.EspaAdr = m_espaConfig.EspaAdress;
            cfg.EigenAdr = m_outputPortConfig.PortAdress;
            cfg.MsgPause = m_espaConfig.MessagePause;
            cfg.TextWartezeit = m_espaConfig.TextWaitTime;
            copyTextToKdf(m_espaConfig.DefaultTextRule, cfg.DefaultTextRule, cfg.OriginalTextRule, REGELTXTLEN);
            cfg.ComTimeout = m_espaConfig.EspaComTimeout;
            // The time zone fields are filled only when the protocol asks for them; otherwise both
            // are written as 0 whatever the configuration holds.
            if (m_protocolDataProvider.ProtocolNeedsTimezone)
            {
                cfg.AutoDST = (byte)(m_espaConfig.AutoDST ? 1 : 0);
                cfg.Timezone = m_espaConfig.Timezone;
            }
            else
            {
                cfg.AutoDST = 0;
                cfg.Timezone = 0;
            }
            cfg.RefreshEventTime = m_espaConfig.RefreshEventTime;
            cfg.Protocol = m_espaConfig.OutputProtocolCode;

            cfg.StaticIP = m_espaConfig.ClientIPConfig.StaticIP;
            strcpy(cfg.StaticIPAddress, m_espaConfig.ClientIPConfig.StaticIPAddress);
            strcpy(cfg.StaticSubnetMask, m_espaConfig.ClientIPConfig.StaticSubnetMask);
            strcpy(cfg.StaticDefaultGateway, m_espaConfig.ClientIPConfig.StaticDefaultGateway);
            strcpy(cfg.StaticPrimaryDNS, m_espaConfig.ClientIPConfig.StaticPrimaryDNS);
            strcpy(cfg.StaticSecondaryDNS, m_espaConfig.ClientIPConfig.StaticSecondaryDNS);
            strcpy(cfg.ModemInitSequence, m_espaConfig.ModemPrinterConfig.ModemInitSequence);
            strcpy(cfg.ModemDialPrefix, m_espaConfig.ModemPrinterConfig.ModemDialPrefix);
            strcpy(cfg.PrinterControlAfterConnect, m_espaConfig.ModemPrinterConfig.PrinterControlAfterConnect);
            strcpy(cfg.PrinterControlBeforeMessage, m_espaConfig.ModemPrinterConfig.PrinterControlBeforeMessage);
            strcpy(cfg.PrinterControlAfterMessage, m_espaConfig.ModemPrinterConfig.PrinterControlAfterMessage);
            strcpy(cfg.PrinterControlBeforeDisconnect, m_espaConfig.ModemPrinterConfig.PrinterControlBeforeDisconnect);
            strcpy(cfg.GSMModemInitSequence, m_espaConfig.SMSConfig.GSMModemInitSequence);
            strcpy(cfg.SIMCardPIN, m_espaConfig.SMSConfig.PIN);
            strcpy(cfg.SMSServiceNo, m_espaConfig.SMSConfig.ServiceNumber);

            strcpy(cfg.SMTPAddress, m_espaConfig.SMTPConfig.Server);
            cfg.SMTPPort = m_espaConfig.SMTPConfig.Port;
            cfg.SMTPAuthentication = m_espaConfig.SMTPConfig.Authentication;
            strcpy(cfg.SMTPUsername, m_espaConfig.SMTPConfig.Username);
            strcpy(cfg.SMTPPassword, m_espaConfig.SMTPConfig.Password);
            strcpy(cfg.MailSenderAddress, m_espaConfig.SMTPConfig.Sender);

            strcpy(cfg.SOSAddress, m_espaConfig.SOSAccessConfig.Address);
            cfg.SOSPort = m_espaConfig.SOSAccessConfig.Port;
            strcpy(cfg.SOSPassword, m_espaConfig.SOSAccessConfig.Password);
            cfg.SOSInterval = m_espaConfig.SOSAccessConfig.Interval;
            strcpy(cfg.SOSTransmitterType, m_espaConfig.SOSAccessConfig.TransmitterType);
            strcpy(cfg.SOSTransmitterCode, m_espaConfig.SOSAccessConfig.TransmitterCode);
            strcpy(cfg.SOSEventCode, m_espaConfig.SOSAccessConfig.EventCode);

            copyTextToKdf(m_espaConfig.AppearanceText, cfg.AppearanceText, cfg.OriginalAppearanceText, APPEARANCE_TEXT_LEN);
            copyTextToKdf(m_espaConfig.DisappearanceText, cfg.DisappearanceText, cfg.OriginalDisappearanceText, APPEARANCE_TEXT_LEN);

            strcpy(cfg.EspaXAddress, m_espaConfig.EspaXConfig.Address);
            cfg.EspaXPort = m_espaConfig.EspaXConfig.Port;
            strcpy(cfg.EspaXUsername, m_espaConfig.EspaXConfig.Username);
            strcpy(cfg.EspaXPassword, m_espaConfig.EspaXConfig.Password);

            cfg.Reserve = 0;
            cfg.CheckSum = KdfHelper.CalcChecksum<TKDEspaKonfig>(cfg);
            m_kdfEspaKonfig.Add(cfg);

        }


        /// <summary>
        /// Adds up to two text trigger records per rule or exclusion, each with start 0 and length
        /// 40, and a relation from the element's number to the new trigger. Elements without a
        /// number are skipped, which also keeps triggerRelationToKdf from seeing an unknown
        /// element. Relation numbers start at 1 on each call while _triggerNum carries on across
        /// calls.
        /// </summary>
        private void processTextTriggers<T>(List<T> _rulesList, List<TKDTriggerRelation> _relationList, Dictionary<T, int> _numMap, ref int _triggerNum) where T : Rule
        {
            int relationNum = 1;
            foreach (T r in _rulesList)
            {
                if (findElementInKdf(r, _numMap) < 0)
                    continue;
                if (r.TextTrigger1SearchString.Length > 0)
                {
                    m_kdfTextTrigger.Add(textTriggerToKdf(r.TextTrigger1SearchString, r.TextTrigger1Option, 0, 40, _triggerNum));
                    _relationList.Add(triggerRelationToKdf(r, _numMap, _triggerNum, relationNum));
                    _triggerNum++;
                    relationNum++;
                }
                if (r.TextTrigger2SearchString.Length > 0)
                {
                    m_kdfTextTrigger.Add(textTriggerToKdf(r.TextTrigger2SearchString, r.TextTrigger2Option, 0, 40, _triggerNum));
                    _relationList.Add(triggerRelationToKdf(r, _numMap, _triggerNum, relationNum));
                    _triggerNum++;
                    relationNum++;
                }
            }
        }

        /// <summary>
        /// Walks the map in ascending key order and, within a key, in list order, converting each
        /// element and giving it the next number from 1. Numbers and checksums are set here, after
        /// conversion, which is why the relation and exclusion converters leave Nummer and CheckSum
        /// at 0. When _numMap is given, each source element is recorded with its number; the same
        /// element met twice would throw on Add.
        /// </summary>
        private void fillFromMap<KdfElem, T>(List<KdfElem> _listToFill, SortedDictionary<ushort, List<T>> _map, IDictionary<T, int> _numMap, ConvertToKdfCallback<T, KdfElem> _convertFunc)
            where KdfElem : struct, IKdfRecord
        {
            int elementNum = 1;
            foreach (var kvp in _map)
            {
                foreach (T p in kvp.Value)
                {
                    if (_numMap != null)
                        _numMap.Add(p, elementNum);
                    KdfElem kdfElem = _convertFunc(p, kvp.Key);
                    // The checksum is computed after the number is set so it covers the final
                    // number.
                    kdfElem.SetNummer((ushort)elementNum);
                    kdfElem.SetChecksum(KdfHelper.CalcChecksum(kdfElem));
                    _listToFill.Add(kdfElem);
                    elementNum++;
                }
            }
        }
        
        /// <summary>
        /// Builds an 'H' record; range start and end share the rule's device type and use panel 0.
        /// The name goes only into the Unicode field, the custom message into both the converted
        /// byte field and the Unicode field.
        /// </summary>
        private TKDEspaRegel ruleToKdf(Rule _rule, int _num)
        {
            TKDEspaRegel r = SyleliaHelper.create_struct<TKDEspaRegel>();
            r.Ident = identToByte('H');
            r.Nummer = (ushort)_num;
            r.Info.Code = eventCodeToKdf(_rule.EventEnumCode);
            r.Info.ObjVon.melder = (ushort)_rule.DetectorRangeStart;
            r.Info.ObjVon.gruppe = (uint)_rule.DetectorGroupRangeStart;
            r.Info.ObjVon.zentrale = 0;
            r.Info.ObjVon.typ = (ushort)_rule.DeviceType;
            r.Info.ObjBis.melder = (ushort)_rule.DetectorRangeEnd;
            r.Info.ObjBis.gruppe = (uint)_rule.DetectorGroupRangeEnd;
            r.Info.ObjBis.zentrale = 0;
            r.Info.ObjBis.typ = (ushort)_rule.DeviceType;
            r.Info.EventArt = (byte)_rule.RuleType;
            r.Info.EigenText = (byte)(_rule.UseCustomMessage ? 1 : 0);
            r.Info.TxCount = _rule.AlarmTXCount;
            r.Info.BleepMode = _rule.PagerBleepMode;
            copyTextToKdf(_rule.Name, null, r.Info.Name, REGELNAMELEN);
            copyTextToKdf(_rule.CustomMessage, r.Info.Text, r.Info.OriginalText, REGELTXTLEN);
            r.Reserve = 0;
            r.CheckSum = KdfHelper.CalcChecksum<TKDEspaRegel>(r);
            return r;
        }

        /// <summary>
        /// Writes the text into whichever destinations are non-null, at most _arraySize characters
        /// each.
        /// </summary>
        private void copyTextToKdf(string _srcText, byte[] _dstByteArray, ushort[] _dstUnicodeArray, int _arraySize)
        {
            if (_dstByteArray != null)
            {
                // espaTextEncoding yields one byte per source character, so Math.Min keeps the
                // copy within both the encoded array and the _arraySize limit.
                Array.Copy(espaTextEncoding(_srcText), _dstByteArray, Math.Min(_srcText.Length, _arraySize));
            }
            if (_dstUnicodeArray != null)
            {
                SyleliaHelper.array_convert_copy<char, ushort>(_srcText.ToCharArray(), _dstUnicodeArray, Math.Min(_srcText.Length, _arraySize));
            }
        }
        
        private byte eventCodeToKdf(EventCodes eventCodes)
        {
            return KdfHelper.EventCodeToKdf(eventCodes);
        }
        
        /// <summary>
        /// Builds a 'J' record pointing at the rule number it was grouped under; Nummer and
        /// CheckSum are filled in later by fillFromMap.
        /// </summary>
        private TKDEspaAusnahme exclusionToKdf(RuleExclusion _exclusion, int _ruleIndex)
        {
            TKDEspaAusnahme a = SyleliaHelper.create_struct<TKDEspaAusnahme>();
            a.Ident = identToByte('J');
            a.Nummer = 0; // hack for better sorting
            a.RegelIndex = (ushort)_ruleIndex;
            a.Info.Code = eventCodeToKdf(_exclusion.EventEnumCode);
            a.Info.ObjVon.melder = (ushort)_exclusion.DetectorRangeStart;
            a.Info.ObjVon.gruppe = (uint)_exclusion.DetectorGroupRangeStart;
            a.Info.ObjVon.zentrale = 0;
            a.Info.ObjVon.typ = (ushort)_exclusion.DeviceType;
            a.Info.ObjBis.melder = (ushort)_exclusion.DetectorRangeEnd;
            a.Info.ObjBis.gruppe = (uint)_exclusion.DetectorGroupRangeEnd;
            a.Info.ObjBis.zentrale = 0;
            a.Info.ObjBis.typ = (ushort)_exclusion.DeviceType;
            a.Info.EventArt = (byte)_exclusion.RuleType;
            a.Info.EigenText = (byte)(_exclusion.UseCustomMessage ? 1 : 0);
            a.Info.TxCount = _exclusion.AlarmTXCount;
            a.Info.BleepMode = _exclusion.PagerBleepMode;
            copyTextToKdf(_exclusion.Name, null, a.Info.Name, REGELNAMELEN);
            copyTextToKdf(_exclusion.CustomMessage, a.Info.Text, a.Info.OriginalText, REGELTXTLEN);
            a.Reserve = 0;
            a.CheckSum = 0;
            return a;
        }
        
        /// <summary>
        /// The group name is stored as UTF-16 code units, cut at PAGERNAMELEN.
        /// </summary>
        private TKDEspaPagerGrp pagerGroupToKdf(PagerGroup _pagerGroup, int _num)
        {
            TKDEspaPagerGrp g = SyleliaHelper.create_struct<TKDEspaPagerGrp>();
            g.Ident = identToByte('M');
            g.Nummer = (ushort)_num;
            SyleliaHelper.array_convert_copy<char, ushort>(_pagerGroup.GroupName.ToCharArray(), g.Name, Math.Min(_pagerGroup.GroupName.Length, PAGERNAMELEN));
            g.CheckSum = KdfHelper.CalcChecksum<TKDEspaPagerGrp>(g);
            return g;
        }
        
        /// <summary>
        /// Stores the pager name as UTF-16 code units and the phone number as ASCII bytes, each cut
        /// to its field length.
        /// </summary>
        private TKDEspaPager pagerToKdf(Pager _pager, int _num)
        {
            TKDEspaPager p = SyleliaHelper.create_struct<TKDEspaPager>();
            p.Ident = identToByte('L');
            p.Nummer = (ushort)_num;
            SyleliaHelper.array_convert_copy<char, ushort>(_pager.PagerName.ToCharArray(), p.Name, Math.Min(_pager.PagerName.Length, PAGERNAMELEN));
            // ASCII gives one byte per character, so the character count also bounds the byte
            // count copied.
            Buffer.BlockCopy(ASCIIEncoding.ASCII.GetBytes(_pager.PagerPhoneNumber), 0, p.TelNo, 0, Math.Min(_pager.PagerPhoneNumber.Length, PAGERTELNOLEN));
            p.MaxPrio = _pager.MaxPriority;
            p.CheckSum = KdfHelper.CalcChecksum<TKDEspaPager>(p);
            return p;
        }
        
        /// <summary>
        /// Relation from a rule number to either a pager number or a group number, told apart by
        /// PagerIstGrp; numbering and checksum happen in fillFromMap.
        /// </summary>
        private TKDPagerRelation ruleRelationToKdf(int _ruleIndex, int _pagerIndex, bool _isGrp)
        {
            TKDPagerRelation r = SyleliaHelper.create_struct<TKDPagerRelation>();
            r.Ident = identToByte('N');
            r.Nummer = 0; // hack for better sorting
            r.Index = (ushort)_ruleIndex;
            r.Pager = (ushort)_pagerIndex;
            r.PagerIstGrp = (byte)(_isGrp ? 1 : 0);
            r.CheckSum = 0;
            return r;
        }
        
        /// <summary>
        /// Same layout as the rule relation but tagged 'B' and keyed by exclusion number.
        /// </summary>
        private TKDPagerRelation exclusionRelationToKdf(int _exclusionIndex, int _pagerIndex, bool _isGrp)
        {
            TKDPagerRelation r = SyleliaHelper.create_struct<TKDPagerRelation>();
            r.Ident = identToByte('B');
            r.Nummer = 0; // hack for better sorting
            r.Index = (ushort)_exclusionIndex;
            r.Pager = (ushort)_pagerIndex;
            r.PagerIstGrp = (byte)(_isGrp ? 1 : 0);
            r.CheckSum = 0;
            return r;
        }
        
        /// <summary>
        /// Group membership relation, numbered and checksummed later by fillFromMap.
        /// </summary>
        private TKDPagerGrpZuPager pagerGroupRelationToKdf(int _groupIndex, int _pagerIndex)
        {
            TKDPagerGrpZuPager r = SyleliaHelper.create_struct<TKDPagerGrpZuPager>();
            r.Ident = identToByte('E');
            r.Nummer = 0; // hack for better sorting
            r.PagerGruppe = (ushort)_groupIndex;
            r.Pager = (ushort)_pagerIndex;
            r.CheckSum = 0;
            return r;
        }
        
        /// <summary>
        /// Builds an 'F' record; start and length are cast to byte, and the search text is stored
        /// both converted and as Unicode.
        /// </summary>
        private TKDTextTrigger textTriggerToKdf(string _triggerText, byte _option, int _start, int _length, int _num)
        {
            TKDTextTrigger t = SyleliaHelper.create_struct<TKDTextTrigger>();
            t.Ident = identToByte('F');
            t.Nummer = (ushort)_num;
            t.Option = _option;
            t.Start = (byte)_start;
            t.Length = (byte)_length;
            copyTextToKdf(_triggerText, t.Text, t.OriginalText, REGELTXTLEN);
            t.CheckSum = KdfHelper.CalcChecksum<TKDTextTrigger>(t);
            return t;
        }
        
        /// <summary>
        /// The ident is picked from the static type argument: 'Q' for Rule, 'W' for RuleExclusion.
        /// RegelIndex is the element's number from the map; a missing element would turn -1 into
        /// 65535 through the ushort cast, but processTextTriggers passes only numbered elements.
        /// </summary>
        private TKDTriggerRelation triggerRelationToKdf<T>(T _rule, Dictionary<T, int> _numMap, int _triggerNum, int _num) where T:Rule
        {
            TKDTriggerRelation r = SyleliaHelper.create_struct<TKDTriggerRelation>();
            if (typeof(T) == typeof(Rule))
            {
                r.Ident = identToByte('Q');
            }
            else if (typeof(T) == typeof(RuleExclusion))
            {
                r.Ident = identToByte('W');
            }

            r.Nummer = (ushort)_num;
            int ruleIndex;
            if (!_numMap.TryGetValue(_rule, out ruleIndex))
                ruleIndex = -1;
            r.RegelIndex = (ushort)ruleIndex;
            r.TriggerIndex = (ushort)_triggerNum;
            r.CheckSum = KdfHelper.CalcChecksum<TKDTriggerRelation>(r);
            return r;
        }

        /// <summary>
        /// Maps one Unicode character to the single byte espaTextEncoding replaces it with.
        /// </summary>
        private TKDUnicodeKonvert unicodeConversionToKdf(CharacterConversion _conv, int _num)
        {
            TKDUnicodeKonvert k = SyleliaHelper.create_struct<TKDUnicodeKonvert>();
            k.Ident = identToByte('Y');
            k.Nummer = (ushort)_num;
            k.Unicode = _conv.OriginalCharacter;
            k.AsciiCode = _conv.ConvertedCharacterByteValue;
            k.CheckSum = KdfHelper.CalcChecksum<TKDUnicodeKonvert>(k);
            return k;
        }

        /// <summary>
        /// Hilfsfunktion zum Konvertieren der Typen.
        /// </summary>
        /// <param name="_ident">Das umzuwandelnde Zeichen</param>
        /// <returns>Den umgewandelten Kdf-Typ</returns>
        private byte identToByte(char _ident)
        {
            // Convert.ToByte throws OverflowException for characters above 255; the callers here
            // pass ASCII letters or a value read from a byte.
            return System.Convert.ToByte(_ident);
        }

        /// <summary>
        /// Returns the element's assigned number, or -1 when it has none.
        /// </summary>
        private int findElementInKdf<T>(T _element, IDictionary<T, int> _numMap)
        {
            int idx;
            if (_numMap.TryGetValue(_element, out idx))
            {
                return idx;
            }
            return -1;
        }

        /// <summary>
        /// Size of a table in bytes: record count times the size of one record, read from whichever
        /// record comes first; an empty table contributes 0.
        /// </summary>
        private int calcKdfSize<T>(ICollection<T> _kdfTable) where T : struct, IKdfRecord
        {
            int kdfSize = 0;
            if (_kdfTable.Count > 0)
            {
                // Lazy: Nehme irgend ein Element aus der Liste, da diese nur gleichartige Elemente enthält
                foreach (T t in _kdfTable)
                {
                    kdfSize = t.GetSize();
                    break;
                }
            }
            return _kdfTable.Count * kdfSize;
        }

        /// <summary>
        /// Turns text into one byte per character: a configured conversion wins, using the first
        /// matching entry; otherwise characters below 0x100 keep their code value and all others
        /// become '?'. Example without conversions: "é€" becomes 0xE9 followed by '?'. The
        /// conversion list is searched again for every character.
        /// </summary>
        private byte[] espaTextEncoding(string _input)
        {
            byte[] convertedString = new byte[_input.Length];
            int i = 0;
            bool foundConversion = false;
            foreach (char c in _input)
            {
                foundConversion = false;
                foreach (CharacterConversion cn in m_espaConfig.CharacterConversions)
                {
                    if (c == cn.OriginalCharacter)
                    {
                        convertedString[i++] = cn.ConvertedCharacterByteValue;
                        foundConversion = true;
                        break;
                    }
                }
                if (!foundConversion)
                {
                    if (c < 0x100)
                        convertedString[i++] = System.Convert.ToByte(c);
                    else
                        convertedString[i++] = System.Convert.ToByte('?');
                }
            }
            return convertedString;

        }
    }
}
