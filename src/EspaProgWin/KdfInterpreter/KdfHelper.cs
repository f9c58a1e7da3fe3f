/*
 * Converts between raw KDF configuration bytes and the application's data classes. Blocks of
 * fixed-size records are read lazily through GetRecords. Records are written by filling a struct,
 * zeroing its CheckSum, computing CalcChecksum over the serialized struct and copying the bytes
 * into a buffer at index times record size. Code texts flow from a provider's block through
 * BuildCodeTextList and ReadCodeText into a SysText list, which GetSupportedCodeTextList then
 * localizes and filters by the provider's supported event codes. BuildCodeTable always emits
 * sixteen code records and pads unused slots, and BuildOneToOneCodeTable feeds it identity
 * mappings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EspaProgWin.DataClasses;
using static IntelHexComm.Structures.Kdf;
using Sylelia;
using System.Collections;
using EspaProgWin.Support.Placeholder;
using EspaProgWin.Protocol.Settings.InputSettings;
using System.Reflection;
using IntelHexComm.Structures;
using EspaProgWin.Protocol;
using EspaProgWin.multiLanguage;

namespace EspaProgWin.KdfInterpreter
{
    /// <summary>
    /// Bietet Methoden um die Rohdaten des KdfDaten-Objekts zu Interpretieren
    /// </summary>
    public static class KdfHelper
    {
        /// <summary>
        /// Berechnet die Checksumme des Datenarrays
        /// </summary>
        /// <param name="_buffer"></param>
        /// <param name="_length"></param>
        /// <returns></returns>
        public static byte CalcChecksum(byte[] _buffer, int _length)
        {
            // Checksums the first _length bytes of the buffer, starting at offset zero.
            return CalcChecksum(_buffer, 0, _length);
        }

        /// <summary>
        /// Berechnet die Checksumme des Datenarrays
        /// </summary>
        /// <param name="_buffer"></param>
        /// <param name="_offset"></param>
        /// <param name="_length"></param>
        /// <returns></returns>
        public static byte CalcChecksum(byte[] _buffer, int _offset, int _length)
        {
            // Bytes are summed into a uint, and any wraparound only discards high bits, so the low
            // byte of the sum stays correct.
            uint crc = 0;

            // Throws IndexOutOfRangeException if _offset plus _length runs past the buffer; a zero
            // length gives checksum 0.
            for (int i = 0; i < _length; i++)
                crc += _buffer[_offset + i];

            crc &= 0xFF;
            // Two's complement of the low byte, so the summed bytes plus the checksum are zero
            // modulo 256. Example: bytes 0x10 and 0x20 sum to 0x30; 0 - 0x30 wraps to 0xFFFFFFD0,
            // which is masked to 0xD0, and 0x30 + 0xD0 = 0x100.
            crc = 0 - crc;
            // The mask is needed because the uint subtraction wraps to a full 32-bit value.
            crc &= 0xFF;

            return (byte)crc;
        }

        /// <summary>
        /// Berechnet die Checksumme einer Struktur
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_kdfSatz"></param>
        /// <returns></returns>
        public static byte CalcChecksum<T>(T _kdfSatz) where T : struct
        {
            // The whole serialized struct is summed, including its own CheckSum field, which is
            // why callers set that field to 0 before calling.
            byte[] buffer = Utils.struct_to_buffer<T>(ref _kdfSatz);
            return CalcChecksum(buffer, buffer.Length);
        }

        /// <summary>
        /// Enumerator für einen Record-Block dessen
        /// Sätze von der Größe T sind, die sich einem der KdfDatafield
        /// zuweisen lassen
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_kdf"></param>
        /// <param name="_field"></param>
        /// <returns></returns>
        public static IEnumerable<T> GetRecords<T>(byte[] _kdf, datafield _field) where T : struct
        {
            // The field's address is the start offset, Len is the stride and FieldNum is the
            // record count.
            return GetRecords<T>(_kdf, _field.FieldNum, _field.Len, (int)_field.Adr);
        }

        /// <summary>
        /// Enumerator für einen Record-Block dessen
        /// Sätze von der Größe T sind, die sich einem der KdfDatafield
        /// zuweisen lassen
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_recordBlock"></param>
        /// <param name="_fieldNum"></param>
        /// <param name="_fieldLen"></param>
        /// <param name="_offset"></param>
        /// <returns></returns>
        public static IEnumerable<T> GetRecords<T>(byte[] _recordBlock, int _fieldNum, int _fieldLen, int _offset) where T : struct
        {
            // Runs lazily as an iterator, so nothing is read until enumeration and a bad offset
            // surfaces only then. A count of zero yields nothing.
            for (int i = 0; i < _fieldNum; i++)
            {
                // Record i is read at the start offset plus i times _fieldLen. The stride comes
                // from the field length, not from the size of T.
                yield return Utils.buffer_to_struct<T>(_recordBlock, _offset);
                _offset += _fieldLen;
            }
        }

        /// <summary>
        /// Importiert alle Codetexte aus einer kdf
        /// </summary>
        /// <param name="_kdf"></param>
        /// <param name="_field"></param>
        /// <param name="_codeTextList"></param>
        /// <returns></returns>
        public static bool ReadCodeText(byte[] _kdf, datafield _field, List<SysText> _codeTextList)
        {
            // Merges every record of the block into the list by event code; the method always
            // returns true.
            foreach (TKDSysText sysText in GetRecords<TKDSysText>(_kdf, _field))
            {
                // Record numbers not defined in EventCodes are skipped, since KdfCodeToEventCode
                // casts any byte without checking.
                if (!Enum.IsDefined(typeof(EventCodes), (byte)sysText.Nummer))
                {
                    continue;
                }

                EventCodes ownCode = KdfCodeToEventCode((byte)sysText.Nummer);
                // Text bytes are decoded with the system default encoding, the same encoding
                // BuildKdfSysTextBlock uses to write them.
                string codeText = Encoding.Default.GetString(sysText.Text);

                int index = _codeTextList.FindIndex(item => item.EventCode == ownCode);
                // Trimming removes the space, tab and NUL padding of the fixed-length text field.
                SysText codeTextItem = new SysText(ownCode, codeText.Trim(' ', '\t', '\0'));

                // An existing text for the same code is replaced, so defaults can be overridden.
                // If a block holds one code twice, the later record wins.
                if (index >= 0)
                {
                    _codeTextList[index] = codeTextItem;
                }
                else
                {
                    _codeTextList.Add(codeTextItem);
                }
            }
            return true;
        }

        /// <summary>
        /// Konvertiert denn EventCode in Daten im Kdf-Format
        /// </summary>
        /// <param name="eventCodes"></param>
        /// <returns></returns>
        public static byte EventCodeToKdf(EventCodes eventCodes)
        {
            // Plain casts in both directions, with no validation.
            return (byte)eventCodes;
        }

        /// <summary>
        /// wandelt von Kdf-Codes in EventCode
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public static EventCodes KdfCodeToEventCode(byte _code)
        {
            return (EventCodes)_code;
        }

        /// <summary>
        /// wandelt von KDF-Type in geräteklassen
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        public static DeviceType KdfTypeToDeviceType(ushort _type)
        {
            DeviceType type = (DeviceType)_type;

            if (type < DeviceType.DEV_UE && type > DeviceType.DEV_MAX)
            {
                return type;
            }
            else
                return DeviceType.DEV_NULL;
        }

        /// <summary>
        /// Konvertiert DeviceType-Daten ins Kdf-Daten Format
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        public static ushort DeviceTypeToKdf(DeviceType _type)
        {
            if (_type < DeviceType.DEV_UE && _type > DeviceType.DEV_MAX)
            {
                return (ushort)_type;
            }
            else
                return (ushort)DeviceType.DEV_UE;
        }

        public static void BuildCodeTextList(List<SysText> _codeTextList, byte[] _defaultKdfCodeTextBlock)
        {
            datafield field;
            field.Adr = 0;
            // Treats the whole buffer as one field starting at offset 0. Integer division drops a
            // trailing partial record: a 100-byte block with 32-byte records gives 3 records, and
            // the last 4 bytes are ignored.
            field.FieldNum = (ushort)(_defaultKdfCodeTextBlock.Length / Utils.size_of<TKDSysText>.Size);
            field.Len = (ushort)Utils.size_of<TKDSysText>.Size;
            // Ident is filled in, but ReadCodeText does not read it.
            field.Ident = (byte)CODETEXTIDENT;

            KdfHelper.ReadCodeText(_defaultKdfCodeTextBlock, field, _codeTextList);
        }

        /// <summary>
        /// One code table mapping: the 16-bit external code is written to Nummer and ExtCode, and
        /// the 8-bit internal code to Code.
        /// </summary>
        public class CodeTableEntry
        {
            public ushort ExternCode { get; set; }
            public byte InternCode { get; set; }
        }

        public static byte[] BuildCodeTable(CodeTableEntry[] _entries)
        {
            int _recordSize = Utils.size_of<TKDCode>.Size;
            int _entryCount = _entries.Length;
            // The table always holds 16 records regardless of the entry count, and entries past
            // the sixteenth are dropped.
            byte[] buf = new byte[16 * _recordSize];

            for (int r = 0; r < 16; r++)
            {
                TKDCode codeTableEntry = Utils.create_struct<TKDCode>();
                // Example: with 10 entries, slots 0 to 9 carry the mappings and slots 10 to 15 get
                // the 0xFFFF/0xFF filler record.
                if (r < _entryCount)
                {
                    codeTableEntry.Ident = (byte)'C';
                    codeTableEntry.Nummer = _entries[r].ExternCode;
                    codeTableEntry.ExtCode = _entries[r].ExternCode;
                    codeTableEntry.Code = _entries[r].InternCode;
                    codeTableEntry.SumRel = 0x0C0;
                    // CheckSum is zeroed before summing so the old value does not enter the new
                    // checksum.
                    codeTableEntry.CheckSum = 0;
                    codeTableEntry.CheckSum = CalcChecksum<TKDCode>(codeTableEntry);
                }
                else
                {
                    codeTableEntry.Ident = (byte)'C';
                    codeTableEntry.Nummer = 0xFFFF;
                    codeTableEntry.ExtCode = 0xFFFF;
                    codeTableEntry.Code = 0xFF;
                    codeTableEntry.SumRel = 0x0C0;
                    codeTableEntry.CheckSum = 0;
                    codeTableEntry.CheckSum = CalcChecksum<TKDCode>(codeTableEntry);
                }
                // Each record is serialized and placed at r times the record size.
                Buffer.BlockCopy(Utils.struct_to_buffer<TKDCode>(ref codeTableEntry), 0, buf, r * _recordSize, _recordSize);
            }

            return buf;
        }

        public static byte[] BuildOneToOneCodeTable(List<EventCodes> _supportedEventCodes, params byte[] _additionalCodes)
        {
            List<CodeTableEntry> codeList = new List<CodeTableEntry>();
            // This removes the two catch-all codes from the caller's list itself, not from a copy,
            // so the caller sees the list shrink.
            _supportedEventCodes.RemoveAll((ec) => ec == EventCodes.Alle_Ereignisse || ec == EventCodes.Kein_Ereignis);

            _supportedEventCodes.ForEach(delegate(EventCodes ec)
            {
                // External and internal code are the same byte value, giving an identity mapping.
                // Duplicates are not removed.
                codeList.Add(new CodeTableEntry() { ExternCode = (byte)ec, InternCode = (byte)ec });
            });

            Array.ForEach(_additionalCodes, delegate(byte ec)
            {
                // Additional raw codes follow the event codes, so if the total passes 16, these
                // are the first to be dropped by BuildCodeTable.
                codeList.Add(new CodeTableEntry() { ExternCode = ec, InternCode = ec });
            });

            return BuildCodeTable(codeList.ToArray());
        }
        public static byte[] BuildKdfSysTextBlock<T>(char _ident, T[] _systemTexte) where T : ISysText
        {
            int _textRecordSize = Utils.size_of<TKDSysText>.Size;
            int _entryCount = _systemTexte.Length;
            // One record per text, laid out back to back.
            byte[] buf = new byte[_entryCount * _textRecordSize];

            for (int i = 0; i < _entryCount; i++)
            {
                TKDSysText kdfText = Utils.create_struct<TKDSysText>();

                kdfText.Ident = (byte)_ident;
                kdfText.Nummer = _systemTexte[i].Nummer;
                byte[] asciiText = Encoding.Default.GetBytes(_systemTexte[i].Text);

                // Text longer than the record's text field is cut off. Shorter text leaves the
                // rest of the field as create_struct set it.
                Buffer.BlockCopy(asciiText, 0, kdfText.Text, 0, Math.Min(asciiText.Length, kdfText.Text.Length));

                kdfText.CheckSum = 0;
                // CheckSum is zeroed first so the checksum covers the record with an empty
                // CheckSum field, as in BuildCodeTable.
                kdfText.CheckSum = CalcChecksum<TKDSysText>(kdfText);

                Buffer.BlockCopy(Utils.struct_to_buffer<TKDSysText>(ref kdfText), 0, buf, i * _textRecordSize, _textRecordSize);
            }

            return buf;
        }

        public static void ReadInputSettings(List<InputSettingsDefinition> _settings, ref TKDAllgemein _confi)
        {
            Type confiType = _confi.GetType();
            // Public instance fields of the struct are looked up by name to find the member each
            // setting refers to.
            FieldInfo[] fields = confiType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);

            foreach (InputSettingsDefinition definition in _settings)
            {
                // Because of the break below, only the first field with a matching name is used. A
                // definition with no matching field is left untouched, and a matching field of any
                // type other than the four handled is skipped.
                foreach (FieldInfo field in fields)
                {
                    if (definition.MemberName != field.Name)
                    {
                        continue;
                    }
                    if (field.FieldType == typeof(byte[]))
                    {
                        // For array fields the definition's Index selects a single byte, and an
                        // index past the array length throws.
                        byte[] buf = (byte[])field.GetValue(_confi);
                        definition.InitValueFromRawBytes(buf[definition.Index]);
                    }
                    else if (field.FieldType == typeof(byte))
                    {
                        object value = field.GetValue(_confi);
                        definition.InitValueFromRawBytes((byte)value);

                    }
                    else if (field.FieldType == typeof(UInt16))
                    {
                        object value = field.GetValue(_confi);
                        definition.InitValueFromRawBytes((UInt16)value);
                    }
                    else if (field.FieldType == typeof(UInt32))
                    {
                        object value = field.GetValue(_confi);
                        definition.InitValueFromRawBytes((UInt32)value);
                    }
                    break;
                }
            }

        }
        /// <summary>
        /// Lädt die Codetexte
        /// </summary>
        public static void GetSupportedCodeTextList(List<SysText> _codeTexte, IProtocolSpecificDataProvider _dataProvider)
        {
            // Loading and localizing run only when the list is empty, so texts already present are
            // kept. The filter at the end runs on every call.
            if (_codeTexte.Count == 0)
            {
                // The current UI culture name is handed to the provider before its code text block
                // is requested.
                _dataProvider.LanguageString = MainWindow.currentCulture.Name;
                byte[] kdfCodeTextBlock = _dataProvider.GetTkdCodeText();

                KdfHelper.BuildCodeTextList(_codeTexte, kdfCodeTextBlock);

                for (int i = 0, count = _codeTexte.Count; i < count; i++)
                {
                    SysText ct = _codeTexte[i];
                    // The lookup key is the event code's enum name prefixed with #CodeText.
                    string key = "#CodeText" + ct.EventCode.ToString();
                    string lookup = (_Text)key;
                    // The text is replaced only when the conversion gives a non-empty string that
                    // differs from the key itself; otherwise the text from the block stays.
                    if (!string.IsNullOrEmpty(lookup) && lookup != key)
                    {
                        _codeTexte[i].Text = lookup;
                    }
                }
            }

            var supported = _dataProvider.GetSupportedEventCodes();
            // Drops texts whose event code the provider does not list as supported.
            _codeTexte.RemoveAll((txt) => !supported.Contains(txt.EventCode));
        }
    }
}
