using System;

namespace DorsaLor.Exceptions
{
    /// <summary>
    /// Исключение, возбуждаемое при выполнении операций с модулем БКС
    /// </summary>
    public class IxterenServiceException : Exception
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="IxterenServiceException"/>
        /// </summary>
        /// <param name="message">Сообщение</param>
        public IxterenServiceException(string message) : base(message)
        {
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="IxterenServiceException"/>
        /// </summary>
        /// <param name="message">Сообщение</param>
        /// <param name="innerException">Вложенное исключение</param>
        public IxterenServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Исключение, возбуждаемое при получении ошибки от внешнего сервиса БКС
    /// </summary>
    public class IxterenRemoteServiceException : IxterenServiceException
    {
        /// <summary>
        /// Код ошибки
        /// </summary>
        public string ErrorCode { get; }

        /// <summary>
        /// Создает экземпляр класса <see cref="IxterenRemoteServiceException"/>
        /// </summary>
        /// <param name="errorCode">Код ошибки</param>
        /// <param name="message">Сообщение</param>
        public IxterenRemoteServiceException(string errorCode, string message) : base(message)
        {
            // Code from the service's error body; it may be null if the body omits it.
            ErrorCode = errorCode;
        }
    }
}
