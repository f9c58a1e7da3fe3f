/*
 * Holds the settings of one serial link as plain auto-properties; nothing is checked or given a
 * default, so each value starts at zero.
 */
using System;

namespace EspaProgWin.DataClasses
{
  public class Sio
  {
    public byte     Protokoll   { get; set; }
    public UInt32   Baud        { get; set; }
    public byte     DatenBits   { get; set; }
    public byte     Paritaet    { get; set; }
    public byte     StopBits    { get; set; }
    public byte     Handshake   { get; set; }
    public UInt32    Option1     { get; set; }
    public UInt32   Option2     { get; set; }
  }
}
