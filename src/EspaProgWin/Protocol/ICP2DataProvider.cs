/*
 * Supplies the ICP2 protocol's defaults by overriding ProtocolSpecificDataProvider.
 * GetTkdAllgemein patches the base general-settings buffer and clears its Sys array. The other
 * overrides report the importers, placeholders and device types offered, and return true for the
 * text wait time and address requirement flags.
 */
using System;
using Sylelia;
using EspaProgWin.DataClasses;
using EspaProgWin.KdfInterpreter;
using EspaProgWin.multiLanguage;
using EspaProgWin.Support;
using EspaProgWin.Support.Placeholder;
using static IntelHexComm.Structures.Kdf;
using EspaProgWin.TextImport;

namespace EspaProgWin.Protocol
{
    public class ICP2DataProvider : ProtocolSpecificDataProvider
    {
        #region IDataProvider Member

        public override byte[] GetTkdAllgemein()
        {
            // Converting the base buffer to the struct keeps every field not assigned below at its
            // base value.
            TKDAllgemein oldSettigs = Utils.buffer_to_struct<TKDAllgemein>(base.GetTkdAllgemein());

            oldSettigs.Protocol = 0x1d; //Set protocol type in general settings to ICP2
            oldSettigs.SIObaud = 9600; //Set baudrate to 9600
            oldSettigs.SIOparity = 110; //Set Parity to None
            oldSettigs.IMTAddress = 1;

            // Overwrites every byte of Sys, so nothing the base placed there reaches the returned
            // buffer.
            for (int i = 0; i < oldSettigs.Sys.Length; i++)
            {
                oldSettigs.Sys[i] = 0x00;
            }

            return Utils.struct_to_buffer<TKDAllgemein>(ref oldSettigs);
        }

        public override System.Collections.Generic.List<ITextImport> GetAvaliableTextImporter()
        {
            // BoschTextImporter and PrcTextImporter are appended after the base importers, in that
            // order.
            System.Collections.Generic.List<ITextImport> retVal = base.GetAvaliableTextImporter();
            retVal.Add(new BoschTextImporter());
            retVal.Add(new PrcTextImporter());
            return retVal;
        }

        public override bool ProtocolNeedsTextWaitTime
        {
            get { return true; }
        }

        /// <summary>
        /// The value must stay within the ushort range of 0 to 65535.
        /// </summary>
        public override ushort DefaultTextWaitTime
        {
            get { return 30000; }
        }

        public override System.Collections.Generic.List<Placeholder.Type> GetSupportedTextPlaceholder()
        {
            // Only PanelNoText is passed in the excluded array; GetCombinedStdPlaceholderList
            // builds the returned list from it.
            Placeholder.Type[] notSupportedPlaceholders = { Placeholder.Type.PanelNoText };
            return GetCombinedStdPlaceholderList(notSupportedPlaceholders);
        }

        public override System.Collections.Generic.List<DeviceType> GetSupportedDeviceTypes()
        {
            DeviceType[] validTypes = new DeviceType[]{
                DeviceType.DEV_GRPMELD,
                DeviceType.DEV_COM,
                DeviceType.DEV_OUT,
                DeviceType.DEV_AE,
                DeviceType.DEV_IN,
                DeviceType.DEV_UE,
                DeviceType.DEV_BFST,
                DeviceType.DEV_LOESCH,
                DeviceType.DEV_AK,
                DeviceType.DEV_AKKU,
                DeviceType.DEV_NETZ,
                DeviceType.DEV_EARTH,
                DeviceType.DEV_LOOP
            };

            // A new list is built from the array on each call.
            return new System.Collections.Generic.List<DeviceType>(validTypes);
        }

        public override bool ProtocolNeedsAddress
        {
            get { return true; }
        }


        #endregion IDataProvider Member
    }
}
