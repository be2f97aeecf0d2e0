using System;

namespace Caldavex.Integration.ClientSDK
{
    /// <summary>
    /// Представляет ссылку на тип <see cref="decimal"/>, допуская значение <see langword="null"/>.
    /// </summary>
    internal class DecimalRef : ValueRef<decimal>, IDecimalRef
    {
        /// <summary>
        /// Инициализирует новый экземпляр структуры <see cref="DecimalRef"/>.
        /// </summary>
        /// <param name="getValue">Дескриптор метода, применяемый для получения значения.</param>
        /// <param name="setValue">Дескриптор метода, применяемый для задания значения.</param>
        public DecimalRef(Func<decimal?> getValue, Action<decimal> setValue)
            : base(getValue, setValue)
        {

        }
    }
}
