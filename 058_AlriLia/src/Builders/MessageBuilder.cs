using System;
using System.Collections.Generic;
using System.Text;
using AlriLia.Builders.Enums;

namespace AlriLia.Builders
{
    static class MessageBuilder
    {
        /// <summary>
        /// Преобразование сумма
        /// </summary>
        /// <param name="summa"></param>
        /// <returns></returns>
        private static byte[] ConvertSumma(int summa)
        {
            // Four bytes in machine byte order, which is little-endian on the usual x86 platforms.
            return BitConverter.GetBytes(summa);
        }

        /// <summary>
        /// Преобразование валюты
        /// </summary>
        /// <param name="currency"></param>
        /// <returns></returns>
        private static byte[] ConvertCurrency(string currency)
        {
            // The currency must be a numeric code that fits in Int16, for example "933". A letter
            // code throws FormatException.
            return BitConverter.GetBytes(Int16.Parse(currency));
        }

        /// <summary>
        /// Преобразование параметров пользователя
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static byte[] ConvertText(string text)
        {
            // Code page 1251. The encoded text gets no length prefix and no terminator, so it
            // simply runs to the end of the packet.
            return Encoding.GetEncoding(1251).GetBytes(text);
        }

        /// <summary>
        /// Построить пакет списания
        /// </summary>
        /// <param name="summa">Сумма списания</param>
        /// <param name="currency">Буквенный код валюты</param>
        /// <param name="text">Параметры пользователя, до 254 байт</param>
        /// <returns></returns>
        private static byte[] BuildPayment(int summa, string currency, string text)
        {
            return GenBody(0, summa, currency, text);
        }

        /// <summary>
        /// Построить пакет возврата
        /// </summary>
        /// <param name="summa">Сумма списания</param>
        /// <param name="currency">Буквенный код валюты</param>
        /// <param name="text">Параметры пользователя, до 255 байт</param>
        /// <returns></returns>
        private static byte[] BuildReturn(int summa, string currency, string text)
        {
            return GenBody(1, summa, currency, text);
        }

        /// <summary>
        /// Построить пакет отмены пакета
        /// </summary>
        /// <param name="summa">Сумма списания</param>
        /// <param name="currency">Буквенный код валюты</param>
        /// <param name="text">Параметры пользователя, до 254 байт</param>
        /// <returns></returns>
        private static byte[] BuildCancel(int summa, string currency, string text)
        {
            return GenBody(4, summa, currency, text);
        }

        /// <summary>
        /// Создание пакета для банка
        /// </summary>
        /// <param name="code"></param>
        /// <param name="summa"></param>
        /// <param name="currency"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        private static byte[] GenBody(byte code, int summa, string currency, string text)
        {
            // Body layout: 1 byte operation code, 4 bytes amount, 2 bytes currency, then the
            // optional text. That is 7 bytes before the text.
            var lst = new List<byte> { code };
            lst.AddRange(ConvertSumma(summa));
            lst.AddRange(ConvertCurrency(currency));
            // With null or empty text the body is exactly 7 bytes.
            if (!String.IsNullOrEmpty(text))
                lst.AddRange(ConvertText(text));
            return lst.ToArray();
        }


        /// <summary>
        /// Создание пакетов
        /// </summary>
        /// <param name="opType"></param>
        /// <param name="summ"></param>
        /// <param name="currency"></param>
        /// <param name="userParam"></param>
        /// <returns></returns>
        public static byte[] BuildMessage(OperationsTypesEnum opType, int summ, string currency, string userParam = null)
        {
            byte[] body;
            switch (opType)
            {
                // The request codes are 0 for a sale, 4 for a cancel and 1 for a refund, matching
                // BankOperationTypeEnum. They differ from OperationsTypesEnum's own values.
                case OperationsTypesEnum.Sale:
                    body = BuildPayment(summ, currency, userParam);
                    break;
                case OperationsTypesEnum.Cancel:
                    body = BuildCancel(summ, currency, userParam);
                    break;
                case OperationsTypesEnum.Refund:
                    body = BuildReturn(summ, currency, userParam);
                    break;
                case OperationsTypesEnum.GetId:
                    body = BuildGetID();
                    break;
                case OperationsTypesEnum.CloseWorkDay:
                    // Service requests are a fixed 8 bytes. The amount, currency and text are
                    // ignored.
                    body = new byte[] { 0xF0, 0, 0, 0, 0, 0, 0, 0 };
                    break;
                default:
                    throw new ArgumentOutOfRangeException("opType");
            }
            return body;
        }

        private static byte[] BuildGetID()
        {
            return new byte[] { 0xF1, 0, 0, 0, 0, 0, 0, 0 };
        }
    }
}
