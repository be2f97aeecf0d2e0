using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.CashDesk.Globals.UserInterface
{
	/// <summary>
	/// Пользовательский интерфейс кассы. Лаунчер находит его среди *.dll своей папки
	/// по имени GUIName из профиля.
	/// </summary>
	public interface IUserInterface
	{
		/// <summary>Имя интерфейса (его называет локальный профиль).</summary>
		string GUIName { get; }

		/// <summary>Кассир закрыл интерфейс.</summary>
		event GUIClosedEventHandler GUIClosed;

		/// <summary>Кассир вызвал настройки.</summary>
		event SetSettingsEventHandler SetSettings;

		/// <summary>Подготовка: устройства, база, домен.</summary>
		void InitGUI();

		/// <summary>Начало работы.</summary>
		void Start();

		/// <summary>Главное окно интерфейса.</summary>
		Form MainGUIForm { get; }

		/// <summary>Состояние синхронизации данных.</summary>
		void SetDataSyncInfo(DataSyncInfo info);

		/// <summary>Связь фискального регистратора с сервером СКНО.</summary>
		void SetSknoSyncInfo(bool isConnected);
	}
}
