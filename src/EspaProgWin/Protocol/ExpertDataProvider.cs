/*
 * Supplies the configuration data for protocol value 37. It patches the base general block with
 * fixed serial settings, supplies a character substitution table, and lists the event codes,
 * device types and text placeholders offered. It does not override GetTkdCode, so the base builds
 * its one-to-one code table from the eight event codes listed here. The placeholder list comes
 * from the base helper, with the standard first and last groups around this class's five extra
 * entries.
 */
using EspaProgWin.DataClasses;
using EspaProgWin.KdfInterpreter;
using EspaProgWin.Support.Placeholder;
using System.Collections.Generic;

namespace EspaProgWin.Protocol
{
    public class ExpertDataProvider : ProtocolSpecificDataProvider
    {
        public override byte[] GetTkdAllgemein()
        {
            // Starts from the base general block, so every field not assigned below keeps its base
            // value. Only the protocol number, baud rate, parity and device address are
            // overwritten before the struct is serialized back to bytes.
            IntelHexComm.Structures.Kdf.TKDAllgemein allgemein = Sylelia.Utils.buffer_to_struct<IntelHexComm.Structures.Kdf.TKDAllgemein>(base.GetTkdAllgemein());
            allgemein.Protocol = 37;
            allgemein.SIObaud = 9600;
            allgemein.SIOparity = 110;
            allgemein.IMTAddress = 1;

            return Sylelia.Utils.struct_to_buffer<IntelHexComm.Structures.Kdf.TKDAllgemein>(ref allgemein);
        }

        public override System.Collections.Generic.List<EspaProgWin.DataClasses.CharacterConversion> GetDeviceSpecificCharacterConversions()
        {
            // Each row pairs a source byte, cast to char in the loop, with its target byte.
            // GetLength(0) gives the row count, seven here, so seven conversions are emitted in
            // table order. Adding a row needs no other change.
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

        public override System.Collections.Generic.List<EspaProgWin.DataClasses.EventCodes> GetSupportedEventCodes()
        {
            // Because GetTkdCode is inherited, this list also feeds the base one-to-one code
            // table. Adding or removing an entry here therefore changes the code block as well as
            // the choices offered.
            return new System.Collections.Generic.List<EspaProgWin.DataClasses.EventCodes>(
                new EventCodes[]
                {
                    EventCodes.Alle_Ereignisse,
                    EventCodes.Alarme, 
                    EventCodes.Störungen, 
                    EventCodes.Abschaltungen, 
                    EventCodes.TechnischeMeldungen, 
                    EventCodes.Voralarme,
                    EventCodes.Aktivierungen,
                    EventCodes.InspektionsAlarme
                });
        }

        public override System.Collections.Generic.List<EspaProgWin.DataClasses.DeviceType> GetSupportedDeviceTypes()
        {
            EspaProgWin.DataClasses.DeviceType[] supportedDevices = new EspaProgWin.DataClasses.DeviceType[]
                { 
                    EspaProgWin.DataClasses.DeviceType.DEV_GRPMELD,
                    EspaProgWin.DataClasses.DeviceType.DEV_COM,
                    EspaProgWin.DataClasses.DeviceType.DEV_UE,
                    EspaProgWin.DataClasses.DeviceType.DEV_BFST,
                    EspaProgWin.DataClasses.DeviceType.DEV_AK,
                    EspaProgWin.DataClasses.DeviceType.DEV_AKKU,
                    EspaProgWin.DataClasses.DeviceType.DEV_NETZ,
                    EspaProgWin.DataClasses.DeviceType.DEV_EARTH,
                    EspaProgWin.DataClasses.DeviceType.DEV_NETW,
                    EspaProgWin.DataClasses.DeviceType.DEV_LOOP,
                    EspaProgWin.DataClasses.DeviceType.DEV_LOESCH        
                };
            return new System.Collections.Generic.List<EspaProgWin.DataClasses.DeviceType>(supportedDevices);
        }

        public override System.Collections.Generic.List<EspaProgWin.Support.Placeholder.Placeholder.Type> GetSupportedTextPlaceholder()
        {
            Placeholder.Type[] AdditionalPlaceholder = { 
                                               Placeholder.Type.AddressText,
                                               Placeholder.Type.EventText,
                                               Placeholder.Type.TypeText, 
                                               Placeholder.Type.ParentText,
                                               Placeholder.Type.GrandparentText
                                       };

            // None of these five entries is in the base standard groups, so the helper's
            // Dictionary.Add calls do not throw. The result holds 4 + 5 + 6 = 15 placeholders.
            return GetCombinedStdPlaceholderList(AdditionalPlaceholder);

        }
    }
}
