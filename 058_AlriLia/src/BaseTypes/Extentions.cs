using System;

namespace AlriLia.BaseTypes
{
    /// <summary>
    /// Методы расширения
    /// </summary>
    public static class Extentions
    {
        /// <summary>
        /// Преобразование строки в массив байт
        /// </summary>
        /// <param name="hexString">Строка</param>
        /// <returns>Массив байт</returns>
        public static byte[] ToByteArray(this string hexString)
        {
            // An odd-length string loses its last character. For example "ABC" becomes one byte.
            var byteArray = new byte[hexString.Length / 2];

            for (int index = 0; index < hexString.Length; index += 2)
            {
                // Each pair of characters is read as one hexadecimal byte. A non-hex character
                // throws FormatException.
                byteArray[index / 2] = Convert.ToByte(hexString.Substring(index, 2), 16);
            }

            return byteArray;
        }

        /// <summary>
        /// Получение массива из массива
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array">Исходный массив</param>
        /// <param name="offset">Смещение</param>
        /// <param name="length">Длина в байтах</param>
        /// <returns></returns>
        public static T[] SubArray<T>(this T[] array, int offset, int length)
        {
            T[] result = new T[length];
            // Throws ArgumentException when offset plus length runs past the end of the source
            // array.
            Array.Copy(array, offset, result, 0, length);
            return result;
        }
    }
}
