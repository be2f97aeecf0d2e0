using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DBManager.Updater
{
	/// <summary>
	/// Значение элемента коллекции скриптов обновления.
	/// </summary> 
	public struct ScriptSchemaVal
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

		/// <summary>
		/// Текст скрипта обновления.
		/// </summary>
		public string script;
	}
}
