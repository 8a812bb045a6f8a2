using System.Text;

/// <summary>
/// Turns values into bytes and back, most significant byte first.
/// </summary>
public static class ByteConverter
{
    public static byte[] UInt16ToByteArray(ushort value)
    {
        return new byte[] { (byte)(value >> 8), (byte)value };
    }

    public static ushort ByteArrayToUInt16(byte[] bytes, int index)
    {
        return (ushort)((bytes[index] << 8) | bytes[index + 1]);
    }

    public static byte[] IntToByteArray(int value)
    {
        return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }

    /// <summary>
    /// Reads the first 4 bytes.
    /// </summary>
    public static int ByteArrayToInt(byte[] bytes)
    {
        return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
    }

    public static byte BoolToByte(bool value)
    {
        return value ? (byte)1 : (byte)0;
    }

    /// <summary>
    /// The UTF-8 byte count as 4 bytes, then the UTF-8 bytes.
    /// </summary>
    public static byte[] StringToByteArray(string s)
    {
        byte[] text = Encoding.UTF8.GetBytes(s);
        byte[] bytes = new byte[text.Length + 4];
        IntToByteArray(text.Length).CopyTo(bytes, 0);
        text.CopyTo(bytes, 4);
        return bytes;
    }

    /// <summary>
    /// Reads one string from the start of bytes; anything after it is left alone.
    /// </summary>
    public static string ByteArrayToString(byte[] bytes, out int BytesTaken)
    {
        int length = ByteArrayToInt(bytes);
        BytesTaken = 4 + length;
        return Encoding.UTF8.GetString(bytes, 4, length);
    }
}
