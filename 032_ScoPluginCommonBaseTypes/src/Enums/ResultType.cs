namespace ScoPlugin.Common.BaseTypes.Enums
{
    /// <summary>
    /// Тип Результата
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// Результат", выполнен удачно
        /// </summary>
        Successful = 0,

        /// <summary>
        /// Результат", где параметры недостаточны
        /// </summary>
        RequiredParam = 1,

        /// <summary>
        /// Результат", где нужно подождать или проверить состояние еще раз
        /// </summary>
        Wait = 2,
        /// <summary>
        /// Нужен ответ пользователя на вопрос
        /// </summary>
        Question = 3,
        /// <summary>
        /// Результат с ошибкой
        /// </summary>
        Error = 4,
        /// <summary>
        /// Результат - список для выбора
        /// </summary>
        List = 5
    }
}
