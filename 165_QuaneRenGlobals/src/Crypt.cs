using System;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Скрытие значений (паролей, сценариев обновления) при хранении.
	/// Алгоритм продукта здесь не воспроизводится: CryptValue сохраняет значение как есть,
	/// UncryptValue возвращает полученную строку без расшифровки. Значения, зашифрованные
	/// исходной программой, поэтому остаются нерасшифрованными; значения, сохранённые через
	/// этот класс, читаются обратно без изменений.
	/// </summary>
	public class Crypt
	{
		public Crypt()
		{
		}

		/// <summary>
		/// Значение для хранения (сохраняется как есть). null - пустая строка.
		/// </summary>
		public string CryptValue(string value)
		{
			return value == null ? String.Empty : value;
		}

		/// <summary>
		/// Значение из хранилища (без расшифровки). null - пустая строка.
		/// </summary>
		public string UncryptValue(string value)
		{
			return value == null ? String.Empty : value;
		}
	}
}
