/*
 * Sends IhexRecord requests, optionally with a timeout, then fetches the last response bytes or
 * stops the request.
 */
using System;
using IntelHexCodec;

namespace EspaProgWin.Support
{
    public interface IUsbDeviceRequest
    {
        void SendDataRequest(IhexRecord request);
        void SendDataRequest(IhexRecord request, Int32 timeout);
        byte[] GetLastResponse();
        void StopDataRequest();
    }   
}
