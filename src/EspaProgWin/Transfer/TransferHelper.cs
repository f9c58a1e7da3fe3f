using System;
using System.IO;
using IntelHexCodec;
using IntelHexComm.Structures;
using Sylelia;

namespace EspaProgWin.Transfer
{
	/// <summary>
	/// Issues the IntelHex protocol commands to the device: start/finish communication,
	/// read pointer list and BIOS info, read memory, clear and write flash, cold start
	/// </summary>
	public class TransferHelper
	{
		/// <summary>
		/// Size of the flash page one CLEAR command erases
		/// </summary>
		private const int FLASH_PAGE_SIZE = 0x1000;
		/// <summary>
		/// Payload of one WRITE record
		/// </summary>
		private const int RECORD_SIZE = (int)Size.IHEX_DEFAULT_MTU;
		/// <summary>
		/// Maximum bytes per READ command (the records carry 16 bit addresses)
		/// </summary>
		private const uint READ_BLOCK_SIZE = 0x10000;

		private IhexCommandLayer m_commandLayer;
		private IhexCommandFactory m_factory = new IhexCommandFactory();

		/// <summary>
		/// Command layer on top of the stream
		/// </summary>
		public IhexCommandLayer IhexCommandLayer
		{
			get { return m_commandLayer; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="_stream">Stream to the device, it stays owned by the caller</param>
		public TransferHelper(Stream _stream)
		{
			m_commandLayer = new IhexCommandLayer(new IhexCodec(new Encoder(), new Decoder()), _stream);
		}

		/// <summary>
		/// Releases the command layer, the stream stays open
		/// </summary>
		public void Close()
		{
			// The stream is detached but not closed; any later call on this helper throws
			// NullReferenceException.
			m_commandLayer.CommStream = null;
			m_commandLayer = null;
		}

		/// <summary>
		/// Start of communication (SOC)
		/// </summary>
		public bool StartupCommunication()
		{
			return m_commandLayer.SendCommandReceiveAck(m_factory.CreateSOCCommand());
		}

		/// <summary>
		/// End of communication (EOC)
		/// </summary>
		public void FinishCommunication()
		{
			m_commandLayer.SendCommandReceiveAck(m_factory.CreateEOCCommand());
		}

		/// <summary>
		/// Reads the pointer list (address, maximum size and length of the KDF)
		/// </summary>
		public bool ReadPtrList(out PointerList _ptrList)
		{
			return readStruct(m_factory.CreateReadPtrListCommand(), out _ptrList);
		}

		/// <summary>
		/// Reads bootloader version and hardware id
		/// </summary>
		public bool ReadBiosInfo(out BiosInfo _biosInfo)
		{
			return readStruct(m_factory.CreateReadVersionCommand(), out _biosInfo);
		}

		/// <summary>
		/// Reads a memory range of the device
		/// </summary>
		/// <param name="_address">Start address</param>
		/// <param name="_length">Number of bytes</param>
		/// <param name="_memSel">Memory (MemSelector)</param>
		/// <param name="_buffer">Data read</param>
		/// <param name="_bytesTransmitted">Number of bytes read</param>
		/// <param name="_caption">Caption of a progress display (unused)</param>
		/// <param name="_text">Text of a progress display (unused)</param>
		public bool ReceiveData(uint _address, uint _length, int _memSel, out byte[] _buffer, out int _bytesTransmitted, string _caption, string _text)
		{
			_buffer = new byte[_length];
			_bytesTransmitted = 0;
			// The memory selector goes out before any READ, and a refused selector returns before
			// any data moves.
			if (!m_commandLayer.SendCommandReceiveAck(m_factory.CreateMemSelectorCommand(DeviceCode.STD, (MemSelector)_memSel)))
				return false;

			while (_bytesTransmitted < _length)
			{
				// Blocks are capped at 0x10000 bytes, e.g. 0x18000 bytes are read as 0x10000 and
				// then 0x8000.
				uint blockLength = Math.Min(_length - (uint)_bytesTransmitted, READ_BLOCK_SIZE);
				byte[] block = new byte[blockLength];
				int received;
				// A short answer continues from the new offset, while an answer of 0 bytes fails,
				// since otherwise the same address would be requested forever.
				if (!m_commandLayer.SendCommandReceiveData(m_factory.CreateReadCommand(_address + (uint)_bytesTransmitted, blockLength), block, out received) || received == 0)
					return false;
				Buffer.BlockCopy(block, 0, _buffer, _bytesTransmitted, received);
				_bytesTransmitted += received;
			}
			return true;
		}

		/// <summary>
		/// Deletes the pointer to the KDF
		/// </summary>
		public bool SendDeleteKdfPointerCommand()
		{
			return m_commandLayer.SendCommandReceiveAck(m_factory.CreateDeleteKdPointerCommand());
		}

		/// <summary>
		/// Clears all flash pages of the range
		/// </summary>
		public bool ClearFlashPages(uint _address, int _length)
		{
			// Starts at the page holding _address and clears every page the range touches, e.g.
			// 0x1800 with length 0x1000 clears 0x1000 and 0x2000. Length 0 at an unaligned address
			// still clears that page.
			for (uint adr = _address & ~(uint)(FLASH_PAGE_SIZE - 1); adr < _address + (uint)_length; adr += FLASH_PAGE_SIZE)
			{
				if (!m_commandLayer.SendCommandReceiveAck(m_factory.CreateClearFlashCommand(DeviceCode.STD, MemSelector.FLASH, adr)))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Writes the data from the address on into the selected memory
		/// </summary>
		/// <param name="_address">Target address</param>
		/// <param name="_selector">Memory (MemSelector)</param>
		/// <param name="_data">Data</param>
		/// <param name="_bytesWritten">Number of bytes written</param>
		public bool SendData(uint _address, byte _selector, byte[] _data, out int _bytesWritten)
		{
			_bytesWritten = 0;
			if (!m_commandLayer.SendCommandReceiveAck(m_factory.CreateMemSelectorCommand(DeviceCode.STD, (MemSelector)_selector)))
				return false;

			// -1 matches no 16 bit segment, so the first record is always preceded by a BASE
			// command.
			long baseAddress = -1;
			while (_bytesWritten < _data.Length)
			{
				uint adr = _address + (uint)_bytesWritten;
				// A new BASE command is sent each time the address crosses a 64 KiB boundary.
				if (baseAddress != (adr >> 16))
				{
					if (!m_commandLayer.SendCommandReceiveAck(m_factory.CreateBaseAddressCommand(DeviceCode.STD, (ushort)(adr >> 16))))
						return false;
					baseAddress = adr >> 16;
				}

				// A record never crosses a 64 KiB boundary because WRITE carries only the low 16
				// bits, e.g. at 0x1FFF0 at most 16 bytes go before the base switches to 0x0002.
				int count = Math.Min(Math.Min(RECORD_SIZE, _data.Length - _bytesWritten), 0x10000 - (int)(adr & 0xFFFF));
				byte[] record = new byte[count];
				Buffer.BlockCopy(_data, _bytesWritten, record, 0, count);
				if (!m_commandLayer.SendCommandReceiveAck(m_factory.CreateWriteCommand((ushort)(adr & 0xFFFF), record)))
					return false;
				_bytesWritten += count;
			}
			return true;
		}

		/// <summary>
		/// Cold start of the device (JUMP)
		/// </summary>
		public bool SendKaltstartCommand()
		{
			return m_commandLayer.SendCommandReceiveAck(m_factory.CreateJumpCommand());
		}

		/// <summary>
		/// Sends a read command and puts the response into the struct
		/// </summary>
		private bool readStruct<T>(ICommand _command, out T _result) where T : struct
		{
			byte[] buffer = new byte[Utils.size_of<T>.Size];
			int bytesReceived;
			_result = default(T);
			// A short response counts as failure, so the struct is never built from partial data.
			if (!m_commandLayer.SendCommandReceiveData(_command, buffer, out bytesReceived) || bytesReceived < buffer.Length)
				return false;
			_result = Utils.buffer_to_struct<T>(buffer);
			return true;
		}
	}
}
