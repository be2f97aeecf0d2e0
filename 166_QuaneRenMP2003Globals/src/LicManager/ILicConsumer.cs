using System.Collections.Generic;

namespace QuaneRen.MP2003.Globals.LicManager
{
	/// <summary>
	/// Потребитель лицензии: плагин, которому для работы нужны лицензионные ключи. Хост
	/// собирает <see cref="RequiredLic"/> всех плагинов, проверяет лицензию и сообщает результат
	/// вызовом <see cref="AllowAll"/> или <see cref="DenyAll"/>.
	/// </summary>
	public interface ILicConsumer
	{
		/// <summary>
		/// Какие лицензионные ключи требуются: код ключа — минимально допустимый тип защиты
		/// (или требуемое количество). null, если ничего не требуется.
		/// </summary>
		Dictionary<int, int> RequiredLic { get; }

		/// <summary>Лицензия недействительна: плагин должен прекратить лицензируемую работу.</summary>
		void DenyAll();

		/// <summary>Лицензия действительна.</summary>
		void AllowAll();
	}
}
