using System;

namespace Caldavex.Integration.ClientSDK
{
    /// <summary>
    /// Представляет ссылку на тип <see cref="int"/>, допуская значение <see langword="null"/>.
    /// </summary>
    internal class IntRef : ValueRef<int>, IIntRef
    {
        /// <summary>
        /// Инициализирует новый экземпляр структуры <see cref="IntRef"/>.
        /// </summary>
        /// <param name="getValue">Дескриптор метода, применяемый для получения значения.</param>
        /// <param name="setValue">Дескриптор метода, применяемый для задания значения.</param>
        public IntRef(Func<int?> getValue, Action<int> setValue)
            : base(getValue, setValue)
        {

        }
    }
}
