using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DBManager.Updater
{
	/// <summary>
	/// Ключ элемента коллекции скриптов обновления.
	/// </summary>
	public struct ScriptSchemaKey
	{
		/// <summary>
		/// Тип СУБД.
		/// </summary>
		public DBType dbType;

		/// <summary>
		/// Порядок скрипта схемы в общем потоке скриптов обновления.
		/// </summary>
		public int scriptOrder;

		/// <summary>
		/// Тип системы.
		/// </summary>
		public SystemType systemType;
	}
}
