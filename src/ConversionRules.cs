/// <summary>
/// Converts integers to and from big-endian byte arrays, where the most significant byte comes
/// first. It also reads fixed-width values and length-prefixed UTF-8 strings out of a larger buffer
/// at a given offset. Each Get* reader copies the bytes it needs into a new array and passes that
/// array to the matching BytesTo* decoder. GetShortStringFromBytes moves the caller's offset past
/// everything it read, so repeated calls can walk through one buffer.
/// </summary>
public static class ConversionRules
{
    public static byte[] LongToBytes(long l)
	{
		var ret = new byte[8];
		// Writes from the last index down, taking the low byte and then shifting right. For
		// example, 0x0102 gives 0x02 at index 7, 0x01 at index 6 and zeros elsewhere. The shift
		// keeps the sign, so -1 gives eight 0xFF bytes.
		for (int b = 7; b >= 0; b--)
		{
			ret[b] = (byte)(l & 0xFF);
			l >>= 8;
		}
		return ret;
	}

	public static long BytesToLong(byte[] b)
	{
		long l = 0;
		for (int i = 0; i < 8; i++)
		{
			l <<= 8;
			// The low 8 bits are zero after the shift, so XOR acts as OR here. Only the first 8
			// bytes are read, and a shorter array throws.
			l ^= b[i] & 0xFF;
		}
		return l;
	}

	public static byte[] IntToBytes(int l)
	{
		var ret = new byte[4];
		for (int b = 3; b >= 0; b--)
		{
			ret[b] = (byte)(l & 0xFF);
			l >>= 8;
		}
		return ret;
	}

	public static int BytesToInt(byte[] b)
	{
		int l = 0;
		for (int i = 0; i < 4; i++)
		{
			l <<= 8;
			// A first byte of 0x80 or above reaches the sign bit, so { 0xFF, 0xFF, 0xFF, 0xFE }
			// decodes to -2.
			l ^= b[i] & 0xFF;
		}
		return l;
	}

	public static byte[] ShortToBytes(short l)
	{
		var ret = new byte[2];
		for (int b = 1; b >= 0; b--)
		{
			ret[b] = (byte)(l & 0xFF);
			l >>= 8;
		}
		return ret;
	}

	public static short BytesToShort(byte[] b)
	{
		short l = 0;
		for (int i = 0; i < 2; i++)
		{
			l <<= 8;
			// The compound shift and XOR work in int and cast back to short, so bits above 16 are
			// dropped.
			l ^= (short)(b[i] & 0xFF);
		}
		return l;
	}

	public static int  GetIntFromBytes(byte[] arrBytes, int offset)
	{
		var newBytes = new byte[4];
		for( var b = 0; b < newBytes.Length; b++)
		{
			newBytes[b] = arrBytes[b + offset];
		}

		return ConversionRules.BytesToInt(newBytes);
	}

    public static short GetShortFromBytes(byte[] arrBytes, int offset)
    {
        var newBytes = new byte[2];
        for (var b = 0; b < newBytes.Length; b++)
        {
            newBytes[b] = arrBytes[b + offset];
        }

        return ConversionRules.BytesToShort(newBytes);
    }

    public static long GetLongFromBytes(byte[] arrBytes, int offset)
    {
        var newBytes = new byte[8];
        for (var b = 0; b < newBytes.Length; b++)
        {
            newBytes[b] = arrBytes[b + offset];
        }

        return ConversionRules.BytesToLong(newBytes);
    }

	public static string GetShortStringFromBytes(byte[] arrBytes, ref int offset)
	{
		// The length prefix is a single byte, so a string holds at most 255 encoded bytes.
		var length = arrBytes[offset];
		offset++;
		var newBytes = new byte[length];
		for (var b = 0; b < length; b++)
		{
			newBytes[b] = arrBytes[b + offset];
		}
		// Moves the caller's offset past the string data, ready for the next field.
		offset += length;

		return System.Text.Encoding.UTF8.GetString(newBytes);
	}
}
