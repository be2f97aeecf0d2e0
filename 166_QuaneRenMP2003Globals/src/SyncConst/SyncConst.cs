namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Имена таблиц и полей базы данных, общие для всех частей системы.
	/// Каждая таблица описана вложенным классом (файлы этой папки): TableName и имена полей.
	/// </summary>
	public static partial class SyncConst
	{
		/// <summary>
		/// Поле признака удаления записи, есть в каждой синхронизируемой таблице.
		/// </summary>
		public const string DelFlagField = "DELFLAG";

		/// <summary>
		/// Поле номера изменения записи, есть в каждой синхронизируемой таблице.
		/// </summary>
		public const string UpdateNumField = "UPDATENUM";

		/// <summary>
		/// Источник данных выгрузки (поле SOURCETYPE таблицы DATAPUMPDIRS): бэк-офис.
		/// </summary>
		public const int SysBack = 0;

		/// <summary>
		/// Источник данных выгрузки (поле SOURCETYPE таблицы DATAPUMPDIRS): менеджер торговой площадки.
		/// </summary>
		public const int SysSAreaMgr = 1;

		/// <summary>
		/// Код профиля выгрузки, настройки которого правит пользователь (поле PROFILEID таблицы DATAPUMPCONFIG).
		/// </summary>
		public const int UserSyncProfileID = 1;
	}
}
