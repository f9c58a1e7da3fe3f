/*
 * Supplies the protocol-specific configuration for Integral panels by overriding base
 * data-provider defaults. The general-settings buffer is patched with fixed Integral values, while
 * the serial block is built fresh. The event code table is a fixed identity mapping, and the
 * event, device, placeholder and importer lists narrow or extend what the base class offers. Input
 * settings add three dummy entries and an action entry that opens a modal assignment dialog over
 * the main window's BMZ assignment list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Sylelia;
using EspaProgWin.DataClasses;
using EspaProgWin.Forms;
using EspaProgWin.KdfInterpreter;
using EspaProgWin.multiLanguage;
using EspaProgWin.Protocol.Settings.InputSettings;
using EspaProgWin.Support;
using EspaProgWin.Support.Placeholder;
using EspaProgWin.TextImport;
using static IntelHexComm.Structures.Kdf;

namespace EspaProgWin.Protocol
{
    public class IntegralDataProvider : ProtocolSpecificDataProvider
    {
        #region IDataProvider Member

        /// <summary>
        /// Deserializes the base general-settings buffer into a struct, overrides the protocol and
        /// serial fields, zeroes every byte of Sys and dummy, and serializes it back, so all other
        /// fields keep the base values.
        /// </summary>
        public override byte[] GetTkdAllgemein()
        {
            TKDAllgemein oldSettigs = Utils.buffer_to_struct<TKDAllgemein>(base.GetTkdAllgemein());

            oldSettigs.Protocol = 0x26; //Set protocol type in general settings to Integral
            oldSettigs.SIObaud = 9600; //Set baudrate to 9600
            oldSettigs.SIOparity = 101; //Set Parity to Even
            oldSettigs.IMTAddress = 0;

            for (int i = 0; i < oldSettigs.Sys.Length; i++)
            {
                oldSettigs.Sys[i] = 0x00;
            }

            for (int i = 0; i < oldSettigs.dummy.Length; i++)
            {
                oldSettigs.dummy[i] = 0x00;
            }

            return Utils.struct_to_buffer<TKDAllgemein>(ref oldSettigs);
        }

        /// <summary>
        /// Builds a new struct from create_struct instead of using the base result, so only the
        /// five assigned fields differ from the struct's initial values.
        /// </summary>
        public override TKDSio GetBMZSio()
        {
            TKDSio oldSettigs = Utils.create_struct<TKDSio>();

            oldSettigs.Protokoll = 0x80;
            oldSettigs.Baud = 9600;
            oldSettigs.Paritaet = 0x02; //even Parity
            oldSettigs.DatenBits = 8;
            oldSettigs.StopBits = 0;

            return oldSettigs;
        }

        public override byte[] GetTkdCode()
        {
            // Every entry maps an external code to the same internal code except the final one,
            // which pairs 0xffff with 0xff. BuildCodeTable turns the array into the returned byte
            // buffer.
            KdfHelper.CodeTableEntry[] codeTable = new KdfHelper.CodeTableEntry[]{
                new KdfHelper.CodeTableEntry(){ExternCode=0x00,InternCode=0x00},
                new KdfHelper.CodeTableEntry(){ ExternCode=0x01,InternCode=0x01},
                new KdfHelper.CodeTableEntry(){ ExternCode=0x03,InternCode=0x03}, 
                new KdfHelper.CodeTableEntry(){ ExternCode=0x13,InternCode=0x13}, 
                new KdfHelper.CodeTableEntry(){ ExternCode=0x25,InternCode=0x25}, 
                new KdfHelper.CodeTableEntry(){ ExternCode=0x2f,InternCode=0x2f}, 
                new KdfHelper.CodeTableEntry(){ ExternCode=0x30,InternCode=0x30}, 
                new KdfHelper.CodeTableEntry(){ ExternCode=0x49,InternCode=0x49}, 
                new KdfHelper.CodeTableEntry(){ ExternCode=0x56,InternCode=0x56},
                new KdfHelper.CodeTableEntry(){ ExternCode=0xffff,InternCode=0xff}
            };

            return KdfHelper.BuildCodeTable(codeTable);
        }

        /// <summary>
        /// Returns a fresh list on every call, so callers may modify it without affecting later
        /// results.
        /// </summary>
        public override System.Collections.Generic.List<EventCodes> GetSupportedEventCodes()
        {
            return new System.Collections.Generic.List<EventCodes>(new EventCodes[] {
                EventCodes.Alle_Ereignisse, 
                EventCodes.Alarme,
                EventCodes.Voralarme, 
                EventCodes.Störungen, 
                EventCodes.Abschaltungen, 
                EventCodes.Aktivierungen, 
                EventCodes.Revisionen, 
                EventCodes.InspektionsAlarme
            });
        }

        /// <summary>
        /// PanelNoText is the only entry passed to the helper as not supported, and the result
        /// comes entirely from GetCombinedStdPlaceholderList.
        /// </summary>
        public override System.Collections.Generic.List<Placeholder.Type> GetSupportedTextPlaceholder()
        {
            Placeholder.Type[] notSupportedPlaceholders = { Placeholder.Type.PanelNoText };
            return GetCombinedStdPlaceholderList(notSupportedPlaceholders);
        }

        public override System.Collections.Generic.List<DeviceType> GetSupportedDeviceTypes()
        {
            // This is a fixed list built without calling the base implementation, so device types
            // the base class supports are excluded unless they are listed here.
            DeviceType[] validTypes = new DeviceType[]{
                            DeviceType.DEV_GRPMELD, 
                            DeviceType.DEV_IN,
                            DeviceType.DEV_OUT,
                            DeviceType.DEV_EXT,
                            DeviceType.DEV_LPT,
                            DeviceType.DEV_ABF,
                            DeviceType.DEV_AKKU,
                            DeviceType.DEV_NETZ,
                            DeviceType.DEV_MODUL,
                            DeviceType.DEV_ERKUND,
                            DeviceType.DEV_FBF,
                            DeviceType.DEV_UZ,
                            DeviceType.DEV_LINE,
                            DeviceType.DEV_HZ,
                            DeviceType.DEV_LOOP,
                            DeviceType.DEV_LB,
                            DeviceType.DEV_VERZ,
                            DeviceType.DEV_SYS,
                            DeviceType.DEV_COM
                        };

            return new System.Collections.Generic.List<DeviceType>(validTypes);
        }

        /// <summary>
        /// Paired with DefaultTextWaitTime returning 0, so no text wait time is requested.
        /// </summary>
        public override bool ProtocolNeedsTextWaitTime
        {
            get { return false; }
        }

        public override ushort DefaultTextWaitTime
        {
            get { return 0; }
        }

        public override System.Collections.Generic.List<ITextImport> GetAvaliableTextImporter()
        {
            // Keeps every importer the base class provides and appends the two Hekatron importers
            // after them, so they appear last.
            System.Collections.Generic.List<ITextImport> retVal = base.GetAvaliableTextImporter();

            retVal.Add(new HekatronCsvImporter());
            retVal.Add(new HekatronExcelImporter());

            return retVal;
        }

        /// <summary>
        /// Action callback for the assignment setting below. The as-cast hands null to the dialog
        /// if obj is not a List&lt;BmzZuordnung&gt;, and the using block disposes the modal dialog
        /// once ShowDialog returns.
        /// </summary>
        private void StartBmzZuordnungsDialog(object obj)
        {
            using (BmzZuordnungsTabelle dlg = new BmzZuordnungsTabelle(obj as List<BmzZuordnung>))
            {
                dlg.ShowDialog(MyApplication.MainWindow);
            }
        }

        public override System.Collections.Generic.List<InputSettingsDefinition> GetSupportedInputSettings()
        {
            System.Collections.Generic.List<InputSettingsDefinition> result = base.GetSupportedInputSettings();

            // These entries are appended after the base settings in this order. The mask 1 << 2 is
            // 0x04 and 1 << 0 is 0x01.
            result.Add(InputSettingsFactory.CreateDummyBitSetting(4, 1 << 2, (_Text)"SettingEx3000FaultFollowing", ""));
            result.Add(InputSettingsFactory.CreateDummyValueSetting(0, (_Text)"SettingAnzahlÜEAusgänge", (_Text)"HintISPKeineStörungBeiFehlenderRückmeldung"));
            result.Add(InputSettingsFactory.CreateDummyBitSetting(1, 1 << 0, (_Text)"SettingISPSecoNETOption", (_Text)"HintISPSecoNETisUsed"));

            // Reads MainWindow.bmzZuordnungen and passes it along with StartBmzZuordnungsDialog,
            // so the main window must exist before this method is called.
            result.Add(InputSettingsFactory.CreateActionSetting(StartBmzZuordnungsDialog, (_Text)"Ändern", MyApplication.MainWindow.bmzZuordnungen, (_Text)"BMZ-Nr. Zuordnung", ""));

            return result;
        }

        #endregion IDataProvider Member
    }
}
