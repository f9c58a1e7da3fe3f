/*
 * Supplies the Sigmasys protocol's defaults through an internal subclass of
 * ProtocolSpecificDataProvider, visible only within its assembly. GetTkdAllgemein patches four
 * fields of the base general-settings buffer and leaves Sys as the base set it. GetBMZSio builds
 * even-parity port settings from a fresh struct. The other overrides restrict the placeholders,
 * device types and event codes offered.
 */
using System;
using Sylelia;
using EspaProgWin.DataClasses;
using EspaProgWin.Forms;
using EspaProgWin.KdfInterpreter;
using EspaProgWin.multiLanguage;
using EspaProgWin.Support;
using EspaProgWin.Support.Placeholder;
using static IntelHexComm.Structures.Kdf;

namespace EspaProgWin.Protocol
{
    class SigmasysDataProvider : ProtocolSpecificDataProvider
    {
        #region IDataProvider Member

        public override byte[] GetTkdAllgemein()
        {
            // Only the four fields assigned below differ from the base buffer; unlike the ICP2 and
            // NSC providers, Sys is not cleared here.
            TKDAllgemein oldSettigs = Utils.buffer_to_struct<TKDAllgemein>(base.GetTkdAllgemein());

            oldSettigs.Protocol = 0x1e; //Set protocol type in general settings to Sigmasys
            oldSettigs.SIObaud = 4800; //Set baudrate to 4800
            // The general settings use 101 for even parity while GetBMZSio uses 0x02; the two
            // structs encode parity differently.
            oldSettigs.SIOparity = 101; //Set Parity to Even
            oldSettigs.IMTAddress = 1;

            return Utils.struct_to_buffer<TKDAllgemein>(ref oldSettigs);
        }

        public override TKDSio GetBMZSio()
        {
            // Starts from create_struct, not from a base result; fields not set below keep what it
            // yields.
            TKDSio oldSettigs = Utils.create_struct<TKDSio>();

            oldSettigs.Protokoll = 0x80;
            oldSettigs.Baud = 4800;
            oldSettigs.Paritaet = 0x02; //even Parity
            oldSettigs.DatenBits = 8;
            oldSettigs.StopBits = 0;

            return oldSettigs;
        }

        public override System.Collections.Generic.List<Placeholder.Type> GetSupportedTextPlaceholder()
        {
            // Four placeholder types are passed in the excluded array to
            // GetCombinedStdPlaceholderList, which builds the returned list.
            Placeholder.Type[] notSupportedPlaceholders = { Placeholder.Type.AddressText, Placeholder.Type.EventText, Placeholder.Type.TypeText, Placeholder.Type.ParentText };
            return GetCombinedStdPlaceholderList(notSupportedPlaceholders);
        }

        public override System.Collections.Generic.List<DeviceType> GetSupportedDeviceTypes()
        {
            DeviceType[] validTypes = new DeviceType[]{
                DeviceType.DEV_GRPMELD,
                DeviceType.DEV_COM,
                DeviceType.DEV_UE,
                DeviceType.DEV_AK,
                DeviceType.DEV_CTRL,
                DeviceType.DEV_ALORG,
                DeviceType.DEV_BFST,
                DeviceType.DEV_FSD,
                DeviceType.DEV_NETZ,
                DeviceType.DEV_LOOP,
                DeviceType.DEV_EARTH,
                DeviceType.DEV_SYS,
                DeviceType.DEV_RAL
            };

            return new System.Collections.Generic.List<DeviceType>(validTypes);
        }

        public override System.Collections.Generic.List<EventCodes> GetSupportedEventCodes()
        {
            // Wraps seven event codes in a new list on each call.
            return new System.Collections.Generic.List<EventCodes>(new EventCodes[] {
                EventCodes.Alle_Ereignisse,
                EventCodes.Alarme, 
                EventCodes.Störungen, 
                EventCodes.Abschaltungen, 
                EventCodes.TechnischeMeldungen, 
                EventCodes.Voralarme,
                EventCodes.InspektionsAlarme
            });
        }

        #endregion IDataProvider Member
    }
}
