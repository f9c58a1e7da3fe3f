using System;
using System.IO;
using IntelHexCodec;
using IntelHexComm.Structures;
using Sylelia;

namespace EspaProgWin.Transfer
{
	/// <summary>
	/// Sendet die Befehle des IntelHex-Protokolls an das Gerät: Kommunikation starten/beenden,
	/// Pointerliste und BIOS-Info lesen, Speicher lesen, Flash löschen und beschreiben, Kaltstart
	/// </summary>
	public class TransferHelper
	{
		/// <summary>
		/// Größe einer Flash-Seite, die ein CLEAR-Befehl löscht
		/// </summary>
		private const int FLASH_PAGE_SIZE = 0x1000;
		/// <summary>
		/// Nutzdaten je WRITE-Record
		/// </summary>
		private const int RECORD_SIZE = (int)Size.IHEX_DEFAULT_MTU;
		/// <summary>
		/// Höchstens so viele Bytes je READ-Befehl (die Records tragen 16-Bit-Adressen)
		/// </summary>
		private const uint READ_BLOCK_SIZE = 0x10000;

		private IhexCommandLayer m_commandLayer;
		private IhexCommandFactory m_factory = new IhexCommandFactory();

		/// <summary>
		/// Befehlsschicht über dem Stream
		/// </summary>
		public IhexCommandLayer IhexCommandLayer
		{
			get { return m_commandLayer; }
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="_stream">Stream zum Gerät, er bleibt im Besitz des Aufrufers</param>
		public TransferHelper(Stream _stream)
		{
			m_commandLayer = new IhexCommandLayer(new IhexCodec(new Encoder(), new Decoder()), _stream);
		}

		/// <summary>
		/// Gibt die Befehlsschicht frei, der Stream bleibt offen
		/// </summary>
		public void Close()
		{
			m_commandLayer.CommStream = null;
			m_commandLayer = null;
		}

		/// <summary>
		/// Beginn der Kommunikation (SOC)
		/// </summary>
		public bool StartupCommunication()
		{
			return m_commandLayer.SendCommandReceiveAck(m_factory.CreateSOCCommand());
		}

		/// <summary>
		/// Ende der Kommunikation (EOC)
		/// </summary>
		public void FinishCommunication()
		{
			m_commandLayer.SendCommandReceiveAck(m_factory.CreateEOCCommand());
		}

		/// <summary>
		/// Liest die Pointerliste (Adresse, Maximalgröße und Länge der Kundendaten)
		/// </summary>
		public bool ReadPtrList(out PointerList _ptrList)
		{
			return readStruct(m_factory.CreateReadPtrListCommand(), out _ptrList);
		}

		/// <summary>
		/// Liest Bootloader-Version und Hardware-Kennung
		/// </summary>
		public bool ReadBiosInfo(out BiosInfo _biosInfo)
		{
			return readStruct(m_factory.CreateReadVersionCommand(), out _biosInfo);
		}

		/// <summary>
		/// Liest einen Speicherbereich des Geräts
		/// </summary>
		/// <param name="_address">Startadresse</param>
		/// <param name="_length">Anzahl Bytes</param>
		/// <param name="_memSel">Speicher (MemSelector)</param>
		/// <param name="_buffer">gelesene Daten</param>
		/// <param name="_bytesTransmitted">Anzahl gelesener Bytes</param>
		/// <param name="_caption">Überschrift einer Fortschrittsanzeige</param>
		/// <param name="_text">Text einer Fortschrittsanzeige</param>
		public bool ReceiveData(uint _address, uint _length, int _memSel, out byte[] _buffer, out int _bytesTransmitted, string _caption, string _text)
		{
			_buffer = new byte[_length];
			_bytesTransmitted = 0;
			if (!m_commandLayer.SendCommandReceiveAck(m_factory.CreateMemSelectorCommand(DeviceCode.STD, (MemSelector)_memSel)))
				return false;

			while (_bytesTransmitted < _length)
			{
				uint blockLength = Math.Min(_length - (uint)_bytesTransmitted, READ_BLOCK_SIZE);
				byte[] block = new byte[blockLength];
				int received;
				if (!m_commandLayer.SendCommandReceiveData(m_factory.CreateReadCommand(_address + (uint)_bytesTransmitted, blockLength), block, out received) || received == 0)
					return false;
				Buffer.BlockCopy(block, 0, _buffer, _bytesTransmitted, received);
				_bytesTransmitted += received;
			}
			return true;
		}

		/// <summary>
		/// Löscht den Zeiger auf die Kundendaten
		/// </summary>
		public bool SendDeleteKdfPointerCommand()
		{
			return m_commandLayer.SendCommandReceiveAck(m_factory.CreateDeleteKdPointerCommand());
		}

		/// <summary>
		/// Löscht alle Flash-Seiten des Bereichs
		/// </summary>
		public bool ClearFlashPages(uint _address, int _length)
		{
			for (uint adr = _address; adr < _address + (uint)_length; adr += FLASH_PAGE_SIZE)
			{
				if (!m_commandLayer.SendCommandReceiveAck(m_factory.CreateClearFlashCommand(DeviceCode.STD, MemSelector.FLASH, adr)))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Schreibt die Daten ab der Adresse in den gewählten Speicher
		/// </summary>
		/// <param name="_address">Zieladresse</param>
		/// <param name="_selector">Speicher (MemSelector)</param>
		/// <param name="_data">Daten</param>
		/// <param name="_bytesWritten">Anzahl geschriebener Bytes</param>
		public bool SendData(uint _address, byte _selector, byte[] _data, out int _bytesWritten)
		{
			_bytesWritten = 0;
			if (!m_commandLayer.SendCommandReceiveAck(m_factory.CreateMemSelectorCommand(DeviceCode.STD, (MemSelector)_selector)))
				return false;

			long baseAddress = -1;
			while (_bytesWritten < _data.Length)
			{
				uint adr = _address + (uint)_bytesWritten;
				if (baseAddress != (adr >> 16))
				{
					if (!m_commandLayer.SendCommandReceiveAck(m_factory.CreateBaseAddressCommand(DeviceCode.STD, (ushort)(adr >> 16))))
						return false;
					baseAddress = adr >> 16;
				}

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
		/// Kaltstart des Geräts (JUMP)
		/// </summary>
		public bool SendKaltstartCommand()
		{
			return m_commandLayer.SendCommandReceiveAck(m_factory.CreateJumpCommand());
		}

		/// <summary>
		/// Sendet einen Lesebefehl und legt die Antwort in die Struktur
		/// </summary>
		private bool readStruct<T>(ICommand _command, out T _result) where T : struct
		{
			byte[] buffer = new byte[Utils.size_of<T>.Size];
			int bytesReceived;
			_result = default(T);
			if (!m_commandLayer.SendCommandReceiveData(_command, buffer, out bytesReceived) || bytesReceived < buffer.Length)
				return false;
			_result = Utils.buffer_to_struct<T>(buffer);
			return true;
		}
	}
}
