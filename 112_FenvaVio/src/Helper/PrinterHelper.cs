using System;
using System.Text;
using FenvaVio.Enums;

namespace FenvaVio.Helper
{
    /// <summary>
    /// Кодирование полей протокола: числа передаются десятичными ASCII-цифрами, LRC - двумя шестнадцатеричными
    /// </summary>
    internal static class PrinterHelper
    {
        /// <summary>
        /// Байт в ASCII-цифры, не меньше двух (0x01 -> "01", 99 -> "99", 200 -> "200")
        /// </summary>
        public static byte[] Bytetobyte3(byte value)
        {
            return Encoding.ASCII.GetBytes(value.ToString("00"));
        }

        /// <summary>
        /// ASCII-цифры (одна или две) в число
        /// </summary>
        public static byte Byte3Tobyte(byte[] value)
        {
            return byte.Parse(Encoding.ASCII.GetString(value));
        }

        /// <summary>
        /// LRC: исключающее ИЛИ байтов buf[from..to)
        /// </summary>
        public static byte GetCrc(byte[] buf, int from, int to)
        {
            byte lrc = 0;
            for (var i = from; i < to; i++)
            {
                lrc ^= buf[i];
            }
            return lrc;
        }

        /// <summary>
        /// LRC в две шестнадцатеричные ASCII-цифры
        /// </summary>
        public static byte[] Bytetobyte2Lrc(byte lrc)
        {
            return Encoding.ASCII.GetBytes(lrc.ToString("X2"));
        }

        /// <summary>
        /// Две шестнадцатеричные ASCII-цифры в LRC
        /// </summary>
        public static byte Byte2TobyteLrc(byte[] value)
        {
            return Convert.ToByte(Encoding.ASCII.GetString(value), 16);
        }

        /// <summary>
        /// Знаков после запятой, как их хранит принтер (множитель 1, 10, 100)
        /// </summary>
        public static byte GetDecimalPlaceFromSet(byte value)
        {
            return (byte)Math.Pow(10, Math.Min(value, (byte)2));
        }

        public static byte GetDecimalPlaceFromRead(byte value)
        {
            return (byte)(value >= 100 ? 2 : value >= 10 ? 1 : 0);
        }

        /// <summary>
        /// Заголовок вида чека, как он печатается в контрольной ленте
        /// </summary>
        public static string GetNameType(ReceiptType type)
        {
            switch (type)
            {
                case ReceiptType.Registration:
                    return "ЧЕК ПРОДАЖИ";
                case ReceiptType.Refund:
                    return "ЧЕК ВОЗВРАТА";
                case ReceiptType.Nulabel:
                    return "ЧЕК АННУЛИРОВАНИЯ";
                case ReceiptType.PreCheck:
                    return "ПРЕДЧЕК";
                default:
                    return "СЧЕТ";
            }
        }

        /// <summary>
        /// ESC/POS печати CODE128 (GS k 73) в шестнадцатеричной строке для SendEscPos
        /// </summary>
        public static string GetCode128(string barcode, Encoding encoding)
        {
            var data = encoding.GetBytes(barcode);
            var sb = new StringBuilder("1D6B49");
            sb.Append(((byte)(data.Length + 2)).ToString("X2"));
            sb.Append("7B42");
            foreach (var b in data)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
