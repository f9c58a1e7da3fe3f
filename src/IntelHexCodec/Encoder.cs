namespace IntelHexCodec
{
	/// <summary>
	/// Encoder is responsible for encoding and packaging characters
	/// for the Host-to-Device command/response pairing.
	/// </summary>
	public class Encoder : IEncoder
	{
		private byte state;
		private byte[] byteStr;

		/// <summary>
		/// Converts a byte to hexadecimal ascii characters.
		/// Ex. 0x05 -> '0' and '5', 0xF4 -> 'F' and '4'.
		/// </summary>
		/// <param name="_b"></param>
		/// <param name="_hexstr"></param>
		public static void bintohex(byte _b, byte [] _hexstr)
		{
			byte val;
      
			//0x{4bit}{4bit}
			// handle first 4bit
			val = (byte)((_b >> 4) & 0x0F);
			if (val > 9)
				val += 7;
			_hexstr[0] = (byte) (val + '0');

			// handle second 4bit
			val = (byte)(_b & 0x0F);
			if (val > 9)
				val += 7;
			_hexstr[1] = (byte) (val + '0');
		}
    
		/// <summary>
		/// Constructor
		/// </summary>
		public Encoder()
		{
			byteStr = new byte[3];
			reset();
		}

		/// <summary>
		/// Takes a packet for encoding.  Each succesive call to get takes the next
		/// byte of encoded data for output.
		/// </summary>
		/// <param name="_b"></param>
		/// <returns></returns>
		public bool put(byte _b)
		{
			bintohex(_b, byteStr);  //"03"
			state = 0;
			return true;
		}

		/// <summary>
		/// Returns the next byte that has been encoded.  
		/// If there arre no more encoded bytes, it returns 0.
		/// </summary>
		/// <returns></returns>
		public byte get()
		{
			byte b = 0;
			if(state < 2 && byteStr != null)
			{
				b = byteStr[state];
				state++;
			}
			return b;
		}

		/// <summary>
		/// Resets all encoding.
		/// </summary>
		public void reset()
		{
			state = 0;
			byteStr[0] = (byte)0;
			byteStr[1] = (byte)0;
		}
	}
}
