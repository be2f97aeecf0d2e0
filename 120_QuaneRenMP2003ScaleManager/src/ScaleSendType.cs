namespace QuaneRen.MP2003.ScaleManager
{
	/// <summary>
	/// Способ загрузки товаров в весы (SCALEMGRCONFIG, по имени): автоматически после каждого
	/// разбора или только по команде. Full (нет значения) - автоматическая загрузка.
	/// </summary>
	public enum ScaleSendType
	{
		AutoSend = 0,
		ManualSend = 1,
		Full = AutoSend,
		Manual = ManualSend
	}
}
