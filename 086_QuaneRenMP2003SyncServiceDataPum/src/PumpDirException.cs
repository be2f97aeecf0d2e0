using System;
using System.Runtime.Serialization;

using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.DataPump
{
    /// <summary>
    /// Базовый класс для исключений, ассоциированных 
    /// с сервисом передачи данных обработчикам.
    /// </summary>
    [Serializable]
    public class PumpDirException : MPException
    {
        #region Конструкторы
        /// <summary>
        /// Базовый конструктор.
        /// <seealso cref="System.Runtime.Serialization.SerializationInfo"/>
        /// <seealso cref="System.Runtime.Serialization.StreamingContext"/>
        /// </summary>
        /// <param name="si">Объект, хранящий сериализованные данные объекта</param>
        /// <param name="ctx">Контекст источника и назначения потока</param>
        public PumpDirException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) { }
        /// <summary>
        /// Базовый конструктор. Инициализирует новый экземпляр PumpDirException,
        /// устанавливает для свойства Message значение по умолчанию и задает для 
        /// свойства InnerException значение пустой ссылки (Nothing в Visual Basic).
        /// </summary>
        public PumpDirException() { }
        /// <summary>
        /// Инициализирует новый экземпляр PumpDirException указанным сообщением 
        /// об ошибке и задает для свойства InnerException значение пустой ссылки 
        /// (Nothing в Visual Basic).
        /// </summary>
        /// <param name="message">
        /// Сообщение об ошибке, которое объясняет причину исключения.
        /// </param>
        public PumpDirException(string message) : base(message) { }
        /// <summary>
        /// Инициализация нового экземпляра PumpDirException указанным сообщением 
        /// об ошибке и ссылкой на внутреннее исключение, в результате которой возникло 
        /// текущее исключение.
        /// </summary>
        /// <param name="message">
        /// Сообщение об ошибке, которое объясняет причину исключения.
        /// </param>
        /// <param name="innerException">
        /// Исключение, вызвавшее текущее исключение, или пустая ссылка 
        /// (Nothing в Visual Basic), если внутреннее исключение не задано.
        /// </param>
        public PumpDirException(string message, Exception innerException) :
            base(message, innerException) { }
        #endregion

    }
}
