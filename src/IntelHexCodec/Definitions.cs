namespace IntelHexCodec {
    enum Code : int {
        ACK = 0x06,
        NAK = 0x15,
        SOF = 0x3A,
        SOF2 = 0x25,
        EOF = 0x0D
    }

    /// <summary>
    /// Reason codes of a NAK frame; they travel raw (not hex encoded) between NAK and EOF
    /// </summary>
    public enum NakCode : byte {
        DATA_ERROR       = 0x01, // checksum error
        INVALID_ENCODING = 0x02  // non hex character inside a frame
    }

    public enum CommandCode : byte {
        WRITE        = 0x00, 
		EOF          = 0x01, //do NOT use
		READ         = 0x02, 
		MEMSEL       = 0x03, // set address space to internal (0x00) or external (0x05)
		PASSWD       = 0x04, // reset or temporarily enable write access (limited nimber of attempts) 
		EOC          = 0x05, 
		SOC          = 0x06, 
		BADR         = 0x07, // set read / write target address MS-byte
		READ32       = 0x08,
        CLEAR        = 0x0A,
        JUMP         = 0x0B, // jump to address provided (in conjunction with BADR)

		READPTRNEW   = 0x33,
		READVERSION  = 0x45,
        SETTRACE     = 0xF1, // switch manual/external server mode

		DELETE_KD_POINTER   = 0xF5,
        EXTENSION_COMMAND   = 0xF8
    }

    public enum DeviceCode : byte {
        STD = 0x00
    }

    /// <summary>
    /// Size of IHex protocol internal data structures
    /// </summary>
    enum Size : int{
        IHEX_DEFAULT_MTU            = 64,
        IHEX_CHECKSUM_SIZE          = 1,
        IHEX_HEADER_SIZE            = 6,
        IHEX_INPUT_BUFSIZE          = 142,
        IHEX_MAX_ENCODING_LENGTH    = IHEX_DEFAULT_MTU
    }

    public enum MemSelector : byte {
        RAM     = 0x00, 
        FLASH   = 0x05 
    }

}
