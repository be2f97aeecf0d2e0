/*
 * Builds an outgoing packet as 4 BitConverter counter bytes, the unique number, then optional
 * data; a ping with counter 0 and 8 zero bytes gives 12 bytes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AlriLia.BaseTypes.UdpMessge
{
    public class SendMessage : Message
    {
        public SendMessage(int counter, byte[] un)
        {
            Counter = counter;
            Un = un;
        }

        public SendMessage(int counter, byte[] un, byte[] data)
            : this(counter, un)
        {
            Data = data;
        }

        public override byte[] GetBytes()
        {
            var lst = new List<byte>(System.BitConverter.GetBytes(Counter));
            // Un must be set, since AddRange throws ArgumentNullException on null.
            lst.AddRange(Un);

            if (Data != null && Data.Length > 0)
                lst.AddRange(Data);

            return lst.ToArray();
        }
    }
}
