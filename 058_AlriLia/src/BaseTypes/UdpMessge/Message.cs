namespace AlriLia.BaseTypes.UdpMessge
{
    /// <summary>
    /// Base for the packets exchanged with the bank: counter, UN and data.
    /// </summary>
    public abstract class Message
    {
        /// <summary>
        /// Уникальный номер транзакции
        /// </summary>
        public byte[] Un { get; set; }

        /// <summary>
        /// Счётчик
        /// </summary>
        public int Counter { get; set; }

        /// <summary>
        /// Данные
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Получить байты из данных пакета
        /// </summary>
        /// <returns>Массив байт из данных</returns>
        public abstract byte[] GetBytes();

    }
}
