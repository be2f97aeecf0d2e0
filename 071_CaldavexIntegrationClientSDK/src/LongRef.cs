using System;

namespace Caldavex.Integration.ClientSDK
{
    /// <summary>
    /// Представляет ссылку на тип <see cref="long"/>, допуская значение <see langword="null"/>.
    /// </summary>
    internal class LongRef : ValueRef<long>, ILongRef
    {
        /// <summary>
        /// Инициализирует новый экземпляр структуры <see cref="LongRef"/>.
        /// </summary>
        /// <param name="getValue">Дескриптор метода, применяемый для получения значения.</param>
        /// <param name="setValue">Дескриптор метода, применяемый для задания значения.</param>
        public LongRef(Func<long?> getValue, Action<long> setValue)
            : base(getValue, setValue)
        {

        }
    }
}
