namespace QuaneRen.MP2003.DBManager.Updater
{
	/// <summary>
	/// Тип скрипта обновления.
	/// </summary>
	public enum ScriptType
	{
		/// <summary>
		/// Values start at 1, so a default zero ScriptType matches neither member.
		/// </summary>
		SQLScript = 1,
		DLLScript = 2
	}
}
