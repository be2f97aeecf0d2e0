namespace QuaneRen.MP2003.Globals.CashDesk
{
	/// <summary>
	/// Имя строки ресурса, которой менеджер подписывает функцию быстрой клавиши (группу клавиш в окне
	/// профиля кассы): имя члена FastKeys.
	/// </summary>
	public static class FastKeysResourceName
	{
		extension(FastKeys fastKey)
		{
			public string ResourceName
			{
				get { return fastKey.ToString(); }
			}
		}
	}
}
