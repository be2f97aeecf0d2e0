/*
 * Wraps a getter and setter pair so a nullable value stored elsewhere can be read and written
 * through one object; typed subclasses such as IntRef only fix T. Nothing is cached: HasValue and
 * Value call the getter each time, so both reflect the current backing state, and Value throws
 * when the getter returns null.
 */
using System;

namespace Caldavex.Integration.ClientSDK
{
    /// <summary>
    /// Представляет ссылку на тип <see cref="System.ValueType"/>, допуская значение <see langword="null"/>.
    /// </summary>
    /// <typeparam name="T">Тип ссылки.</typeparam>
    internal abstract class ValueRef<T> where T : struct
    {
        /// <summary>
        /// Returning null from this getter is how the backing code signals that no value is set.
        /// </summary>
        private readonly Func<T?> getValue;
        private readonly Action<T> setValue;

        /// <summary>
        /// Инициализирует новый экземпляр структуры <see cref="ValueRef{T}"/>.
        /// </summary>
        /// <param name="getValue">Дескриптор метода, применяемый для получения значения.</param>
        /// <param name="setValue">Дескриптор метода, применяемый для задания значения.</param>
        protected ValueRef(Func<T?> getValue, Action<T> setValue)
        {
            this.getValue = getValue;
            this.setValue = setValue;
        }

        /// <summary>
        /// Возвращает текущее значение.
        /// </summary>
        /// <value>Текущее значение. Выбрасывает исключение, если значение <see cref="HasValue"/> равно <see langword="false"/>.</value>
        public T Value
        {
            get
            {
                var value = getValue();

                if (!value.HasValue)
                {
                    throw new Exception("Значение не задано");
                }

                return value.Value;
            }

            // The setter takes a plain T, so a value cannot be cleared back to null through this
            // property.
            set
            {
                setValue(value);
            }
        }

        /// <summary>
        /// Возвращает значение, показывающее, определен ли текущий объект <see cref="ValueRef{T}"/> значением.
        /// </summary>
        /// <value><see langword="true"/>, если объект <see cref="ValueRef{T}"/> значением определен; в противоположном случае <see langword="false"/>.</value>
        public bool HasValue
        {
            get { return getValue().HasValue; }
        }
    }
}
