/*
 * Supplies the configuration data for protocol value 34, which, unlike the base, reports that it
 * needs an address. Its general block sets the same serial fields as the other providers and also
 * sets a flag bit in a reserved byte. It replaces the derived code table with an explicit
 * ten-entry table, so the event-code list here only controls what is offered. Character
 * conversions, device types and placeholders are fixed lists; the placeholders are assembled by
 * the base helper with a panel-number placeholder among the extras.
 */
using EspaProgWin.DataClasses;
using EspaProgWin.KdfInterpreter;
using EspaProgWin.Support.Placeholder;
using System.Collections.Generic;

namespace EspaProgWin.Protocol
{
    public class NotifierDataProvider : ProtocolSpecificDataProvider
    {
        public NotifierDataProvider()
            :base()
        {
        }

        /// <summary>
        /// Returns true where the base returns false. DefaultAddress is not overridden, so the
        /// inherited value 1 still applies, the same value GetTkdAllgemein writes into IMTAddress.
        /// </summary>
        public override bool ProtocolNeedsAddress
        {
            get
            {
                return true;
            }
        }

        public override byte[] GetTkdAllgemein()
        {
            // Reads the base general block into the struct, overwrites protocol, baud, parity and
            // address, and leaves every other field as the base had it.
            IntelHexComm.Structures.Kdf.TKDAllgemein allgemein = Sylelia.Utils.buffer_to_struct<IntelHexComm.Structures.Kdf.TKDAllgemein>(base.GetTkdAllgemein());
            allgemein.Protocol = 34;
            allgemein.SIObaud = 9600;
            allgemein.SIOparity = 110;
            allgemein.IMTAddress = 1;
            // panel no field is handled with 2 bytes
            allgemein.dummy[3] |= 0x02;
            return Sylelia.Utils.struct_to_buffer<IntelHexComm.Structures.Kdf.TKDAllgemein>(ref allgemein);
        }

        public override System.Collections.Generic.List<EspaProgWin.DataClasses.CharacterConversion> GetDeviceSpecificCharacterConversions()
        {
            // Each row maps the first byte, cast to char, to the second byte. The loop walks
            // GetLength(0) = 7 rows and emits the conversions in table order.
            byte[,] charSubTab = new byte[,]
                {
                    { 0x81, 0xFC }, /* u */
                    { 0x9A, 0xDC }, /* U */
                    { 0x94, 0xF6 }, /* o */
                    { 0x99, 0xD6 }, /* O */
                    { 0x84, 0xE4 }, /* a */
                    { 0x8E, 0xC4 }, /* A */
                    { 0xE1, 0xDF }
                };  /* b */
            System.Collections.Generic.List<EspaProgWin.DataClasses.CharacterConversion> charConversion = new System.Collections.Generic.List<EspaProgWin.DataClasses.CharacterConversion>();

            for (int i = 0; i < charSubTab.GetLength(0); i++)
            {
                charConversion.Add(new EspaProgWin.DataClasses.CharacterConversion((char)charSubTab[i, 0], charSubTab[i, 1]));
            }
            return charConversion;
        }

        public override byte[] GetTkdCode()
        {
            // The declared size 10 must equal the number of initializers or the code does not
            // compile. ExternCode and InternCode are equal in every entry except the last, whose
            // ExternCode 0xFFFF is the only value wider than one byte. The block comes from
            // BuildCodeTable instead of the base one-to-one builder, so GetSupportedEventCodes has
            // no effect on this table.
            EspaProgWin.KdfInterpreter.KdfHelper.CodeTableEntry[] codeTableEntrys = new EspaProgWin.KdfInterpreter.KdfHelper.CodeTableEntry[10] {
                new KdfHelper.CodeTableEntry() { ExternCode = 0x00, InternCode = 0x00},  // übertragungsfehler / Mehrfach eingabe
                new KdfHelper.CodeTableEntry() { ExternCode = 0x01, InternCode = 0x01},  // alarm
                new KdfHelper.CodeTableEntry() { ExternCode = 0x03, InternCode = 0x03},  // störung
                new KdfHelper.CodeTableEntry() { ExternCode = 0x04, InternCode = 0x04},  // Abschaltung
                new KdfHelper.CodeTableEntry() { ExternCode = 0x13, InternCode = 0x13},  // Technische Meldung
                new KdfHelper.CodeTableEntry() { ExternCode = 0x25, InternCode = 0x25},  // Voralarm 1
                new KdfHelper.CodeTableEntry() { ExternCode = 0x26, InternCode = 0x26},  // Voralarm 2
                new KdfHelper.CodeTableEntry() { ExternCode = 0x2F, InternCode = 0x2F},  // Aktivierung
                new KdfHelper.CodeTableEntry() { ExternCode = 0x30, InternCode = 0x30},  // Aktivierung
                new KdfHelper.CodeTableEntry() { ExternCode = 0xFFFF, InternCode = 0xFF}     // Alle anderen Adniii mit ESPA 4.0 entschärft
            };
            return EspaProgWin.KdfInterpreter.KdfHelper.BuildCodeTable(codeTableEntrys);
        }

