namespace QuaneRen.MP2003.DBManager.Updater
{
	/// <summary>
	/// Цель применения скрипта.
	/// </summary>
	public enum ScriptTargetType
	{
		/// <summary>
		/// Используется при первоначальном создании базы.
		/// </summary>
		DBCreate,

		/// <summary>
		/// Используется при обновлении базы.
		/// </summary>
		DBUpdate
	}
}
