/*
 * Supplies the NSC protocol's defaults by overriding ProtocolSpecificDataProvider. GetTkdAllgemein
 * patches the base general-settings buffer, clears its Sys array and sets the address to 2.
 * GetBMZSio builds port settings from a fresh struct. GetTkdCode derives its code table from
 * GetSupportedEventCodes, so one event list drives both what is offered and what is encoded.
 */
using Sylelia;
using EspaProgWin.DataClasses;
using EspaProgWin.KdfInterpreter;
using EspaProgWin.multiLanguage;
using EspaProgWin.Support;
using EspaProgWin.Support.Placeholder;
using static IntelHexComm.Structures.Kdf;

namespace EspaProgWin.Protocol
{
    public class NscDataProvider : ProtocolSpecificDataProvider
    {
        #region IDataProvider Member

        public override byte[] GetTkdAllgemein()
        {
            // Fields not assigned below keep the values from the base buffer.
            TKDAllgemein oldSettigs = Utils.buffer_to_struct<TKDAllgemein>(base.GetTkdAllgemein());

            oldSettigs.Protocol = 0x32; //Set protocol type in general settings to NSC
            oldSettigs.SIObaud = 9600; //Set baudrate to 9600
            oldSettigs.SIOparity = 110; //Set Parity to None
            // DefaultAddress also returns 2; the two values are set separately, so changing one
            // leaves the other as it is.
            oldSettigs.IMTAddress = 2;

            // Zeroes each Sys byte regardless of what the base put there.
            for (int i = 0; i < oldSettigs.Sys.Length; i++)
            {
                oldSettigs.Sys[i] = 0x00;
            }

            return Utils.struct_to_buffer<TKDAllgemein>(ref oldSettigs);
        }

        public override TKDSio GetBMZSio()
        {
            // Built from create_struct rather than a base result; fields left unset keep what
            // create_struct yields.
            TKDSio oldSettigs = Utils.create_struct<TKDSio>();

            oldSettigs.Protokoll = 0x80;
            oldSettigs.Baud = 9600;
            // Parity 0 here, while the general settings use 110 for no parity; the two structs
            // encode parity differently.
            oldSettigs.Paritaet = 0;
            oldSettigs.DatenBits = 8;
            oldSettigs.StopBits = 0;

            return oldSettigs;
        }



        public override System.Collections.Generic.List<EventCodes> GetSupportedEventCodes()
        {
            return new System.Collections.Generic.List<EventCodes>(new EventCodes[] {
                EventCodes.Alle_Ereignisse,
                EventCodes.Alarme,
                EventCodes.Störungen, 
                EventCodes.Abschaltungen,
                EventCodes.TechnischeMeldungen,
                EventCodes.Voralarme,
                EventCodes.InspektionsAlarme,
                EventCodes.Aktivierungen,
                EventCodes.Revisionen,
                EventCodes.Hinweise
            });
        }

        public override byte[] GetTkdCode()
        {            
            // Feeds the current event-code list to BuildOneToOneCodeTable with an empty byte array
            // as the second argument. Adding an event code to GetSupportedEventCodes therefore
            // also adds it to this table.
            return KdfHelper.BuildOneToOneCodeTable(GetSupportedEventCodes(), new byte[] { });
        }

        public override System.Collections.Generic.List<DeviceType> GetSupportedDeviceTypes()
        {
            return new System.Collections.Generic.List<DeviceType>(new DeviceType[] {
                DeviceType.DEV_AK,
                DeviceType.DEV_AKKU,
                DeviceType.DEV_AK_F,
                DeviceType.DEV_BFST,
                DeviceType.DEV_COM,
                DeviceType.DEV_EARTH,
                DeviceType.DEV_ERKUND,
                DeviceType.DEV_FSD,
                DeviceType.DEV_GRPMELD,
                DeviceType.DEV_IN,
                DeviceType.DEV_LB,
                DeviceType.DEV_LOESCH,
                DeviceType.DEV_LOOP,
                DeviceType.DEV_MELD,
                DeviceType.DEV_NETW,
                DeviceType.DEV_NETZ,
                DeviceType.DEV_OUT,
                DeviceType.DEV_RELAY,
                DeviceType.DEV_REV,
                DeviceType.DEV_SYS,
                DeviceType.DEV_UE,
                DeviceType.DEV_UE_F,
                DeviceType.DEV_VERZ
            });
        }

        public override byte DefaultAddress
        {
            get
            {
                return 0x02; //nsc default address is 2
            }
        }

        public override bool ProtocolNeedsAddress
        {
            get { return true; }
        }

        #endregion IDataProvider Member
    }
}
