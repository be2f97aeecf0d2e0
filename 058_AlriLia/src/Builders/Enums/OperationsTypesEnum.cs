namespace AlriLia.Builders.Enums
{
    /// <summary>
    /// Типы сообщений
    /// </summary>
    enum OperationsTypesEnum
    {
        /// <summary>
        /// Списание
        /// </summary>
        Sale = 0,

        /// <summary>
        /// Отмена операции
        /// </summary>
        Cancel = 1,

        /// <summary>
        /// Возврат
        /// </summary>
        Refund = 2,

        /// <summary>
        /// Получить ID
        /// </summary>
        GetId = 3,

        /// <summary>
        /// Закрыть операционный день
        /// </summary>
        CloseWorkDay = 4
    }
}