        public override System.Collections.Generic.List<EspaProgWin.DataClasses.EventCodes> GetSupportedEventCodes()
        {
            // This list only sets the choices offered. The code table comes from GetTkdCode above,
            // so adding an event code here does not add a code table entry.
            return new System.Collections.Generic.List<EspaProgWin.DataClasses.EventCodes>(
                new EventCodes[]
                {
                    EventCodes.Alle_Ereignisse,
                    EventCodes.Alarme, 
                    EventCodes.Störungen, 
                    EventCodes.Abschaltungen, 
                    EventCodes.TechnischeMeldungen, 
                    EventCodes.Voralarme,
                    EventCodes.Aktivierungen
                });
        }

        public override System.Collections.Generic.List<EspaProgWin.DataClasses.DeviceType> GetSupportedDeviceTypes()
        {
            // Eighteen device types, a superset of the base pair DEV_GRPMELD and DEV_COM, which
            // stay first.
            EspaProgWin.DataClasses.DeviceType[] supportedDevices = new EspaProgWin.DataClasses.DeviceType[]
                { 
                    EspaProgWin.DataClasses.DeviceType.DEV_GRPMELD,
                    EspaProgWin.DataClasses.DeviceType.DEV_COM,
                    EspaProgWin.DataClasses.DeviceType.DEV_OUT,
                    EspaProgWin.DataClasses.DeviceType.DEV_OUT_A,
                    EspaProgWin.DataClasses.DeviceType.DEV_RELAY,
                    EspaProgWin.DataClasses.DeviceType.DEV_AE,
                    EspaProgWin.DataClasses.DeviceType.DEV_IN,
                    EspaProgWin.DataClasses.DeviceType.DEV_UE,
                    EspaProgWin.DataClasses.DeviceType.DEV_BFST,
                    EspaProgWin.DataClasses.DeviceType.DEV_LOESCH,
                    EspaProgWin.DataClasses.DeviceType.DEV_LB,
                    EspaProgWin.DataClasses.DeviceType.DEV_AK,
                    EspaProgWin.DataClasses.DeviceType.DEV_AKKU,
                    EspaProgWin.DataClasses.DeviceType.DEV_NETZ,
                    EspaProgWin.DataClasses.DeviceType.DEV_NETW,
                    EspaProgWin.DataClasses.DeviceType.DEV_EARTH,
                    EspaProgWin.DataClasses.DeviceType.DEV_LOOP,
                    EspaProgWin.DataClasses.DeviceType.DEV_MODUL
                };
            return new List<DeviceType>(supportedDevices);
        }

        public override System.Collections.Generic.List<EspaProgWin.Support.Placeholder.Placeholder.Type> GetSupportedTextPlaceholder()
        {
            Placeholder.Type[] AdditionalPlaceholder = { 
                                           Placeholder.Type.AddressText,
                                           Placeholder.Type.TypeText, 
                                           Placeholder.Type.ParentText,
                                           Placeholder.Type.PanelNoText
                                       };

            // The four extras are not in the standard groups, so no duplicate key is added. The
            // combined list has 4 + 4 + 6 = 14 entries.
            return GetCombinedStdPlaceholderList(AdditionalPlaceholder);
        }
    }
}
