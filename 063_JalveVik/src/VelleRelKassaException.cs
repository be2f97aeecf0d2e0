using JalveVik.Model.Enum;
using System;

namespace JalveVik
{
    /// <summary>
    /// Исключение во время работы с сервисом
    /// </summary>
    public class VelleRelKassaException : Exception
    {
        public VelleRelKassaException(string message) : base(message)
        {
            ExceptionType = ExceptionType.Unknown;
        }

        public VelleRelKassaException(ExceptionType exceptionType, string message) : base(message)
        {
            ExceptionType = exceptionType;
        }

        /// <summary>
        /// Тип ошибки
        /// </summary>
        public ExceptionType ExceptionType { get; private set; }
    }
}
