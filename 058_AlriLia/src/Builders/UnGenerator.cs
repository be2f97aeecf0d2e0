/*
 * Produces transaction unique numbers from the local clock tick count and converts them between
 * ulong, digit string and 8-byte BitConverter form.
 */
using System;

namespace AlriLia.Builders
{
    class UnGenerator
    {
        internal UnGenerator()
        {
            GenerateNew();
        }

        internal void GenerateNew()
        {
            // Ticks count 100-nanosecond units of local time; calls that fall in the same tick get
            // the same number.
            CurrentUn = (ulong)DateTime.Now.Ticks;
        }

        public ulong CurrentUn { get; private set; }

        internal static ulong FromString(string p)
        {
            return UInt64.Parse(p);
        }

        internal static string ToString(ulong u)
        {
            // Format "0" writes plain digits with no group separators, which FromString reads back
            // with UInt64.Parse.
            return u.ToString("0");
        }

        internal static byte[] ToBytes(ulong u)
        {
            return BitConverter.GetBytes(u);
        }

        internal static byte[] ToBytes(string u)
        {
            return BitConverter.GetBytes(UInt64.Parse(u));
        }

        internal static byte[] ToBytes(long u)
        {
            return BitConverter.GetBytes(u);
        }
    }
}
