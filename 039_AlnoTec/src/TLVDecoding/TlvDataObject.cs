using System;
using System.Collections.Generic;

namespace AlnoTec.TLVDecoding
{
    /// <summary>
    /// One BER-TLV object of a host message: the tag (its class and whether it is constructed are
    /// the top bits of the first byte), the length (up to 127 in one byte, otherwise 0x80 + the
    /// count of length bytes and the length as HelperOperations writes it in hex) and the value,
    /// which for a constructed object holds the nested objects.
    /// </summary>
    internal class TlvDataObject
    {
        private readonly List<TlvDataObject> _children = new List<TlvDataObject>();

        internal TlvDataObject(int tag, byte[] value)
        {
            Tag = tag;
            Value = value ?? new byte[0];
        }

        /// <summary>Тег целиком (1-3 байта)</summary>
        internal int Tag { get; private set; }

        internal byte[] Value { get; private set; }

        internal List<TlvDataObject> Children
        {
            get { return _children; }
        }

        internal TlvClassType ClassType
        {
            get { return ClassOf(FirstTagByte(Tag)); }
        }

        internal TlvDataObjectType DataObjectType
        {
            get
            {
                return (FirstTagByte(Tag) & 0x20) != 0 ? TlvDataObjectType.ContructedDataObject : TlvDataObjectType.PrimitiveDataObject;
            }
        }

        /// <summary>Вложенный объект с тегом, или null</summary>
        internal TlvDataObject Find(int tag)
        {
            foreach (TlvDataObject child in _children)
            {
                if (child.Tag == tag)
                    return child;
            }
            return null;
        }

        /// <summary>Разбор последовательности TLV-объектов; вложенные разбираются у составных</summary>
        internal static List<TlvDataObject> Parse(byte[] data, int offset, int count)
        {
            List<TlvDataObject> result = new List<TlvDataObject>();
            int end = offset + count;
            int pos = offset;
            while (pos < end)
            {
                // Bytes 0x00 and 0xFF between objects are padding.
                if (data[pos] == 0x00 || data[pos] == 0xFF)
                {
                    pos++;
                    continue;
                }

                int tag = data[pos++];
                if ((tag & 0x1F) == 0x1F)
                {
                    // Multi-byte tag number: following bytes while bit 8 is set.
                    do
                    {
                        CheckRange(pos, end);
                        tag = (tag << 8) | data[pos];
                    } while ((data[pos++] & 0x80) != 0);
                }

                CheckRange(pos, end);
                int length = data[pos++];
                if (length > 0x7F)
                {
                    int lengthBytes = length & 0x7F;
                    if (lengthBytes == 0 || lengthBytes > 2)
                        throw new FormatException("TLV: неверная длина в теге " + tag.ToString("X"));
                    length = 0;
                    for (int i = 0; i < lengthBytes; i++)
                    {
                        CheckRange(pos, end);
                        length = (length << 8) | data[pos++];
                    }
                }

                if (pos + length > end)
                    throw new FormatException("TLV: данные тега " + tag.ToString("X") + " короче длины");

                byte[] value = new byte[length];
                Array.Copy(data, pos, value, 0, length);
                pos += length;

                TlvDataObject tlv = new TlvDataObject(tag, value);
                if (tlv.DataObjectType == TlvDataObjectType.ContructedDataObject)
                    tlv._children.AddRange(Parse(value, 0, length));
                result.Add(tlv);
            }
            return result;
        }

        /// <summary>Кодирование тега, длины и значения</summary>
        internal static byte[] Encode(int tag, byte[] value)
        {
            List<byte> bytes = new List<byte>();
            if (tag > 0xFFFF)
                bytes.Add((byte)(tag >> 16));
            if (tag > 0xFF)
                bytes.Add((byte)(tag >> 8));
            bytes.Add((byte)tag);

            if (value.Length > 0x7F)
            {
                byte[] length = HelperOperations.LengthToByteArray(value.Length);
                bytes.Add((byte)(0x80 | length.Length));
                bytes.AddRange(length);
            }
            else
            {
                bytes.Add((byte)value.Length);
            }
            bytes.AddRange(value);
            return bytes.ToArray();
        }

        private static void CheckRange(int pos, int end)
        {
            if (pos >= end)
                throw new FormatException("TLV: сообщение оборвано");
        }

        private static int FirstTagByte(int tag)
        {
            while (tag > 0xFF)
                tag >>= 8;
            return tag;
        }

        private static TlvClassType ClassOf(int firstByte)
        {
            switch (firstByte >> 6)
            {
                case 0: return TlvClassType.UniversalClass;
                case 1: return TlvClassType.ApplicationClass;
                case 2: return TlvClassType.ContextSpecificClass;
                case 3: return TlvClassType.PrivateClass;
            }
            return TlvClassType.Unknown;
        }
    }
}
