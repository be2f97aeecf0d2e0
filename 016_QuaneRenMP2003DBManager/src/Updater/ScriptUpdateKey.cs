using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DBManager.Updater
{
	/// <summary>
	/// Ключ элемента коллекции скриптов обновления.
	/// </summary>
	public struct ScriptUpdateKey
	{
		/// <summary>
		/// Тип СУБД.
		/// </summary>
		public DBType dbType;

		/// <summary>
		/// Версия базы, для которой предназначен скрипт обновления.
		/// Если скрипт может выполняться для любой версии базы, 
		/// в данном случае он равен null.
		/// </summary>
		public BaseVersion dbVersion;

		/// <summary>
		/// Тип системы.
		/// </summary>
		public SystemType systemType;
	}
}
