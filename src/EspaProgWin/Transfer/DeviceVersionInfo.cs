using System.Linq;
using System.Runtime.InteropServices;
using IntelHexComm.Structures;
using Sylelia;

namespace EspaProgWin.Transfer
{
    public class DeviceVersionInfo
    {
		public enum HardwareType : byte
		{
			HW_FBFOE1 = 0,
			HW_FBFOE2 = 1,

			HW_FAT = 0x21,
			HW_FAT_G = 0x27,

			HW_ADP_N3E = 0x22,
			HW_ADP_N3S1 = 0x08,
			HW_ADP_N3S2 = 0x24,
			HW_ADP_N3G = 0x25,
			HW_ADP_ESPA = 0x26,
			HW_ADP_UPC = 0x28,
			HW_IMT4 = 0x30,
			HW_ADP_N3H = 0x50,
			
			HW_UNKNOWN = 0xFF
		}

        #region version structs
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct T_Version
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] nummer;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
            public byte[] date;
        } 
        #endregion

		#region Member variables
		private string m_deviceVersionString = "";
        private string m_deviceNameString = "";
        private string m_deviceVersionDate = "";
		private bool m_receivedFirmwareVersion = false;
		#endregion

		#region Public members
		/// <summary>
		/// Device firmware version (from firmware)
		/// </summary>
		public string DeviceVersionString 
        { 
            get { return m_deviceVersionString; }
			internal set { m_deviceVersionString = value; }
        }
		/// <summary>
		/// Device firmware name 
		/// </summary>
        public string DeviceNameString 
        { 
            get { return m_deviceNameString; }
			internal set { m_deviceNameString = value; }
        }
		/// <summary>
		/// Device firmware build date
		/// </summary>
        public string DeviceVersionDate 
        { 
            get { return m_deviceVersionDate; }
			internal set { m_deviceVersionDate = value; }
        }
		/// <summary>
		/// Set when firmware info was read from device
		/// </summary>
        public bool ReceivedFirmwareVersion 
        { 
            get { return m_receivedFirmwareVersion; }
			internal set { m_receivedFirmwareVersion = value; }
        }
		/// <summary>
		/// Device bootloader version
		/// </summary>
		public string BootloaderVersion { get; internal set; }
		/// <summary>
		/// Device hardware description
		/// </summary>
		public string HardwareName { get; internal set; }
		/// <summary>
		/// Device hardware type
		/// </summary>
		public HardwareType DeviceType { get; internal set; }
		/// <summary>
		/// Device KDF data memory size
		/// </summary>
		public int KdfLength { get; internal set; }
		/// <summary>
		/// Device KDF internal RAM size, allocated by device, used by KDF functions
		/// </summary>
		public int KdfMax { get; internal set; }
		/// <summary>
		/// Set when KDF data and max size was queried
		/// </summary>
		public bool ReceivedKdfLength { get; internal set; }
		/// <summary>
		/// set when bootloader and hardware version was received
		/// </summary>
		public bool ReceivedBiosInfo { get; internal set; }

		public DeviceVersionInfo()
		{
			m_receivedFirmwareVersion = false;
		}
		#endregion
	}
}
