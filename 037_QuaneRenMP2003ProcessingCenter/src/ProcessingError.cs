namespace QuaneRen.MP2003.ProcessingCenter
{
	/// <summary>
	/// Коды ошибок соединения с Центром обработки (диапазон ошибок журнала 147001..148999)
	/// </summary>
	public enum ProcessingError
	{
		ProcessingConnectionFailure = 147054,
		RefreshConnectionError = 147055
	}
}
