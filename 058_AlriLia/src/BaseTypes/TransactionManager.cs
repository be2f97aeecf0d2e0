/*
 * Keeps the per-transaction state needed to exchange packets with the bank: the 8-byte unique
 * number, a message counter and, for TCP replies, the expected operation type, sum and currency.
 * Outgoing packets take the next counter value from CreateSendMessage, and incoming packets are
 * checked against the last issued counter with CheckCounter and against the stored unique number
 * with CheckUn. CreateReceiveFromTcp rebuilds a TCP reply into the byte layout that ReceiveMessage
 * parses, so replies from both transports go through the same checks. The counter only ever grows,
 * so one instance serves one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlriLia.BaseTypes.UdpMessge;

namespace AlriLia.BaseTypes
{
    /// <summary>
    /// Класс работы с транзакцией
    /// </summary>
    public class TransactionManager
    {
        /// <summary>
        /// Operation the request was sent for; it stays at the default 0 (Sale) when the
        /// single-argument constructor is used.
        /// </summary>
        private BankOperationTypeEnum _sendRequestType;

        /// <summary>
        /// Incremented before each outgoing packet is built, so the first packet carries 1 and the
        /// field holds the number of the last packet created.
        /// </summary>
        private int _counter;
        private byte[] _un;
        /*TCP*/
        private byte[] _summ;
        /// <summary>
        /// _summ and _currency are set only by the four-argument constructor and are copied
        /// unchanged into rebuilt TCP replies.
        /// </summary>
        private byte[] _currency;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="un">Уникальный номер транзакции</param>
        public TransactionManager(byte[] un)
        {
            _un = un;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="un">Уникальный номер транзакции</param>
        /// <param name="type">Тип транзакции</param>
        /// <param name="summ">Сумма</param>
        /// <param name="currency">валюта</param>
        public TransactionManager(byte[] un, byte type, byte[] summ, byte[] currency)
        {
            _un = un;
            _summ = summ;
            _currency = currency;
            // The raw byte is cast without a range check and is later compared with the operation
            // byte at offset 8 of a TCP reply.
            _sendRequestType = (BankOperationTypeEnum)type;
        }

        /// <summary>
        /// Создать пакет для отправки
        /// </summary>
        /// <param name="data">Тело пакета</param>
        /// <returns>Пакет</returns>
        public SendMessage CreateSendMessage(byte[] data = null)
        {
            // The counter goes up before the packet is built, so CheckCounter afterwards expects
            // the reply to carry this same value.
            _counter++;
            return new SendMessage(_counter, _un, data);
        }

        /// <summary>
        /// Создать пинг-пакет для отправки
        /// </summary>
        /// <returns></returns>
        public SendMessage CreatePingMessage()
        {
            // A ping also advances the counter even though the packet itself carries counter 0 and
            // an 8-byte zero unique number, so the next CheckCounter expects the advanced value.
            _counter++;

            return new SendMessage(0, new byte[8]);
        }

        /// <summary>
        /// Создать пакет для получения из данных
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns>Пакет</returns>
        public ReceiveMessage CreateReceiveMessage(byte[] data)
        {
            return new ReceiveMessage(data);
        }

        /// <summary>
        /// Создать пакет для получения из данных полученных из TCP соедиения
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns>Пакет</returns>
        public ReceiveMessage CreateReceiveFromTcp(byte[] data)
        {
            // The TCP reply is read as bytes 0-7 copied as the unique number, byte 8 the operation
            // type, byte 9 the TCP answer type, and optional blocks at bytes 10-21 and 22-40.
            var answer = (BankOperationTypeEnum)data[8];

            var sendType = answer;

            // A reply for a different operation type gives null; for example, a Return reply is
            // rejected while a Sale is expected.
            if (_sendRequestType != sendType)
                return null;

            var tcpAnswerType = (TcpAnswerType)data[9];
            var lstByte = new List<byte>(data.Length + 4);
            // The result follows the ReceiveMessage layout: 4 counter bytes, 1 answer byte, 8
            // unique-number bytes, then data. With a 4-byte sum and a 2-byte currency it is
            // 4+1+8+12+1+1+4+2+19+1 = 53 bytes. Because the counter comes from this manager,
            // CheckCounter on the result matches.
            lstByte.AddRange(BitConverter.GetBytes(Counter));
            // Only TcpAnswerType.Done becomes AnswerType.Done; any other byte becomes Denied.
            if (tcpAnswerType == TcpAnswerType.Done)
                lstByte.Add((byte)AnswerType.Done);
            else
                lstByte.Add((byte)AnswerType.Denied);

            lstByte.AddRange(Extentions.SubArray(data, 0, 8));

            // A reply longer than 10 bytes must hold at least 22, since SubArray copies exactly
            // 12; shorter replies get 12 zero bytes.
            if (data.Length > 10)
            {
                lstByte.AddRange(Extentions.SubArray(data, 10, 12));
            }
            else
            {
                lstByte.AddRange(new byte[12]);
            }
            // This flag byte is 1 only for a successful Reversal reply.
            if (answer == BankOperationTypeEnum.Reversal && tcpAnswerType == TcpAnswerType.Done)
                lstByte.Add((byte)1);
            else
                lstByte.Add((byte)0);

            lstByte.Add((byte)sendType);

            // AddRange throws ArgumentNullException on null, so this path needs the manager built
            // with the four-argument constructor.
            lstByte.AddRange(_summ);
            lstByte.AddRange(_currency);

            // A reply longer than 22 bytes must hold 41 for the 19-byte copy; otherwise 19 zero
            // bytes are written.
            if (data.Length > 22)
            {
                lstByte.AddRange(Extentions.SubArray(data, 22, 19));
            }
            else
            {
                lstByte.AddRange(new byte[19]);
            }
            lstByte.Add((byte)0);

            return CreateReceiveMessage(lstByte.ToArray());
        }


        /// <summary>
        /// Счётчик
        /// </summary>
        public int Counter
        {
            get { return _counter; }
        }

        /// <summary>
        /// Отменяющая операция?
        /// </summary>
        public bool IsCancelOperation
        {
            // True only when the four-argument constructor received type 4, the value of Reversal.
            get { return _sendRequestType == BankOperationTypeEnum.Reversal; }
        }

        /// <summary>
        /// Сравнение счетчиков
        /// </summary>
        /// <param name="message">Сообщение</param>
        /// <returns>Ответ</returns>
        public bool CheckCounter(ReceiveMessage message)
        {
            // The reply is compared with the most recent counter, which may belong to a ping.
            return message.Counter == _counter;
        }

        /// <summary>
        /// Проверка уникального номера транзакции
        /// </summary>
        /// <param name="message">Сообщение</param>
        /// <returns>Ответ</returns>
        public bool CheckUn(ReceiveMessage message)
        {
            return ByteArrayCompare(message.Un, _un);
        }

        /// <summary>
        /// Two nulls count as equal and a null against a non-null as different; otherwise the
        /// lengths and then each byte must match.
        /// </summary>
        static bool ByteArrayCompare(byte[] a1, byte[] a2)
        {
            if (a1 == null)
            {
                if (a2 == null)
                {
                    return true;
                }
                else if (a2 != null)
                {
                    return false;
                }
            }
            else if (a2 == null)
            {
                return false;
            }

            if (a1.Length != a2.Length)
                return false;
            for (int index = 0; index < a1.Length; index++)
                if (a1[index] != a2[index])
                    return false;

            return true;
        }
    }

}
