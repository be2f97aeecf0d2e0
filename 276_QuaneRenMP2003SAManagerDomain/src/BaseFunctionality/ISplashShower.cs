namespace QuaneRen.MP2003.SAManager.Domain.BaseFunctionality
{
	/// <summary>
	/// Заставка окна на время длительной операции домена (импорт клиентов).
	/// </summary>
	public interface ISplashShower
	{
		void Show();
		void Hide();
		void SetText(string text);
	}
}
