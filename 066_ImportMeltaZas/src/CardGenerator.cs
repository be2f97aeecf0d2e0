/*
 * Expands fixed ranges of 12-digit numbers into 13-digit barcodes by appending an EAN-13-style
 * check digit to each. GetAllCards walks the range table and calls GenerateBarcode once per
 * number.
 */
using System;
using System.Collections.Generic;

namespace ImportMeltaZas
{
    internal class CardGenerator
    {
        /// <summary>
        /// Each key is the first 12-digit number of a range and each value is how many consecutive
        /// numbers to generate from it.
        /// </summary>
        static readonly Dictionary<long,int> Mask = new Dictionary<long, int>()
        {
            {996801000001,256200},
            {996802000001,60000},
            {996803000001,12000},
            {996804000001,20000},
            {996805000001,25000},
            {996806000001,6000},
            {996807000001,65000},
            {996808000001,100000},
            {996809000001,100000},
            {996810000001,500000},
            {996811000001,137998},
            {996812000001,100000},
            {996815000001,65000}
        };

        static long GenerateBarcode(long code)
        {
            // The digit string needs at least 12 characters, or indexing it throws.
            string codestr = code.ToString("0");
            // Digits at zero-based odd positions are weighted by three below; even positions count
            // once.
            int digit1 =
                int.Parse(new String(codestr[1], 1))
                + int.Parse(new String(codestr[3], 1))
                + int.Parse(new String(codestr[5], 1))
                + int.Parse(new String(codestr[7], 1))
                + int.Parse(new String(codestr[9], 1))
                + int.Parse(new String(codestr[11], 1));

            int nonDigit = Int32.Parse(new string(codestr[0], 1))
                          + Int32.Parse(new string(codestr[2], 1))
                          + Int32.Parse(new string(codestr[4], 1))
                          + Int32.Parse(new String(codestr[6], 1))
                          + Int32.Parse(new String(codestr[8], 1))
                          + int.Parse(new String(codestr[10], 1));

            // For 996801000001, the odd-position sum is 19 and the even-position sum is 15, so
            // 19*3+15=72 and 72%10=2.
            int result = (digit1*3 + nonDigit)%10;

            // Continuing the example, the check digit is 10-2=8, giving 9968010000018; a remainder
            // of zero stays zero.
            if (result != 0)
            {
                result = 10 - result;
            }
            return long.Parse(codestr + result);
        }

        internal static List<long> GetAllCards()
        {
            var set = new List<long>();

            // Output follows the table's enumeration order, with each range's numbers ascending.
            foreach (var record in Mask)
            {
                for (int i = 0; i < record.Value; i++)
                {
                    set.Add(GenerateBarcode(record.Key + i));
                }
            }

            return set;
        }
    }
}
