using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	/// <summary>
	/// Результат проверки новых данных: есть ли они; обработчик может запретить их прием.
	/// </summary>
	[Serializable]
	public class NewDataEventArgs : EventArgs
	{
		private readonly bool isNewData;
		private bool cancel;

		public NewDataEventArgs(bool isNewData)
		{
			this.isNewData = isNewData;
		}

		/// <summary>Есть новые данные</summary>
		public bool IsNewData
		{
			get { return isNewData; }
		}

		/// <summary>Не принимать данные в этом цикле</summary>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
	}

	public delegate void NewDataCheckedEventHandler(object sender, NewDataEventArgs args);

	/// <summary>
	/// Окончание приема данных.
	/// </summary>
	[Serializable]
	public class EndReceiveDataEventArgs : EventArgs
	{
		private readonly bool isSuccessful;

		public EndReceiveDataEventArgs(bool isSuccessful)
		{
			this.isSuccessful = isSuccessful;
		}

		/// <summary>Прием прошел без ошибок</summary>
		public bool IsSuccessful
		{
			get { return isSuccessful; }
		}
	}

	public delegate void EndRecieveDataEventHandler(object sender, EndReceiveDataEventArgs args);

	/// <summary>
	/// Запрос на начало цикла обмена: обработчик может отложить цикл.
	/// </summary>
	[Serializable]
	public class StartCycleRequestEventArgs : EventArgs
	{
		private bool cancel;

		/// <summary>Отложить цикл</summary>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
	}

	public delegate void StartCycleRequestEventHandler(object sender, StartCycleRequestEventArgs args);

	/// <summary>
	/// Окончание цикла обмена.
	/// </summary>
	[Serializable]
	public class EndCycleEventArgs : EventArgs
	{
		private readonly bool isSuccessful;

		public EndCycleEventArgs(bool isSuccessful)
		{
			this.isSuccessful = isSuccessful;
		}

		/// <summary>Цикл прошел без ошибок</summary>
		public bool IsSuccessful
		{
			get { return isSuccessful; }
		}
	}

	public delegate void EndCycleEventHandler(object sender, EndCycleEventArgs args);

	/// <summary>
	/// Справочник обновлен: записано numRecords записей.
	/// </summary>
	[Serializable]
	public class DirUpdatedEventArgs : EventArgs
	{
		private readonly string dirName;
		private readonly int numRecords;

		public DirUpdatedEventArgs(string dirName, int numRecords)
		{
			this.dirName = dirName;
			this.numRecords = numRecords;
		}

		/// <summary>Имя справочника</summary>
		public string DirName
		{
			get { return dirName; }
		}

		/// <summary>Число записанных записей</summary>
		public int NumRecords
		{
			get { return numRecords; }
		}
	}

	public delegate void DirUpdatedEventHandler(object sender, DirUpdatedEventArgs args);

	/// <summary>
	/// Запрос разрешения выполнить команду выгрузки: обработчик может отказать.
	/// </summary>
	[Serializable]
	public class QueryCommandEventArgs : EventArgs
	{
		private bool cancel;

		/// <summary>Не выполнять команду в этом цикле</summary>
		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
	}

	public delegate void QueryCommandEventHandler(object sender, QueryCommandEventArgs args);

	/// <summary>
	/// Сервер данных сообщил о лицензии клиента.
	/// </summary>
	[Serializable]
	public class LicUpdatedEventArgs : EventArgs
	{
		/// <summary>Что изменилось</summary>
		public enum UpdateType
		{
			/// <summary>Пришел список лицензий по модулям (LicInfoList)</summary>
			UseList,
			/// <summary>Сменилась лицензия сервера</summary>
			ChangeServerLic,
			/// <summary>Меняется число лицензированных подключений</summary>
			LicNumConnIsBeingChanged,
			/// <summary>Сервер ответил исключением</summary>
			ExceptionReceived,
		}

		private readonly UpdateType licUpdateType;
		private readonly List<KeyValuePair<int, bool>> licInfoList;

		public LicUpdatedEventArgs(UpdateType licUpdateType)
		{
			this.licUpdateType = licUpdateType;
		}

		/// <summary>
		/// Список лицензий: номер модуля и лицензирован ли он.
		/// </summary>
		public LicUpdatedEventArgs(List<KeyValuePair<int, bool>> licInfoList)
		{
			this.licUpdateType = UpdateType.UseList;
			this.licInfoList = licInfoList;
		}

		public UpdateType LicUpdateType
		{
			get { return licUpdateType; }
		}

		public List<KeyValuePair<int, bool>> LicInfoList
		{
			get { return licInfoList; }
		}
	}

	public delegate void LicUpdatedEventHandler(object sender, LicUpdatedEventArgs args);
}
