namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm
{
	/// <summary>
	/// Главная форма кассы: заставка запуска, разделы профиля, выход.
	/// </summary>
	public interface IMainFormPresenter : IGuiPresenter
	{
		/// <summary>
		/// Показывает заставку запуска.
		/// </summary>
		void ShowSplash();

		void HideSplash();

		/// <summary>
		/// Текст шага запуска на заставке.
		/// </summary>
		void SetSplashText(string text);

		/// <summary>
		/// Показывает text на заставке и ждёт нажатия клавиши не дольше timeout мс; '\0', если клавишу не нажали.
		/// </summary>
		char GetSplashPressedChar(string text, int timeout);

		/// <summary>
		/// Строит главную форму: разделы (MenuControllers), кассир, состояние рабочего дня.
		/// </summary>
		void InitMainForm();

		/// <summary>
		/// Закрывает главную форму (программа завершается или перезапускается); shotDownComp - выключить компьютер.
		/// </summary>
		void Exit(bool shotDownComp);
	}
}
