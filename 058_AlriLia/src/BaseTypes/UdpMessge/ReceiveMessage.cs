/*
 * Parses a received packet laid out as 4 counter bytes, 1 answer-type byte, 8 unique-number bytes
 * and the remaining data, and writes that same layout back with GetResource.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AlriLia.BaseTypes.UdpMessge
{
    public class ReceiveMessage : Message
    {
        public ReceiveMessage(byte[] data)
        {
            Counter = System.BitConverter.ToInt32(data, 0);
            Type = (AnswerType)data[4];
            // Any buffer longer than 5 bytes must hold 13, because SubArray copies exactly 8; Data
            // is null when nothing follows offset 13.
            Un = data.Length > 5 ? Extentions.SubArray(data, 5, 8) : null;
            Data = data.Length > 13 ? Extentions.SubArray(data, 13, data.Length - 13) : null;
        }

        /// <summary>
        /// Тип ответа
        /// </summary>
        public AnswerType Type { get; set; }

        /// <summary>
        /// The counter is left out here; GetResource puts it in front, so a 53-byte buffer
        /// round-trips to 53 bytes.
        /// </summary>
        public override byte[] GetBytes()
        {
            var lst = new List<byte>();

            lst.Add((byte)Type);
            if (Un != null && Un.Length > 0) lst.AddRange(Un);
            if (Data != null && Data.Length > 0) lst.AddRange(Data);

            return lst.ToArray();
        }

        public byte[] GetResource()
        {
            var lst = new List<byte>();
            lst.AddRange(System.BitConverter.GetBytes(Counter));
            lst.AddRange(GetBytes());
            return lst.ToArray();
        }
    }
}
