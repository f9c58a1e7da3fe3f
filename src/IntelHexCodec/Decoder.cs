namespace IntelHexCodec
{
	/// <summary>
	/// Decoder is the counterpart of the Encoder: it turns two hexadecimal
	/// ascii characters into one byte. Control characters (start codes, EOF,
	/// ACK, NAK, NAK codes) are passed through unchanged.
	/// </summary>
	public class Decoder : IDecoder
	{
		private bool half;
		private byte high;
		private byte value;

		/// <summary>
		/// Returns true if the byte is a hexadecimal ascii character.
		/// </summary>
		/// <param name="_b"></param>
		/// <returns></returns>
		public static bool ishex(byte _b)
		{
			return (_b >= '0' && _b <= '9') || (_b >= 'A' && _b <= 'F') || (_b >= 'a' && _b <= 'f');
		}

		private static byte hexval(byte _b)
		{
			if (_b <= '9')
				return (byte)(_b - '0');
			if (_b <= 'F')
				return (byte)(_b - 'A' + 10);
			return (byte)(_b - 'a' + 10);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public Decoder()
		{
			reset();
		}

		/// <summary>
		/// Takes the next input character. Returns true when a decoded
		/// byte is ready to be taken by get.
		/// </summary>
		/// <param name="_b"></param>
		/// <returns></returns>
		public bool put(byte _b)
		{
			if (!ishex(_b))
			{
				value = _b;
				half = false;
				return true;
			}
			if (!half)
			{
				high = hexval(_b);
				half = true;
				return false;
			}
			value = (byte)((high << 4) | hexval(_b));
			half = false;
			return true;
		}

		/// <summary>
		/// Returns the last decoded byte.
		/// </summary>
		/// <returns></returns>
		public byte get()
		{
			return value;
		}

		/// <summary>
		/// Resets all decoding.
		/// </summary>
		public void reset()
		{
			half = false;
			high = 0;
			value = 0;
		}
	}
}
