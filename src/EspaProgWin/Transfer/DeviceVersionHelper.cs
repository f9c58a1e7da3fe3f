using System;
using System.Linq;
using System.Text;
using IntelHexCodec;
using IntelHexComm.Structures;
using Sylelia;
using System.IO;
using System.Globalization;

namespace EspaProgWin.Transfer
{
	/// <summary>
	/// Read device version infos from circuit board processor
	/// </summary>
    public static class DeviceVersionHelper
    {
		/// <summary>
		/// Retrieve all version infos from determine returned by a device that supports 
		/// IntelHex-Comm-Protocol
		/// </summary>
		/// <param name="stream">Stream connected to device on given USB port</param>
		/// <param name="_info">Device infos</param>
		/// <returns><c>true</c> when the firmware version was received</returns>
		public static bool ReadDeviceVersion(System.IO.Stream stream, out DeviceVersionInfo _info)
		{
			// Nothing here closes the stream itself; it belongs to the caller.
			DeviceVersionInfo info = new DeviceVersionInfo();
			TransferHelper transfer = new TransferHelper(stream);
			// Probe with a short timeout and few retries so a device that does not answer fails
			// fast. The previous values are restored below even when startup fails.
			int timeout = transfer.IhexCommandLayer.Timeout;
			transfer.IhexCommandLayer.Timeout = 500;
			int maxRetry = transfer.IhexCommandLayer.MaxRetry;
			transfer.IhexCommandLayer.MaxRetry = 2;


			// If startup fails, info keeps its defaults and the method returns false.
			if (transfer.StartupCommunication())
			{
				// read version string
				ReadFirmwareInfo(transfer, info);

				// read bios version
				ReadBiosInfo(transfer, info);

				// read available kdf length
				ReadKdfInfo(transfer, info);

				transfer.FinishCommunication();
			}

			transfer.IhexCommandLayer.Timeout = timeout;
			transfer.IhexCommandLayer.MaxRetry = maxRetry;

			transfer.Close();

            _info = info;

			// Only the firmware read decides the result; failed BIOS or KDF reads leave their
			// Received flags false but do not change it.
			return info.ReceivedFirmwareVersion;
		}
		/// <summary>
		/// Retruns the KDF data memory size and the runtime work memory size with command 'X' on device(subcommand 2)
		/// </summary>
		/// <param name="transfer">Communication object</param>
		/// <param name="info">Device info to fill</param>
		private static void ReadKdfInfo(TransferHelper transfer, DeviceVersionInfo info)
		{
			PointerList ptrList;
			
			if (transfer.ReadPtrList(out ptrList))
			{
				// KdfLength is stored whatever KDMaxLenType says; KdfMax and ReceivedKdfLength
				// depend on the type.
				info.KdfLength = (int)ptrList.KDFLen;
				
				switch (ptrList.KDMaxLenType)
				{
					case (byte)KDFMaxLenType.Unused:
						info.KdfMax = 0;
						break;
					case (byte)KDFMaxLenType.KByte:
						// KDMaxLen counts KiB, e.g. 64 gives 65536 bytes. Only this branch marks
						// the KDF length as received.
						info.KdfMax = ptrList.KDMaxLen * 1024;
						info.ReceivedKdfLength = true;
						break;
					default:
						info.KdfMax = 0;
						break;
				}
			}
		}
		/// <summary>
		/// Read bios version number from device
		/// </summary>
		/// <param name="transfer">Communication object</param>
		/// <param name="info">Device infos</param>
		private static void ReadBiosInfo(TransferHelper transfer, DeviceVersionInfo info)
		{
			BiosInfo data;
			
			if (transfer.ReadBiosInfo(out data))
			{
				info.BootloaderVersion = string.Format("V{0}.{1:00}.{2:00}.{3:00}", data.biosVersion[0], data.biosVersion[1], data.biosVersion[2], data.biosVersion[3]);
				// The second hardware ID byte selects the type; values outside the enum become
				// HW_UNKNOWN and therefore "???".
				if (Enum.IsDefined(typeof(DeviceVersionInfo.HardwareType), data.hardwareKennung[1]))
					info.DeviceType = (DeviceVersionInfo.HardwareType)data.hardwareKennung[1];
				else
					info.DeviceType = DeviceVersionInfo.HardwareType.HW_UNKNOWN;

				switch (info.DeviceType)
				{
					case DeviceVersionInfo.HardwareType.HW_FBFOE1:
					case DeviceVersionInfo.HardwareType.HW_FBFOE2:
						info.HardwareName = "FBF-Ö";
						break;

					case DeviceVersionInfo.HardwareType.HW_FAT:
						info.HardwareName = "FAT3000";
						break;

					case DeviceVersionInfo.HardwareType.HW_FAT_G:
						info.HardwareName = "FAT3000-G";
						break;

					case DeviceVersionInfo.HardwareType.HW_ADP_N3E:
						info.HardwareName = "ADP-N3E";
						break;

					case DeviceVersionInfo.HardwareType.HW_ADP_N3S1:
					case DeviceVersionInfo.HardwareType.HW_ADP_N3S2:
						info.HardwareName = "ADP-N3S";
						break;

					case DeviceVersionInfo.HardwareType.HW_ADP_N3G:
						info.HardwareName = "ADP-N3G";
						break;

					case DeviceVersionInfo.HardwareType.HW_ADP_ESPA:
						info.HardwareName = "ADP-ESPA";
						break;

					case DeviceVersionInfo.HardwareType.HW_ADP_UPC:
						info.HardwareName = "ADP-UPC";
						break;

					case DeviceVersionInfo.HardwareType.HW_IMT4:
						info.HardwareName = "IMT4-CPU";
						break;

					case DeviceVersionInfo.HardwareType.HW_ADP_N3H:
						info.HardwareName = "ADP-N3H";
						break;

					default:
						info.HardwareName = "???";
						break;
				}

				info.ReceivedBiosInfo = true;
			}
		}
		/// <summary>
		/// Retrieve the firmware version, name and build date from the device
		/// </summary>
		/// <param name="transfer">Communication object</param>
		/// <param name="info">Device infos</param>
		private static void ReadFirmwareInfo(TransferHelper transfer, DeviceVersionInfo info)
		{
			// Request exactly one T_Version struct from flash.
			uint length = (uint)Utils.size_of<DeviceVersionInfo.T_Version>.Size;
			byte[] buffer;
			int bytesTransmitted;

			bool fine = transfer.ReceiveData(0x80028, length, (int)MemSelector.FLASH, out buffer, out bytesTransmitted, "", "");
			if (fine)
			{
				// A short reply is ignored and ReceivedFirmwareVersion stays false.
				if (bytesTransmitted >= length)
				{
					DeviceVersionInfo.T_Version fv = Utils.buffer_to_struct<DeviceVersionInfo.T_Version>(buffer);
					info.DeviceVersionString = string.Format("V{0}.{1}.{2}.{3}", fv.nummer[0], fv.nummer[1], fv.nummer[2], fv.nummer[3]);
					// Fixed-size fields are padded, so trailing spaces, tabs and NULs are trimmed.
					info.DeviceNameString = System.Text.Encoding.ASCII.GetString(fv.name).Trim(new char[] { ' ', '\t', '\0' });
					info.DeviceVersionDate = System.Text.Encoding.ASCII.GetString(fv.date).Trim(new char[] { ' ', '\t', '\0' });
					// The date is reformatted only when it is non-empty and the name does not end
					// in "_d". Otherwise the raw text is kept.
					if (info.DeviceVersionDate.Length > 0 && !info.DeviceNameString.EndsWith("_d"))
					{
						CultureInfo culture = CultureInfo.CreateSpecificCulture("de");
						if (culture != null)
						{
							IFormatProvider format = culture.DateTimeFormat;

							try
							{
								// The date is parsed with German conventions but shown in the
								// current culture's short format. If it does not parse, the raw
								// string stays.
								DateTime date = DateTime.Parse(info.DeviceVersionDate, format, DateTimeStyles.AssumeLocal);
								info.DeviceVersionDate = date.ToShortDateString();
							}
							catch (FormatException)
							{
							}
						}
					}
					// retrieved firmware version info
					info.ReceivedFirmwareVersion = true;
				}
			}
		}
    }
}
