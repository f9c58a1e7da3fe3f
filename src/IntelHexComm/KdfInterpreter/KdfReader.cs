/*
 * Parses a KDF byte image into configuration objects that the caller supplies and owns. ReadKdf
 * clears the caller's lists, then checkKdf validates the header, the field directory and every
 * record checksum. If the image is version 1.0, checkKdf rebuilds it into a new buffer with
 * widened 'H' and 'J' records. Each directory entry is then sent, by its ident character, to a
 * reader that fills lists, config objects and number-keyed dictionaries, and relation fields use
 * those dictionaries to resolve record numbers to objects. A failed lookup or check ends the read
 * with false. Settings fields that arrive before their prerequisites are held back and processed
 * after the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using EspaProgWin.DataClasses;
using EspaProgWin.Protocol;
using EspaProgWin.Protocol.Settings.OutputSettings;
using static EspaProgWin.Transfer.DeviceVersionInfo;
using IntelHexComm.Structures;
using static IntelHexComm.Structures.Kdf;
using Sylelia;
using EspaProgWin.KdfInterpreter;

namespace IntelHexComm.KdfInterpreter
{
	/// <summary>
	/// Holds references to caller-owned lists and config objects and fills them in place, so
	/// results are visible through the caller's own references rather than returned.
	/// </summary>
	public class KdfReader : IKdfReader
	{
		/// <summary>
		/// These lists are shared with the caller. ReadKdf clears all of them except
		/// m_codeTextList, which readCodeTexte clears itself whenever an 'X' field is read.
		/// </summary>
		private List<Pager> m_pagerList;
		private List<PagerGroup> m_pagerGroupList;
		private List<Rule> m_rulesList;
		private List<RuleExclusion> m_exclusionList;
		private List<SysText> m_codeTextList;
		private List<ElementText> m_elementTextList;
		private List<BmzZuordnung> m_seconetList;

		/// <summary>
		/// Config objects are never replaced, only overwritten field by field. A value whose KDF
		/// section is absent keeps whatever it held before the call.
		/// </summary>
		private EspaConfig m_espaConfig;
		private BMZ_ESPA_PortConfig m_bmzPortConfig;
		private BMZ_ESPA_PortConfig m_espaPortConfig;
		private IProtocolSpecificDataProvider m_protocolData;

		/// <summary>
		/// Starts as the constructor value, but CheckForAdpEspa may change it during ReadKdf. The
		/// change persists for later calls, and readEspaConfig and ReadRegelInfo branch on it.
		/// </summary>
		private HardwareType m_deviceType;

		/// <summary>
		/// Captures the list references once, at construction, including
		/// m_espaConfig.CharacterConversions. If EspaConfig later swaps in a different list,
		/// ReadKdf clears the old one but readUnicodeConvert fills the new one.
		/// </summary>
		private readonly IList[] m_allObjectLists;

		/// <summary>
		/// Temporary pairing of a search text with its option byte. It exists only between
		/// readTextTrigger and readRuleTriggerRelation, which copies its values onto rules.
		/// </summary>
		private class TextTrigger {
			private string m_triggerText;
			private byte m_option;

			public string TriggerText {
				get { return m_triggerText; }
				set { m_triggerText = value; }
			}

			public byte Option {
				get { return m_option; }
				set { m_option = value; }
			}

			public TextTrigger(string _triggerText, byte _option) {
				m_triggerText = _triggerText;
				m_option = _option;
			}
		}

		/// <summary>
		/// Set by readAllgemein from the 'S' record. If several 'S' fields exist, the last one read
		/// wins; with none, it keeps its previous value.
		/// </summary>
		private byte m_protocolNo;
		public byte ProtocolNo
		{
			get { return m_protocolNo; }
		}

		/// <summary>
		/// Only stores references and builds the array of lists to clear; no parsing happens until
		/// ReadKdf is called.
		/// </summary>
		public KdfReader(List<Rule> _ruleList, List<RuleExclusion> _exclusionList, List<PagerGroup> _pagerGroupList, List<Pager> _pagerList,
			List<SysText> _codeTextList, List<ElementText> _elementTextList, EspaConfig _espaConfig, BMZ_ESPA_PortConfig _bmzPortConfig,
			BMZ_ESPA_PortConfig _espaPortConfig, IProtocolSpecificDataProvider _protocolData, List<BmzZuordnung> _seconetList, HardwareType _deviceType)
		{
			m_rulesList = _ruleList;
			m_exclusionList = _exclusionList;
			m_pagerGroupList = _pagerGroupList;
			m_pagerList = _pagerList;
			m_codeTextList = _codeTextList;
			m_elementTextList = _elementTextList;
			m_espaConfig = _espaConfig;
			m_bmzPortConfig = _bmzPortConfig;
			m_espaPortConfig = _espaPortConfig;
			m_protocolData = _protocolData;
			m_seconetList = _seconetList;
			m_deviceType = _deviceType;

			m_allObjectLists = new IList[] { m_rulesList, m_exclusionList, m_pagerList, m_pagerGroupList, m_elementTextList, m_seconetList, m_espaConfig.CharacterConversions };
		}

		/// <summary>
		/// Returns false as soon as any check or reader fails. The caller's lists and configs may
		/// then be partly filled, because nothing is rolled back.
		/// </summary>
		public bool ReadKdf(byte[] _kdf)
		{
			foreach (IList list in m_allObjectLists)
				list.Clear();

			// _kdf is passed by ref because a version 1.0 image is replaced by an upgraded buffer.
			// Every reader below must use that replaced buffer, since the directory addresses
			// refer to it.
			List<datafield> datafields = checkKdf(ref _kdf);
			if (datafields == null)
				return false;

			// The maps key objects by the record's own number field, not by list position. A
			// number repeated within a field makes Dictionary.Add throw instead of returning
			// false.
			Dictionary<int, Rule> ruleNumberMap = new Dictionary<int, Rule>();
			Dictionary<int, RuleExclusion> exclusionNumberMap = new Dictionary<int, RuleExclusion>();
			Dictionary<int, Pager> pagerNumberMap = new Dictionary<int, Pager>();
			Dictionary<int, PagerGroup> pagerGrpNumberMap = new Dictionary<int, PagerGroup>();
			Dictionary<int, TextTrigger> triggerNumberMap = new Dictionary<int, TextTrigger>();
			Dictionary<int, OutputSetting> settingsNumberMap = new Dictionary<int, OutputSetting>();
			// These hold 'f', 'b' and 'd' fields that appeared before the settings, rules or
			// exclusions they depend on. If the same ident arrives early more than once, only the
			// last such field is kept.
			datafield? reversedSettingsValueFieldData = null;
			datafield? reversedSettingsRelationFieldData = null;
			datafield? reversedSettingsRelationExclusionFieldData = null;

			// Must run before the dispatch loop, because the 'K', 'H' and 'J' readers interpret
			// data differently when m_deviceType is HW_ADP_ESPA.
			CheckForAdpEspa(datafields);

			foreach (datafield df in datafields) {
				// Fields are handled in directory order, so a relation field only resolves numbers
				// from fields that came before it. For example, 'J' needs 'H' earlier, and 'N'
				// needs 'H', 'L' and 'M' earlier.
				switch (Convert.ToChar(df.Ident))
				{
					case 'S':
						if (!readAllgemein(_kdf, df, m_bmzPortConfig, m_espaConfig, m_protocolData))
							return false;
						break;

					case 'X':
						if (!readCodeTexte(_kdf, df, m_codeTextList))
							return false;
						break;

					case 'R':
						if (!ReadSios(_kdf, df, m_espaPortConfig, m_bmzPortConfig))
							return false;
						break;

					case 'T':
						if (!ReadElementText(_kdf, df, m_elementTextList))
							return false;
						break;

					case 'K':
						if (!readEspaConfig(_kdf, df, m_espaConfig, m_espaPortConfig, m_protocolData))
							return false;
						break;

					case 'H':
						if (!readEspaRules(_kdf, df, m_rulesList, ruleNumberMap))
							return false;
						break;

					case 'J':
						if (!readEspaExclusion(_kdf, df, m_exclusionList, exclusionNumberMap, ruleNumberMap))
							return false;
						break;

					case 'L':
						if (!readEspaPager(_kdf, df, m_pagerList, pagerNumberMap))
							return false;
						break;

					case 'M':
						if (!readEspaPagerGrp(_kdf, df, m_pagerGroupList, pagerGrpNumberMap))
							return false;
						break;

					case 'N':
						if (!readRuleRelation(_kdf, df, m_rulesList, ruleNumberMap, m_pagerList, pagerNumberMap, m_pagerGroupList, pagerGrpNumberMap))
							return false;
						break;

					case 'B':
						if (!readRuleRelation(_kdf, df, m_exclusionList, exclusionNumberMap, m_pagerList, pagerNumberMap, m_pagerGroupList, pagerGrpNumberMap))
							return false;
						//if any regel exclusion does not contain any pagers -> block the espa message
						foreach (RuleExclusion re in m_exclusionList)
						{
							re.BlockEspaMessage = false;
							if (re.TargetPagerList.Count == 0 && re.TargetPagerGroupList.Count == 0)
								re.BlockEspaMessage = true;
						}
						break;

					case 'E':
						if (!readPagerGrpRelation(_kdf, df, m_pagerGroupList, pagerGrpNumberMap, m_pagerList, pagerNumberMap))
							return false;
						break;

					case 'F':
						if (!readTextTrigger(_kdf, df, triggerNumberMap))
							return false;
						break;

					case 'Q':
						if (!readRuleTriggerRelation(_kdf, df, ruleNumberMap, triggerNumberMap))
							return false;
						break;

					case 'W':
						if (!readRuleTriggerRelation(_kdf, df, exclusionNumberMap, triggerNumberMap))
							return false;
						break;

					case 'Y':
						if (!readUnicodeConvert(_kdf, df, m_espaConfig.CharacterConversions))
							return false;
						break;
					case 'o':
						if (!ReadOutputSettings(_kdf, df, settingsNumberMap))
							return false;
						break;
					case 'b':
						// Both the settings map and the rule map must be non-empty here; otherwise
						// the field is deferred to after the loop, when all 'o', 'e' and 'H'
						// fields have been read.
						if (settingsNumberMap.Count > 0 && ruleNumberMap.Count > 0)
						{
							if (!ReadSettingsRelation(_kdf, df, ruleNumberMap, settingsNumberMap))
								return false;
						}
						else
							reversedSettingsRelationFieldData = df;
						break;
					case 'd':
						if (settingsNumberMap.Count > 0 && exclusionNumberMap.Count > 0)
						{
							if (!ReadSettingsRelation(_kdf, df, exclusionNumberMap, settingsNumberMap))
								return false;
						}
						else
							reversedSettingsRelationExclusionFieldData = df;
						break;
					case 'v':
						if (!ReadOutputValues(_kdf, df, settingsNumberMap))
							return false;
						break;
					case 'e':
						if (!ReadNewOutputSettings(_kdf, df, settingsNumberMap))
							return false;
						break;
					case 'f':
						// Values from 'f' are located through each setting's Offset and Length,
						// which only 'e' records supply, so this field waits until at least one
						// setting exists.
						if (settingsNumberMap.Count > 0)
						{
							if (!ReadNewSettingsValues(_kdf, df, settingsNumberMap))
								return false;
						}
						else
							reversedSettingsValueFieldData = df;
						break;
					case 'g':
						if (!ReadSeconetTable(_kdf, df, m_seconetList))
							return false;
						break;
				
					#region custom/special fields
					// These idents are recognised but skipped. Any ident with no case at all also
					// falls through silently, because the switch has no default.
					case 'C':
						//m_CUSTACTION
						break;

					case 'D':
						//m_CUSTTEXT
						break;

					case 'G':
						//m_SEEXT
						break;

					case 'I':
						//m_CUSTMASTERALARM
						break;

					case 'O':
						//m_ORDENTAB
						break;

					case 'P':
						//m_PICPROG2
						break;

					case 'U':
						//m_FSMPROSPEC
						break;

					case 'V':
						//m_VPSPROSPEC
						break;

					case 'Z':
						//m_ALARMSWITCH
						break;

					case '[':
						//m_AEBASPROSPEC
						break;

					case '\\':
						//m_BLR_PROSPEC
						break;

					case ']':
						//m_RED8_PROSPEC
						break;

					case '^':
						//m_RCMD_PROSPEC
						break;

					case '_':
						//m_FSZP_PROSPEC
						break;

					case '`':
						//m_BRO_PROSPEC
						break;

					case 'a':
						//m_MSZ_CUSTEXT
						break;

					case 'c':
						//m_RED8_PLNO2NAME
						break;
					#endregion
				}
			}

			// Deferred values are applied before the deferred relations. A deferred relation whose
			// map is still empty returns false on its first record, but succeeds if the field
			// holds no records.
			if (reversedSettingsValueFieldData != null)
			{
				if (!ReadNewSettingsValues(_kdf, reversedSettingsValueFieldData.Value, settingsNumberMap))
					return false;
			}
			if (reversedSettingsRelationFieldData != null)
			{
				if (!ReadSettingsRelation(_kdf, reversedSettingsRelationFieldData.Value, ruleNumberMap, settingsNumberMap))
					return false;
			}
			if (reversedSettingsRelationExclusionFieldData != null)
			{
				if (!ReadSettingsRelation(_kdf, reversedSettingsRelationExclusionFieldData.Value, exclusionNumberMap, settingsNumberMap))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Reads an KDF in Adp Boxed Espa config
		/// </summary>
		/// <param name="datafields">The file containing all data the be checked</param>
		private void CheckForAdpEspa(List<datafield> datafields)
		{
			foreach (datafield df in datafields)
			{
				if (Convert.ToChar(df.Ident) == 'K')
				{
					if (df.Len < SIZEOF_ESPAKONFIG_UPC_PROTOCOLS)
					{
						if (m_deviceType == HardwareType.HW_UNKNOWN) //change only if not a known device
							m_deviceType = HardwareType.HW_ADP_ESPA; //Club ADP mit espa module
					}
					else
					{
						if (m_deviceType == HardwareType.HW_ADP_ESPA)
							m_deviceType = HardwareType.HW_ADP_UPC; //Club ADP mit UPC module
					}
					break;
				}
			}
		}

		/// <summary>
		/// SECONET-Table
		/// </summary>
		/// <param name="_kdf">Array with the datastructure in bytes</param>
		/// <param name="_field">The information where the composition rules begins</param>
		/// <param name="_seconetList">Repository where the seconetTable will be listed</param>
		/// <returns></returns>
		private bool ReadSeconetTable(byte[] _kdf, datafield _field, List<BmzZuordnung> _seconetList)
		{
			foreach (TKDSecoNetTable kdfRel in KdfHelper.GetRecords<TKDSecoNetTable>(_kdf, _field))
			{
				BmzZuordnung objectSeconetTable = new BmzZuordnung();
				objectSeconetTable.Bmz = kdfRel.BmzNr;
				objectSeconetTable.Subnet = kdfRel.Subnet;
				objectSeconetTable.Node = kdfRel.Node;
				objectSeconetTable.Client = kdfRel.Client;

				_seconetList.Add(objectSeconetTable);
			}
			return true;
		}

		/// <summary>
		/// The field address points at a TKDValueContainer, and each setting's Offset is relative
		/// to its ValueData member. For example, if Adr is 1000, ValueData sits 5 bytes in, and a
		/// setting has Offset 20 and Length 8, the value comes from bytes 1025 to 1032. A setting
		/// that would run past the buffer end keeps its current Value.
		/// </summary>
		private bool ReadNewSettingsValues(byte[] _kdf, datafield field, Dictionary<int, OutputSetting> settingsNumberMap)
		{
			TKDValueContainer vc = Utils.buffer_to_struct<TKDValueContainer>(_kdf, (int)field.Adr);
			int dataOffset = (int)field.Adr + (int)Marshal.OffsetOf(typeof(TKDValueContainer), "ValueData");

			foreach (OutputSetting setting in settingsNumberMap.Values)
			{
				int strOffset = dataOffset + setting.Offset;
				//check length of settings
				if (strOffset + setting.Length <= _kdf.Length)
					setting.Value = Encoding.Default.GetString(_kdf, strOffset, setting.Length);
			}

			return true;
		}

		/// <summary>
		/// Settings whose id is not a defined SettingsId are skipped. Their numbers are then
		/// missing from the map, so any 'b' or 'd' relation that refers to them makes
		/// ReadSettingsRelation return false.
		/// </summary>
		private bool ReadNewOutputSettings(byte[] _kdf, datafield field, Dictionary<int, OutputSetting> settingsNumberMap)
		{
			foreach (TKDOutputSettingsNew setting in KdfHelper.GetRecords<TKDOutputSettingsNew>(_kdf, field))
			{
				if (Enum.IsDefined(typeof(SettingsId), setting.SettingsId))
				{
					settingsNumberMap.Add(setting.Nummer, new OutputSetting()
					{
						SettingsId = (SettingsId)setting.SettingsId,
						Offset = setting.ValueOffset,
						Length = setting.ValueLength,
						Value = ""
					});
				}
			}
			return true;
		}

		/// <summary>
		/// Shares its map with ReadNewOutputSettings. These records carry no offset or length, so
		/// their values are filled by 'v' records through ReadOutputValues.
		/// </summary>
		private bool ReadOutputSettings(byte[] _kdf, datafield _field, Dictionary<int, OutputSetting> _settingsNumMap)
		{
			foreach (TKDOutputSettings kdfSetting in KdfHelper.GetRecords<TKDOutputSettings>(_kdf, _field))
			{
				if (Enum.IsDefined(typeof(SettingsId), kdfSetting.SettingsId))
				{
					SettingsId key = (SettingsId)kdfSetting.SettingsId;
					_settingsNumMap.Add(kdfSetting.Nummer, new OutputSetting()
					{
						SettingsId = key,
						Value = "",
					});
				}
			}
			return true;
		}

		/// <summary>
		/// The same OutputSetting instance is added to every rule that references it, so a later
		/// value assignment shows up on all of those rules. An unknown rule or setting number
		/// returns false.
		/// </summary>
		private bool ReadSettingsRelation <T> (byte[] _kdf, datafield _field, Dictionary<int, T> _ruleNumberMap, Dictionary<int, OutputSetting> _settingsNumMap) where T : Rule
		{
			foreach(TKDSettingsRelation rel in KdfHelper.GetRecords<TKDSettingsRelation>(_kdf, _field))
			{
				T rule;
				if (!_ruleNumberMap.TryGetValue(rel.RegelIndex, out rule))
					return false;
				OutputSetting setting;
				if (!_settingsNumMap.TryGetValue(rel.SettingsIndex, out setting))
					return false;
				rule.OutputSettings.Add(setting);
			}
			return true;
		}

		/// <summary>
		/// Each record is 6 + curLen bytes: an ident byte, two bytes of setting number, two bytes
		/// of length, curLen value bytes and one trailing byte. For example, curLen 3 gives a
		/// 9-byte record: offset advances by 5, then by 3, then by 1.
		/// </summary>
		private bool ReadOutputValues(byte[] _kdf, datafield _field, Dictionary<int, OutputSetting> _settingsNumberMap)
		{
			int offset = (int)_field.Adr;
			int end = (int)_field.Adr + _field.Len;

			#region check field and sizes, prevent overflow
			// Fails if the field claims bytes beyond the buffer. A field with zero records
			// succeeds without parsing anything.
			if (end > _kdf.Length)
				return false;
			if (_field.FieldNum == 0)
				return true;
			#endregion

			//Values are encoded into an TLV like structure:
			// T = 1 byte, char
			// L = current value size, encoded in 2 byte, unsigned, little endian
			// V = length of value as defined by L

			//Values are sorted by output setting number

			while (offset < end)
			{
				//get T
				char t = (char)_kdf[offset];
				//get L
				int nr = Utils.make_word(_kdf[offset + 2], _kdf[offset + 1]);
				int curLen = Utils.make_word(_kdf[offset + 4], _kdf[offset + 3]);

				// The byte sum over the whole record, trailing byte included, must give zero from
				// KdfHelper.CalcChecksum, and only 'v' records are accepted. Either failure aborts
				// the entire read.
				int checksum = KdfHelper.CalcChecksum(_kdf, offset, curLen + 6);
				//if checksum not null -> error
				if (checksum != 0) { return false;  }
				//check if t is defining a value
				if (t != 'v') { return false; }
				//V - build value
				offset = offset + 5;
				
				//check current pos validity
				if (offset + curLen > end)
					return false;

				//find the setting in map
				OutputSetting setting;
				// A number with no matching setting is skipped, but its value bytes are still
				// consumed so that parsing stays aligned.
				if (_settingsNumberMap.TryGetValue(nr, out setting))
				{
					setting.Value = Encoding.Default.GetString(_kdf, offset, curLen);
				}

				offset = offset + curLen;
				offset = offset + 1; //no crc check
			}
			return true;
		}

		/// <summary>
		/// Reads the 'S' record as one TKDAllgemein struct at the field address. It fills the port
		/// settings via ReadBmzConfig and several bit-flag options, then stores a full copy of the
		/// struct in ExtendedConfigBits so that members not decoded here remain available.
		/// </summary>
		private bool readAllgemein(byte[] _kdf, datafield _field, BMZ_ESPA_PortConfig _bmzConfig, EspaConfig _espaConfig,
			IProtocolSpecificDataProvider _protocolData)
		{
			TKDAllgemein tkdAllgemein = Utils.buffer_to_struct<TKDAllgemein>(_kdf, (int)_field.Adr);

			ReadBmzConfig(tkdAllgemein, _bmzConfig);

			m_protocolNo = tkdAllgemein.Protocol;

			// old "fei_xvs 07.07.06" bit, now always on
			_espaConfig.ShowEventDescriptionText = true;

			_espaConfig.LeadingZeros = (tkdAllgemein.DisplayProtokollOption & DPO_VORNULLEN_ANZEIGEN) != 0;
			// Sonderversion is only changed when Sys[10] is a defined enum value; otherwise the
			// previous value stays.
			if (Enum.IsDefined(typeof(Sonderversion), tkdAllgemein.Sys[10]))
				_espaConfig.Sonderversion = (Sonderversion)tkdAllgemein.Sys[10];
			_espaConfig.SMSConfig.SuppressGsmFaultMessage = ((tkdAllgemein.ExtendWord & 8) != 0);
			_espaConfig.RefreshOnReset = ((tkdAllgemein.Sys[0] & 8) != 0);
			_espaConfig.AppsioErrIsNoSysErr = ((tkdAllgemein.ExtendWord & 4) != 0);

			_espaConfig.ExtendedConfigBits.TkdAllgemein = Utils.clone_struct<TKDAllgemein>(ref tkdAllgemein);

			return true;
		}

		/// <summary>
		/// Maps the parity character, sending anything unknown to none, and always sets one stop
		/// bit. Data bits are not touched here; they come only from ReadTkdSio.
		/// </summary>
		public static void ReadBmzConfig(TKDAllgemein _tkdAllgemein, BMZ_ESPA_PortConfig _bmzConfig)
		{
			_bmzConfig.Baudrate = _tkdAllgemein.SIObaud;
			switch (System.Convert.ToChar(_tkdAllgemein.SIOparity))
			{
				case 'n':
					_bmzConfig.Parity = ParityBits.none;
					break;
				case 'o':
					_bmzConfig.Parity = ParityBits.odd;
					break;
				case 'e':
					_bmzConfig.Parity = ParityBits.even;
					break;
				case '0':
					_bmzConfig.Parity = ParityBits.zero;
					break;
				case '1':
					_bmzConfig.Parity = ParityBits.one;
					break;
				default:
					_bmzConfig.Parity = ParityBits.none;
					break;
			}
			_bmzConfig.StopBit = StopBits.one;
			_bmzConfig.PortAdress = System.Convert.ToByte(_tkdAllgemein.IMTAddress);
		}

		/// <summary>
		/// Clears the list before reading, so when several 'X' fields exist, only the last one's
		/// texts remain.
		/// </summary>
		private bool readCodeTexte(byte[] _kdf, datafield _field, List<SysText> _codeTextList)
		{
			_codeTextList.Clear();
			return KdfHelper.ReadCodeText(_kdf, _field, _codeTextList);
		}

		/// <summary>
		/// A record with protocol SIOPROT_BMZ configures the BMZ port, and a record with any other
		/// protocol configures the ESPA port. Several records aimed at the same port overwrite it
		/// in order, so the last one wins.
		/// </summary>
		private bool ReadSios(byte[] _kdf, datafield _field, BMZ_ESPA_PortConfig _espaPortConfig, BMZ_ESPA_PortConfig _bmzPortConfig)
		{
			foreach (TKDSio rel in KdfHelper.GetRecords<TKDSio>(_kdf, _field))
			{
				BMZ_ESPA_PortConfig portConfig = null;
				switch (rel.Protokoll)
				{
					case SIOPROT_BMZ:
						portConfig = _bmzPortConfig;
						break;

					default:
						portConfig = _espaPortConfig;
						break;
				}

				if (portConfig != null)
					ReadTkdSio(rel, portConfig);
			}
			return true;
		}

		/// <summary>
		/// Data bits other than 7 or 8 become 7. Unknown parity becomes none and unknown stop bits
		/// become one, so no value here makes the read fail.
		/// </summary>
		public static void ReadTkdSio(TKDSio kdfSio, BMZ_ESPA_PortConfig portConfig)
		{
			portConfig.Baudrate = (int)kdfSio.Baud;
			switch (kdfSio.DatenBits)
			{
				case 7:
				case 8:
					portConfig.DataBits = kdfSio.DatenBits;
					break;
				default:
					portConfig.DataBits = 7;
					break;
			}

			switch (kdfSio.Paritaet)
			{
				case SIOPARITY_NONE:
					portConfig.Parity = ParityBits.none;
					break;
				case SIOPARITY_ODD:
					portConfig.Parity = ParityBits.odd;
					break;
				case SIOPARITY_EVEN:
					portConfig.Parity = ParityBits.even;
					break;
				case SIOPARITY_0:
					portConfig.Parity = ParityBits.zero;
					break;
				case SIOPARITY_1:
					portConfig.Parity = ParityBits.one;
					break;
				default:
					portConfig.Parity = ParityBits.none;
					break;
			}
			switch (kdfSio.StopBits)
			{
				case STOPBITS_1:
					portConfig.StopBit = StopBits.one;
					break;
				case STOPBITS_2:
					portConfig.StopBit = StopBits.two;
					break;
				default:
					portConfig.StopBit = StopBits.one;
					break;
			}
			portConfig.Flags = kdfSio.Flags;
		}

		/// <summary>
		/// The 'K' record has grown over time, and each optional section is read only when
		/// _field.Len reaches that section's SIZEOF constant. Shorter records keep older values or
		/// get the defaults set below.
		/// </summary>
		private bool readEspaConfig(byte[] _kdf, datafield _field, EspaConfig _espaConfig, BMZ_ESPA_PortConfig _espaPortConfig,
			IProtocolSpecificDataProvider _protocolData)
		{
			TKDEspaKonfig tkdEspaKonfig = Utils.buffer_to_struct<TKDEspaKonfig>(_kdf, (int)_field.Adr);

			_espaConfig.Flags = tkdEspaKonfig.Flags;
			_espaConfig.EspaAdress = tkdEspaKonfig.EspaAdr;
			_espaConfig.MessagePause = tkdEspaKonfig.MsgPause;
			_espaConfig.TextWaitTime = tkdEspaKonfig.TextWartezeit;
			switch (this.m_deviceType)
			{
				case HardwareType.HW_ADP_ESPA:
					// On HW_ADP_ESPA the stored value is divided by 1000 with integer division.
					// For example, 5000 becomes 5 and 999 becomes 0.
					_espaConfig.TextWaitTime = (ushort)(_espaConfig.TextWaitTime / 1000);
					break;
			}

			//K from firmware version line 4

			if (_field.Len >= SIZEOF_ESPAKONFIG_MIT_TEXTRULE)
			{
				_espaConfig.DefaultTextRule = getString<ushort>(tkdEspaKonfig.OriginalTextRule);
				// A ComTimeout of zero falls back to 120000.
				_espaConfig.EspaComTimeout = tkdEspaKonfig.ComTimeout > 0 ? tkdEspaKonfig.ComTimeout : 120000;
			}
			else
			{
				//conversion of old encoded data
				_espaConfig.DefaultTextRule =
					string.Format("{0}{1}{2}",
					(((_espaConfig.Flags & ESPAKONFIG_OHNE_CODE) != 0) ? "" : "[C] "),
					(((_espaConfig.Flags & ESPAKONFIG_OHNE_GRPMLD) != 0) ? "" : "[O] "),
					"[E]");
			}
			if (_field.Len >= SIZEOF_ESPAKONFIG_MIT_TIMEZONE)
			{
				_espaConfig.Timezone = tkdEspaKonfig.Timezone;
				_espaConfig.AutoDST = tkdEspaKonfig.AutoDST != 0;
			}
			else
			{
				// Without a stored timezone, the whole-hour part of this machine's current UTC
				// offset is used. For example, +05:30 gives 5.
				TimeSpan utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
				_espaConfig.Timezone = (sbyte)utcOffset.Hours;
				_espaConfig.AutoDST = true;
			}

			//only espa3 needs timezone
			if (!_protocolData.ProtocolNeedsTimezone)
			{
				_espaConfig.Timezone = 0;
				_espaConfig.AutoDST = false;
			}

			_espaPortConfig.PortAdress = tkdEspaKonfig.EigenAdr;

			// The network, modem, printer, SMS, SMTP and SOS settings are read only from records
			// long enough to hold them.
			if (_field.Len >= SIZEOF_ESPAKONFIG_UPC_PROTOCOLS) //K from firmware Version line 14
			{
				_espaConfig.OutputProtocolCode = tkdEspaKonfig.Protocol;
				_espaConfig.ClientIPConfig.StaticIP = tkdEspaKonfig.StaticIP;
				_espaConfig.ClientIPConfig.StaticIPAddress = getString<byte>(tkdEspaKonfig.StaticIPAddress);
				_espaConfig.ClientIPConfig.StaticSubnetMask = getString<byte>(tkdEspaKonfig.StaticSubnetMask);
				_espaConfig.ClientIPConfig.StaticDefaultGateway = getString<byte>(tkdEspaKonfig.StaticDefaultGateway);
				_espaConfig.ClientIPConfig.StaticPrimaryDNS = getString<byte>(tkdEspaKonfig.StaticPrimaryDNS);
				_espaConfig.ClientIPConfig.StaticSecondaryDNS = getString<byte>(tkdEspaKonfig.StaticSecondaryDNS);

				//Begin 14
				_espaConfig.ModemPrinterConfig.ModemInitSequence = getString<byte>(tkdEspaKonfig.ModemInitSequence);
				_espaConfig.ModemPrinterConfig.ModemDialPrefix = getString<byte>(tkdEspaKonfig.ModemDialPrefix);
				_espaConfig.ModemPrinterConfig.PrinterControlAfterConnect = getString<byte>(tkdEspaKonfig.PrinterControlAfterConnect);
				_espaConfig.ModemPrinterConfig.PrinterControlBeforeMessage = getString<byte>(tkdEspaKonfig.PrinterControlBeforeMessage);
				_espaConfig.ModemPrinterConfig.PrinterControlAfterMessage = getString<byte>(tkdEspaKonfig.PrinterControlAfterMessage);
				_espaConfig.ModemPrinterConfig.PrinterControlBeforeDisconnect = getString<byte>(tkdEspaKonfig.PrinterControlBeforeDisconnect);

				_espaConfig.SMSConfig.GSMModemInitSequence = getString<byte>(tkdEspaKonfig.GSMModemInitSequence);
				_espaConfig.SMSConfig.PIN = getString<byte>(tkdEspaKonfig.SIMCardPIN);
				_espaConfig.SMSConfig.ServiceNumber = getString<byte>(tkdEspaKonfig.SMSServiceNo);

				_espaConfig.SMTPConfig.Server = getString<byte>(tkdEspaKonfig.SMTPAddress);
				_espaConfig.SMTPConfig.Port = tkdEspaKonfig.SMTPPort;
				_espaConfig.SMTPConfig.Authentication = tkdEspaKonfig.SMTPAuthentication;
				_espaConfig.SMTPConfig.Username = getString<byte>(tkdEspaKonfig.SMTPUsername);
				_espaConfig.SMTPConfig.Password = getString<byte>(tkdEspaKonfig.SMTPPassword);
				_espaConfig.SMTPConfig.Sender = getString<byte>(tkdEspaKonfig.MailSenderAddress);

				_espaConfig.SOSAccessConfig.Address = getString<byte>(tkdEspaKonfig.SOSAddress);
				_espaConfig.SOSAccessConfig.Port = tkdEspaKonfig.SOSPort;
				_espaConfig.SOSAccessConfig.Password = getString<byte>(tkdEspaKonfig.SOSPassword);
				_espaConfig.SOSAccessConfig.Interval = tkdEspaKonfig.SOSInterval;
				_espaConfig.SOSAccessConfig.TransmitterType = getString<byte>(tkdEspaKonfig.SOSTransmitterType);
				_espaConfig.SOSAccessConfig.TransmitterCode = getString<byte>(tkdEspaKonfig.SOSTransmitterCode);
				_espaConfig.SOSAccessConfig.EventCode = getString<byte>(tkdEspaKonfig.SOSEventCode);
				//End 14
			}
			//K from firmware Version line 18
			if (_field.Len >= SIZEOF_ESPAKONFIG_REFRESH_TIME)
				_espaConfig.RefreshEventTime = tkdEspaKonfig.RefreshEventTime;

			if (_field.Len >= SIZEOF_ESPAKONFIG_APPEARANCE_TEXT)
			{
				_espaConfig.AppearanceText = getString<ushort>(tkdEspaKonfig.OriginalAppearanceText);
				_espaConfig.DisappearanceText = getString<ushort>(tkdEspaKonfig.OriginalDisappearanceText);
			}

			if (_field.Len >= SIZEOF_ESPAKONFIG_ESPA_X)
			{
				_espaConfig.EspaXConfig.Address = getString<byte>(tkdEspaKonfig.EspaXAddress);
				_espaConfig.EspaXConfig.Port = tkdEspaKonfig.EspaXPort;
				_espaConfig.EspaXConfig.Username = getString<byte>(tkdEspaKonfig.EspaXUsername);
				_espaConfig.EspaXConfig.Password = getString<byte>(tkdEspaKonfig.EspaXPassword);
			}

			// This runs after the length-gated sections, so on HW_ADP_ESPA it always replaces any
			// protocol code read from the record.
			if (this.m_deviceType == HardwareType.HW_ADP_ESPA)
			{
				//for adp espa6, the protocol config is not read from the KDF K record but set by extended field!
				_espaConfig.OutputProtocolCode = SIOPROT_ESPA;
			}

			return true;
		}

		/// <summary>
		/// Each rule is registered under its record number, which later 'J', 'N', 'Q', 'b' and 'd'
		/// fields resolve it by.
		/// </summary>
		private bool readEspaRules(byte[] _kdf, datafield _field, List<Rule> _rulesList, Dictionary<int, Rule> _ruleNumberMap)
		{
			foreach (TKDEspaRegel rel in KdfHelper.GetRecords<TKDEspaRegel>(_kdf, _field))
			{
				Rule ru = new Rule("");
				ReadRegelInfo(rel.Info, ru);
				_ruleNumberMap.Add(rel.Nummer, ru);
				_rulesList.Add(ru);
			}
			return true;
		}

		private EventCodes kdfCodeToEventCode(byte _code)
		{
			return KdfHelper.KdfCodeToEventCode(_code);
		}

		/// <summary>
		/// Each exclusion links to an already-read rule through RegelIndex. If that rule number is
		/// missing, the read fails.
		/// </summary>
		private bool readEspaExclusion(byte[] _kdf, datafield _field, List<RuleExclusion> _exclusionList, 
			Dictionary<int, RuleExclusion> _exclusionNumberMap, Dictionary<int, Rule> _ruleNumberMap)
		{
			foreach (TKDEspaAusnahme rel in KdfHelper.GetRecords<TKDEspaAusnahme>(_kdf, _field))
			{
				//find rule
				Rule r;
				if (!_ruleNumberMap.TryGetValue(rel.RegelIndex, out r))
					return false;

				//add rule
				RuleExclusion ruEx = new RuleExclusion("", r);
				ReadRegelInfo(rel.Info, ruEx);
				_exclusionNumberMap.Add(rel.Nummer, ruEx);
				_exclusionList.Add(ruEx);
			}
			return true;
		}

		/// <summary>
		/// Copies the shared rule info onto a Rule or RuleExclusion. An unknown EventArt becomes
		/// InAndOut and an unknown device type becomes DEV_ANYTYPE. On HW_ADP_ESPA, four output
		/// settings are added, plus a message-text setting when CustomMessage is not empty.
		/// </summary>
		private void ReadRegelInfo(RegelInfo info, Rule rule)
		{
			rule.Name = getString<ushort>(info.Name);
			rule.AlarmTXCount = info.TxCount;
			rule.CustomMessage = getString<ushort>(info.OriginalText);
			rule.DetectorGroupRangeEnd = (int)info.ObjBis.gruppe;
			rule.DetectorGroupRangeStart = (int)info.ObjVon.gruppe;
			rule.DetectorRangeEnd = info.ObjBis.melder;
			rule.DetectorRangeStart = info.ObjVon.melder;
			rule.EventEnumCode = kdfCodeToEventCode(info.Code);
			rule.PagerBleepMode = info.BleepMode;

			switch (info.EventArt)
			{
				case EVENTART_KOMMEND:
					rule.RuleType = RuleTypes.In;
					break;
				case EVENTART_GEHEND:
					rule.RuleType = RuleTypes.Out;
					break;
				default:
					rule.RuleType = RuleTypes.InAndOut;
					break;
			}
			rule.UseCustomMessage = (info.EigenText != 0);

			if (Enum.IsDefined(typeof(DeviceType), info.ObjVon.typ))
				rule.DeviceType = (DeviceType)info.ObjVon.typ;
			else
				rule.DeviceType = DeviceType.DEV_ANYTYPE;

			//Extended values of Espa 6
			if (m_deviceType == HardwareType.HW_ADP_ESPA)
			{
				rule.OutputSettings.Add(new OutputSetting()
					{ SettingsId = SettingsId.OUTPUTSETTINGS_ESPA_TXCOUNT , Value = rule.AlarmTXCount.ToString()});
				rule.OutputSettings.Add(new OutputSetting()
					{ SettingsId = SettingsId.OUTPUTSETTINGS_ESPA_BEEPCODE, Value = rule.PagerBleepMode.ToString()});
				// The priority is the low byte of Reserve's low word and the call type is its high
				// byte. For example, a low word of 0x0203 gives priority 3 and call type 2, and a
				// zero byte becomes "Auto".
				byte priority = Utils.lo_byte(Utils.lo_word(info.Reserve));
				byte calltype = Utils.hi_byte(Utils.lo_word(info.Reserve));
				rule.OutputSettings.Add(new OutputSetting()
					{ SettingsId = SettingsId.OUTPUTSETTINGS_ESPA_PRIORITY, Value = priority != 0 ? priority.ToString() : "Auto" });
				rule.OutputSettings.Add(new OutputSetting()
					{ SettingsId = SettingsId.OUTPUTSETTINGS_ESPA_CALLTYPE, Value = calltype != 0 ? calltype.ToString() : "Auto" });
				if (rule.CustomMessage.Length > 0)
				{
					rule.OutputSettings.Add(new OutputSetting() 
						{ SettingsId = SettingsId.OUTPUTSETTINGS_MESSAGE_TEXT, Value = rule.CustomMessage });
				}
			}
		}

		/// <summary>
		/// The name is built from a ushort array and the phone number from a byte array. Both go
		/// through getString, so trailing NULs are dropped.
		/// </summary>
		private bool readEspaPager(byte[] _kdf, datafield _field, List<Pager> _pagerList, Dictionary<int, Pager> _pagerNumberMap)
		{
			foreach (TKDEspaPager rel in KdfHelper.GetRecords<TKDEspaPager>(_kdf, _field))
			{
				Pager pager = new Pager(getString<ushort>(rel.Name));
				pager.PagerPhoneNumber = getString<byte>(rel.TelNo);
				pager.MaxPriority = rel.MaxPrio;

				_pagerNumberMap.Add(rel.Nummer, pager);
				_pagerList.Add(pager);
			}
			return true;
		}

		private bool readEspaPagerGrp(byte[] _kdf, datafield _field, List<PagerGroup> _pagerGroupList, Dictionary<int, PagerGroup> _pagerGrpNumberMap)
		{
			foreach (TKDEspaPagerGrp rel in KdfHelper.GetRecords<TKDEspaPagerGrp>(_kdf, _field))
			{
				PagerGroup pagerGrp = new PagerGroup(getString<ushort>(rel.Name));

				_pagerGrpNumberMap.Add(rel.Nummer, pagerGrp);
				_pagerGroupList.Add(pagerGrp);
			}
			return true;
		}

		/// <summary>
		/// PagerIstGrp decides whether rel.Pager is a group number or a pager number. Each target
		/// must already be in its map, or the read fails. A repeated relation adds the same target
		/// twice.
		/// </summary>
		private bool readRuleRelation <T> (byte[] _kdf, datafield _field, List<T> _rulesList, Dictionary<int, T> _ruleNumberMap,
			List<Pager> _pagerList, Dictionary<int, Pager> _pagerNumberMap, List<PagerGroup> _pagerGroupList,
			Dictionary<int, PagerGroup> _pagerGrpNumberMap) where T : Rule
		{
			foreach (TKDPagerRelation rel in KdfHelper.GetRecords<TKDPagerRelation>(_kdf, _field))
			{
				T rule;
				if (!_ruleNumberMap.TryGetValue(rel.Index, out rule))
					return false;

				if (rel.PagerIstGrp != 0)
				{
					PagerGroup pagerGrp;
					if (!_pagerGrpNumberMap.TryGetValue(rel.Pager, out pagerGrp))
						return false;
					rule.TargetPagerGroupList.Add(pagerGrp);
				}
				else
				{
					Pager pager;
					if (!_pagerNumberMap.TryGetValue(rel.Pager, out pager))
						return false;
					rule.TargetPagerList.Add(pager);
				}
			}
			return true;
		}

		/// <summary>
		/// Adds the pager to the group's Pagers list, and fails if either number is unknown.
		/// </summary>
		private bool readPagerGrpRelation(byte[] _kdf, datafield _field, List<PagerGroup> _pagerGroupList,
			Dictionary<int, PagerGroup> _pagerGrpNumberMap, List<Pager> _pagerList, Dictionary<int, Pager> _pagerNumberMap)
		{
			foreach (TKDPagerGrpZuPager rel in KdfHelper.GetRecords<TKDPagerGrpZuPager>(_kdf, _field))
			{
				PagerGroup pagerGrp;
				if (!_pagerGrpNumberMap.TryGetValue(rel.PagerGruppe, out pagerGrp))
					return false;

				Pager pager;
				if (!_pagerNumberMap.TryGetValue(rel.Pager, out pager))
					return false;

				pagerGrp.Pagers.Add(pager);
			}
			return true;
		}

		private bool readTextTrigger(byte[] _kdf, datafield _field, Dictionary<int, TextTrigger> _triggerNumberMap)
		{
			foreach (TKDTextTrigger rel in KdfHelper.GetRecords<TKDTextTrigger>(_kdf, _field))
			{
				TextTrigger t = new TextTrigger(getString<ushort>(rel.OriginalText), rel.Option);
				_triggerNumberMap.Add(rel.Nummer, t);
			}
			return true;
		}

		/// <summary>
		/// Every relation is resolved before any rule is changed, so a failed lookup leaves all
		/// rules untouched. Each rule then takes its first trigger in record order as trigger 1 and
		/// its second as trigger 2, ignoring the rest.
		/// </summary>
		private bool readRuleTriggerRelation <T> (byte[] _kdf, datafield _field, Dictionary<int, T> _ruleNumberMap,
			Dictionary<int, TextTrigger> _triggerNumberMap) where T : Rule
		{
			Dictionary<T, List<TextTrigger>> rule2textMap = new Dictionary<T, List<TextTrigger>>();

			//create map rule to trigger
			foreach (TKDTriggerRelation rel in KdfHelper.GetRecords<TKDTriggerRelation>(_kdf, _field))
			{
				T rule;
				if (!_ruleNumberMap.TryGetValue(rel.RegelIndex, out rule))
					return false;
				TextTrigger trigger;
				if (!_triggerNumberMap.TryGetValue(rel.TriggerIndex, out trigger))
					return false;

				List<TextTrigger> triggerList;
				if (!rule2textMap.TryGetValue(rule, out triggerList))
				{
					triggerList = new List<TextTrigger>();
					rule2textMap[rule] = triggerList;
				}

				triggerList.Add(trigger);
			}

			//go thru rule to trigger map
			foreach (KeyValuePair<T, List<TextTrigger>> rule2trigger in rule2textMap)
			{
				T rule = rule2trigger.Key;
				List<TextTrigger> triggerList = rule2trigger.Value;

				int triggerNo = 1;
				//get the first two triggers
				foreach (TextTrigger trigger in triggerList)
				{
					if (triggerNo == 1)
					{
						rule.TextTrigger1SearchString = trigger.TriggerText;
						rule.TextTrigger1Option = trigger.Option;
						// An option of 0 gets a default depending on position: trigger 1 becomes
						// TO_APPEARANCE and trigger 2 becomes TO_DISAPPEARANCE.
						if (trigger.Option == 0)
							rule.TextTrigger1Option = (byte)TriggerOption.TO_APPEARANCE;
					}
					else
					{
						rule.TextTrigger2SearchString = trigger.TriggerText;
						rule.TextTrigger2Option = trigger.Option;
						if (trigger.Option == 0)
							rule.TextTrigger2Option = (byte)TriggerOption.TO_DISAPPEARANCE;
						break;
					}
					triggerNo++;
				}
			}

			return true;
		}

		/// <summary>
		/// The Unicode value is cast directly to char, so any value wider than 16 bits is
		/// truncated.
		/// </summary>
		private bool readUnicodeConvert(byte[] _kdf, datafield _field, List<CharacterConversion> _list)
		{
			foreach (TKDUnicodeKonvert kdfKonv in KdfHelper.GetRecords<TKDUnicodeKonvert>(_kdf, _field))
			{
				CharacterConversion conv = new CharacterConversion((char)kdfKonv.Unicode, kdfKonv.AsciiCode);
				_list.Add(conv);
			}
			return true;
		}

		/// <summary>
		/// Each text is keyed by event code, device type and the record's zentrale, gruppe and
		/// melder values, which are passed through unchanged.
		/// </summary>
		private bool ReadElementText(byte[] _kdf, datafield _field, List<ElementText> _elementTextList)
		{
			foreach (TKDText kdfText in KdfHelper.GetRecords<TKDText>(_kdf, _field))
			{
				string text = getString<byte>(kdfText.Text);
				EventCodes eventId = kdfCodeToEventCode(kdfText.Code);
				DeviceType deviceType = KdfHelper.KdfTypeToDeviceType(kdfText.typ);
				_elementTextList.Add(new ElementText(eventId, deviceType, kdfText.zentrale, kdfText.gruppe,
																kdfText.melder, text));
			}
			return true;
		}

		/// <summary>
		/// Returns null on any structural failure, and an empty list when the header declares no
		/// fields. ReadKdf then succeeds without reading anything.
		/// </summary>
		private List<datafield> checkKdf(ref byte[] _kdf)
		{
			List<datafield> fieldList = new List<datafield>();
			int headerLength = Utils.size_of<FixHeaderInfo>.Size;
			if (_kdf.Length < headerLength)
				return null;

			FixHeaderInfo headerInfo = Utils.buffer_to_struct<FixHeaderInfo>(_kdf);

			string headerIdent = getString<byte>(headerInfo.Ident);
			if (headerIdent != "FATNTKDF")
				return null;
			if (headerInfo.FieldNum == 0)
				return fieldList;
			// The length declared in the header must cover the fixed header plus one datafield
			// entry per field. For example, 4 fields need headerLength + 4 × sizeof(datafield).
			if (headerInfo.Len < headerLength + (Utils.size_of<datafield>.Size * headerInfo.FieldNum))
				return null;

			int offset = headerLength;
			for (int i = 0; i < headerInfo.FieldNum; i++)
			{
				datafield field = Utils.buffer_to_struct<datafield>(_kdf, offset);
				fieldList.Add(field);
				offset = offset + Utils.size_of<datafield>.Size;
			}
			// The checksum check starts one byte past the directory, and KdfHelper.CalcChecksum
			// must yield zero from there.
			offset = offset + 1;

			int checksum = KdfHelper.CalcChecksum(_kdf, offset);
			if (checksum != 0)
				return null;

			foreach (datafield field in fieldList)
			{
				if (!checkRecords(_kdf, field))
					return null;
			}

			//import data of 'old' kdf files
			if (headerInfo.VersionX != 1 || headerInfo.VersionY != 1)
			{
				if (!importKdfVersion(ref _kdf, headerInfo, ref fieldList))
					return null;
			}

			return fieldList;
		}

		/// <summary>
		/// Version 1.0 is the only one upgraded. Every other version returns false, so checkKdf
		/// rejects the image.
		/// </summary>
		private bool importKdfVersion(ref byte[] _kdf, FixHeaderInfo _headerInfo, ref List<datafield> _datafields)
		{
			switch (_headerInfo.VersionX)
			{
				case 1:
					switch (_headerInfo.VersionY)
					{
						case 0:
							//Version 1.0, UPC light, espa 4 & 6
							return importKdfVersion_1_0(ref _kdf, _headerInfo, ref _datafields);
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Each of the field's FieldNum records must fit in the buffer, start with the field's
		/// ident byte and have a byte sum that is zero modulo 256. For example, a sum of 0x300
		/// passes and 0x301 fails. The loop stops without failing once the address reaches the
		/// buffer end.
		/// </summary>
		private bool checkRecords(byte[] _kdf, datafield _field)
		{
			uint curAdr = _field.Adr;
			//step through all records
			for (int i = 0; i < _field.FieldNum; i++)
			{
				//no more records
				if (curAdr >= _kdf.Length)
					break;

				//check length
				if ((curAdr + _field.Len) > _kdf.Length)
					return false;

				//check ident code
				if (_kdf[curAdr] != _field.Ident)
					return false;

				//check checksum
				int checksum = 0;
				for (int j = 0; j < _field.Len; j++)
					checksum = checksum + _kdf[curAdr + j];
				if ((checksum & 0xff) != 0)
					return false;
				curAdr = curAdr + _field.Len;
			}
			return true;
		}

		/// <summary>
		/// Converts each element to a char and drops only trailing NULs. For example, {'A','B',0,0}
		/// gives "AB", while a NUL in the middle stays in the string.
		/// </summary>
		private string getString<T>(T[] _seq)
		{
			char[] charSeq = new char[_seq.Length];
			Utils.array_convert_copy(_seq, charSeq, _seq.Length);
			string rtn = new string(charSeq);
			return rtn.TrimEnd(new char[] { '\0' });
		}

		/// <summary>
		/// Builds a new buffer in which 'H' and 'J' records are re-encoded in the current struct
		/// layout and every other field is copied unchanged. Fields are laid out contiguously in
		/// directory order after the header, and the returned datafields carry the new addresses.
		/// </summary>
		private bool importKdfVersion_1_0(ref byte[] _kdf, FixHeaderInfo _headerInfo, ref List<datafield> _datafields)
		{
			List<char> toModifyFieldIds = new List<char>(new char[] { 'H', 'J' });
			// The growth per record is the size difference between the current and the 1.0
			// TKDEspaRegel. It is applied to both 'H' and 'J' fields, so for 3 'H' and 2 'J'
			// records the buffer grows by 5 × toGrow.
			int toGrow = Utils.size_of<TKDEspaRegel>.Size - Utils.size_of<IntelHexComm.Structures.Kdf_1_0.TKDEspaRegel>.Size;

			//Estimate new configuration adjustments to decide buffer length
			int resizeByte = 0;
			foreach (datafield df in _datafields)
			{
				if (toModifyFieldIds.Contains((char)df.Ident))
					resizeByte += df.FieldNum * toGrow;
			}

			//export all values from Version 1.0 to 2.0 respectively
			List<datafield> copyFields = new List<datafield>();
			byte[] copyBuffer = new byte[_kdf.Length + resizeByte];
			int curPos = 0;

			//copy the header to buffer
			if (!safeCopy(_kdf, 0, copyBuffer, 0, _headerInfo.Len))
				return false;
			// The whole header region, directory included, is copied as-is. Only the returned
			// datafield list holds the updated addresses, and later readers use that list.
			curPos = curPos + _headerInfo.Len;

			foreach(datafield df in _datafields)
			{
				datafield df_copy = df;
				df_copy.Adr = (uint)curPos;
				switch ((char)df.Ident)
				{
					case 'H':
						if (df.Len != Utils.size_of<IntelHexComm.Structures.Kdf_1_0.TKDEspaRegel>.Size)
							return false;
						df_copy.Len = (ushort)Utils.size_of<TKDEspaRegel>.Size;
						foreach (IntelHexComm.Structures.Kdf_1_0.TKDEspaRegel old in KdfHelper.GetRecords<IntelHexComm.Structures.Kdf_1_0.TKDEspaRegel>(_kdf, df))
						{
							// Members with no counterpart in the 1.0 layout keep the defaults from
							// create_struct.
							TKDEspaRegel kdfRule = Utils.create_struct<TKDEspaRegel>();

							kdfRule.Ident = old.Ident;
							kdfRule.Nummer = old.Nummer;
							kdfRule.CheckSum = old.CheckSum;
							kdfRule.Info.BleepMode = old.Info.BleepMode;
							kdfRule.Info.Code = old.Info.Code;
							kdfRule.Info.EigenText = old.Info.EigenText;
							kdfRule.Info.EventArt = old.Info.EventArt;
							kdfRule.Info.TxCount = old.Info.TxCount;
							old.Info.Name.CopyTo(kdfRule.Info.Name, 0);
							old.Info.OriginalText.CopyTo(kdfRule.Info.OriginalText, 0);
							old.Info.Text.CopyTo(kdfRule.Info.Text, 0);
							kdfRule.Info.ObjVon.gruppe = old.Info.ObjVon.gruppe;
							kdfRule.Info.ObjVon.melder = old.Info.ObjVon.melder;
							kdfRule.Info.ObjVon.typ = old.Info.ObjVon.typ;
							kdfRule.Info.ObjVon.zentrale = old.Info.ObjVon.zentrale;
							kdfRule.Info.ObjBis.gruppe = old.Info.ObjBis.gruppe;
							kdfRule.Info.ObjBis.melder = old.Info.ObjBis.melder;
							kdfRule.Info.ObjBis.typ = old.Info.ObjBis.typ;
							kdfRule.Info.ObjBis.zentrale = old.Info.ObjBis.zentrale;

							byte[] buffer = Utils.struct_to_buffer(ref kdfRule);
							if (!safeCopy(buffer, 0, copyBuffer, curPos, buffer.Length))
								return false;
							curPos = curPos + buffer.Length;
						}
						break;

					case 'J':
						if (df.Len != Utils.size_of<IntelHexComm.Structures.Kdf_1_0.TKDEspaAusnahme>.Size)
							return false;
						df_copy.Len = (ushort)Utils.size_of<TKDEspaAusnahme>.Size;
						foreach (IntelHexComm.Structures.Kdf_1_0.TKDEspaAusnahme old in KdfHelper.GetRecords<IntelHexComm.Structures.Kdf_1_0.TKDEspaAusnahme>(_kdf, df))
						{
							TKDEspaAusnahme kdfRe = Utils.create_struct<TKDEspaAusnahme>();

							kdfRe.Ident = old.Ident;
							kdfRe.Nummer = old.Nummer;
							kdfRe.CheckSum = old.CheckSum;
							kdfRe.RegelIndex = old.RegelIndex;
							kdfRe.Info.BleepMode = old.Info.BleepMode;
							kdfRe.Info.Code = old.Info.Code;
							kdfRe.Info.EigenText = old.Info.EigenText;
							kdfRe.Info.EventArt = old.Info.EventArt;
							kdfRe.Info.TxCount = old.Info.TxCount;
							old.Info.Name.CopyTo(kdfRe.Info.Name, 0);
							old.Info.OriginalText.CopyTo(kdfRe.Info.OriginalText, 0);
							old.Info.Text.CopyTo(kdfRe.Info.Text, 0);
							kdfRe.Info.ObjVon.gruppe = old.Info.ObjVon.gruppe;
							kdfRe.Info.ObjVon.melder = old.Info.ObjVon.melder;
							kdfRe.Info.ObjVon.typ = old.Info.ObjVon.typ;
							kdfRe.Info.ObjVon.zentrale = old.Info.ObjVon.zentrale;
							kdfRe.Info.ObjBis.gruppe = old.Info.ObjBis.gruppe;
							kdfRe.Info.ObjBis.melder = old.Info.ObjBis.melder;
							kdfRe.Info.ObjBis.typ = old.Info.ObjBis.typ;
							kdfRe.Info.ObjBis.zentrale = old.Info.ObjBis.zentrale;

							byte[] buffer = Utils.struct_to_buffer(ref kdfRe);
							if (!safeCopy(buffer, 0, copyBuffer, curPos, buffer.Length))
								return false;
							curPos = curPos + buffer.Length;
						}
						break;

					default:
						//simply copy the rest of the buffer if no changes were made
						int length = df.FieldNum * df.Len;
						// Fields that need no conversion are copied as FieldNum × Len raw bytes
						// from their old address to the current write position.
						if (!safeCopy(_kdf, (int)df.Adr, copyBuffer, curPos, length))
							return false;
						curPos = curPos + length;
						break;
				}
				copyFields.Add(df_copy);
			}
			//import modified kdf to old variables
			_kdf = copyBuffer;
			_datafields = copyFields;
			return true;
		}

		/// <summary>
		/// Checks both ranges before calling Buffer.BlockCopy, so an out-of-range copy returns
		/// false instead of throwing.
		/// </summary>
		private bool safeCopy(byte[] _src, int _srcOffset, byte[] _dst, int _dstOffset, int _size)
		{
			if (_srcOffset < 0 || _srcOffset + _size > _src.Length || _dstOffset < 0 || _dstOffset + _size > _dst.Length)
				return false;
			Buffer.BlockCopy(_src, _srcOffset, _dst, _dstOffset, _size);
			return true;
		}
	}
}
