namespace AlriLia.BaseTypes
{
    /// <summary>
    /// Тип ответа
    /// </summary>
    public enum AnswerType : byte
    {
        /// <summary>
        /// Отказ
        /// </summary>
        Denied = 0,
        /// <summary>
        /// Выполняется
        /// </summary>
        InProgress = 1,
        /// <summary>
        /// Выполнено
        /// </summary>
        Done = 2,
        /// <summary>
        /// Нет ответа
        /// </summary>
        Busy = 3,
    }

    /// <summary>
    /// Тип ответа для TCP
    /// </summary>
    public enum TcpAnswerType : byte
    {
        /// <summary>
        /// Отказ
        /// </summary>
        Denied = 0,
        /// <summary>
        /// Выполнено
        /// </summary>
        Done = 1,
    }

    /// <summary>
    /// Результат выполнения операции
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// Успешно
        /// </summary>
        Success,
        /// <summary>
        /// Ошибка
        /// </summary>
        Error
    }

    /// <summary>
    /// Тип операции
    /// </summary>
    public enum BankOperationTypeEnum
    {
        /// <summary>
        /// Списание
        /// </summary>
        Sale = 0,
        /// <summary>
        /// Отмена
        /// </summary>
        Reversal = 4,
        /// <summary>
        ///  Возврат
        /// </summary>
        Return = 1,
        /// <summary>
        /// Закрыть операционный день
        /// </summary>
        CloseWorkDay = 5
    }
    
    /// <summary>
    /// Тип отчета
    /// </summary>
    public enum ReportType
    {
        /// <summary>
        /// показывает максимально коротокое сообщение об операции
        /// </summary>
        ShortReport = 1,

        /// <summary>
        /// печатает все операции с момента последнего закрытия 
        /// смены с сокращенной информацией о каждой операции.
        /// </summary>
        OperationRegister = 2,

        /// <summary>
        /// печатает все операции с момента последнего закрытия 
        /// смены с полной информацией о каждой операции.
        /// </summary>
        FullReport = 3
    }
}
