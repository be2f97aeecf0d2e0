namespace QuaneRen.Devices.U3
{
    /// <summary>
    /// Byte helpers of the U3 packets.
    /// </summary>
    internal static class NumHelper
    {
        /// <summary>
        /// A 16-bit word from its low and high bytes, as the Windows MAKEWORD macro.
        /// </summary>
        public static ushort MakeWord(byte low, byte high)
        {
            return (ushort)(low | (high << 8));
        }

        public static byte LoByte(int word)
        {
            return (byte)(word & 0xFF);
        }

        public static byte HiByte(int word)
        {
            return (byte)((word >> 8) & 0xFF);
        }
    }
}
