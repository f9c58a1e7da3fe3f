using System;

using Sylelia;



namespace IntelHexCodec
{
    /// <summary>
    /// The IhexCommandFactory creates all of the available commands in the Ihex protocol
    /// </summary>
    public class IhexCommandFactory
    {
        /// <summary>
        /// Create a SOC command
        /// </summary>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateSOCCommand()
        {
            return new IhexRecord(0, CommandCode.SOC, null);
        }

        /// <summary>
        /// Create an EOC command
        /// </summary>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateEOCCommand()
        {
            return new IhexRecord(0, CommandCode.EOC, null);
        }

        /// <summary>
        /// Create a Read command
        /// </summary>
        /// <param name="_address">Target address to read</param>
        /// <param name="_length">Number of bytes to read</param>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateReadCommand(uint _address, uint _length)
        {
            byte[] data = new byte[8];

            uint adr = Utils.swap_endian(_address);
            uint len = Utils.swap_endian(_length);

            Buffer.BlockCopy(BitConverter.GetBytes(adr), 0, data, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(len), 0, data, 4, 4);

            return new IhexRecord(0, CommandCode.READ, data);
        }

        /// <summary>
        /// Create a Write command
        /// </summary>
        /// <param name="_address">Target address to write</param>
        /// <param name="_data">Byte array containing the data to write</param>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateWriteCommand(UInt16 _address, byte[] _data)
        {
            return new IhexRecord(_address, CommandCode.WRITE, _data);
        }

        /// <summary>
        /// Create an EOF command
        /// </summary>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateEOFCommand()
        {
            return new IhexRecord(0, CommandCode.EOF, null);
        }

        /// <summary>
        /// Create a Jump command
        /// </summary>
        /// <param name="_address">Target address to jump to</param>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateJumpCommand(uint _address)
        {
            byte[] data = new byte[5];

            uint adr = Utils.swap_endian(_address);

            Buffer.BlockCopy(BitConverter.GetBytes(adr), 0, data, 0, 4);
            data[4] = 0;

            return new IhexRecord(0, CommandCode.JUMP, data);
        }

        /// <summary>
        /// Create a Jump command
        /// </summary>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateJumpCommand()
        {
            return new IhexRecord(0, CommandCode.JUMP, null);
        }

        /// <summary>
        ///  Create a memory selector command
        /// </summary>
        /// <param name="_device">The target device to use</param>
        /// <param name="_memSelector">The target memory selector to setup</param>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateMemSelectorCommand(DeviceCode _device, MemSelector _memSelector)
        {
            ushort da = Utils.make_word((byte)_device, (byte)_memSelector);

            return new IhexRecord(da, CommandCode.MEMSEL, null);
        }

        /// <summary>
        ///  Create a Base address command
        /// </summary>
        /// <param name="_device">The target device to use</param>
        /// <param name="_addressHi">The target address to set</param>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateBaseAddressCommand(DeviceCode _device, UInt16 _addressHi)
        {
            ushort header = Utils.make_word((byte)_device, 0);
            ushort sa = Utils.swap_hilo(_addressHi);
            byte[] data = BitConverter.GetBytes(sa);

            return new IhexRecord(header, CommandCode.BADR, data);
        }

        /// <summary>
        /// Create a flash erase command
        /// </summary>
        /// <param name="_device">The device to use</param>
        /// <param name="_memSelector">The memory type to use</param>
        /// <param name="_address">Address to erase</param>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateClearFlashCommand(DeviceCode _device, MemSelector _memSelector, uint _address)
        {
            ushort header = Utils.make_word((byte)_device, (byte)_memSelector);
            uint adr = Utils.swap_endian(_address);
            byte[] data = BitConverter.GetBytes(adr);

            return new IhexRecord(header, CommandCode.CLEAR, data);
        }

        /// <summary>
        /// Create a Read DMA Access list command
        /// </summary>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateReadPtrListCommand()
        {
            return new IhexRecord(0, CommandCode.READPTRNEW, null);
        }

        /// <summary>
        /// Create a Delete Knowndata pointer list command
        /// </summary>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateDeleteKdPointerCommand()
        {
            return new IhexRecord(0, CommandCode.DELETE_KD_POINTER, null);
        }


        /// <summary>
        /// Send a whole line of HEX text file. The line is terminated with CR (0x0D)
        /// </summary>
        /// <param name="_hexLine">HEX text file</param>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateHexLineCommand(String _hexLine)
        {
            return new HexLineRecord(_hexLine);
        }

        /// <summary>
        /// Create a read version command
        /// </summary>
        /// <returns>An ICommand representing the command</returns>
        public ICommand CreateReadVersionCommand()
        {
            return new IhexRecord(0, CommandCode.READVERSION, null);
        }

    }
}
