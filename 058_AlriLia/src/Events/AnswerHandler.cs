namespace AlriLia.Events
{
    /// <summary>
    /// Тип действия ответа
    /// </summary>
    public enum AnswerActionType : byte
    {
        /// <summary>
        /// Начато выполнение задания
        /// </summary>
        Start = 0,

        /// <summary>
        /// Отказано
        /// </summary>
        Denied = 1,

        /// <summary>
        /// В процессе выполнения
        /// </summary>
        InProgress = 2,

        /// <summary>
        /// Выполнено
        /// </summary>
        Done = 3,

        /// <summary>
        /// Занято
        /// </summary>
        Busy = 4,

        /// <summary>
        /// Превышение времени ожидания
        /// </summary>
        TimeOut = 5,

        /// <summary>
        /// Ошибка счётчика
        /// </summary>
        CounterError = 6
    }

    /// <summary>
    /// Обработчик ответа от сервера
    /// </summary>
    /// <param name="type">Тип действия</param>
    /// <param name="messageNumber">Номер сообщения</param>
    public delegate void AnswerHandler(AnswerActionType type, int? messageNumber = null);
}
