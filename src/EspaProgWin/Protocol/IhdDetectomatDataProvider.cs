/*
 * Variant of IhdDataProvider that runs at 57600 baud. Its general record starts from
 * IhdDataProvider's result, so that class's settings apply first and the baud rate is then
 * replaced. The serial settings are rebuilt with 57600 baud, while the code table, event codes and
 * device types are inherited unchanged.
 */
using EspaProgWin.DataClasses;
using EspaProgWin.KdfInterpreter;
using EspaProgWin.Support.Placeholder;
using static IntelHexComm.Structures.Kdf;
using Sylelia;
using System;
using System.Collections.Generic;

namespace EspaProgWin.Protocol
{
    public class IhdDetectomatDataProvider : IhdDataProvider
    {
        public override byte[] GetTkdAllgemein()
        {
            // Here base is IhdDataProvider, whose values are then overwritten; only the baud rate
            // differs from it.
            TKDAllgemein allgemein = Utils.buffer_to_struct<TKDAllgemein>(base.GetTkdAllgemein());

            allgemein.Protocol = 41;
            allgemein.SIObaud = 57600;
            allgemein.SIOparity = (byte)'n';
            allgemein.IMTAddress = 1;

            for (int i = 0; i < allgemein.Sys.Length; i++)
            {
                allgemein.Sys[i] = 0;
            }

            return Utils.struct_to_buffer<TKDAllgemein>(ref allgemein);
        }

        public override TKDSio GetBMZSio()
        {
            TKDSio sio = Utils.create_struct<TKDSio>();

            sio.Protokoll = 0x80;
            // Same serial settings as the parent, except for the baud rate.
            sio.Baud = 57600;
            sio.Paritaet = 0x00;
            sio.DatenBits = 8;
            sio.StopBits = 0x00;

            return sio;
        }

        public override List<EspaProgWin.Support.Placeholder.Placeholder.Type> GetSupportedTextPlaceholder()
        {
            Placeholder.Type[] allowed =
                new Placeholder.Type[]{
                    Placeholder.Type.PanelNoText, 
                };

            return GetCombinedStdPlaceholderList(allowed);
        }
    }
}
