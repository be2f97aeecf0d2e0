using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.Domain.Import
{
	/// <summary>
	/// Что программа даёт модулю импорта: окно-владелец диалогов, лицензию модуля и ключ этого
	/// рабочего места для её проверки, приём номеров карт.
	/// </summary>
	public interface IImportEnvironment
	{
		IWin32Window Owner { get; }

		/// <summary>Лицензия модуля (base64), из настроек программы; пусто — нет лицензии.</summary>
		string LicenseValue { get; }

		/// <summary>Ключ рабочего места, с которым сверяется лицензия.</summary>
		string CurrentKey { get; }

		/// <summary>Принимает номера дисконтных карт.</summary>
		void ImportCards(IList<long> cardCodes);
	}
}
