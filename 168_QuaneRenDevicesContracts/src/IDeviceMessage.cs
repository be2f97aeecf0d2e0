namespace QuaneRen.Devices
{
	/// <summary>
	/// Устройство ввода, передающее строки (коды карт, штрихкоды, ввод с клавиатуры).
	/// </summary>
	public interface IDeviceMessage
	{
		/// <summary>
		/// Символ с клавиатуры для устройств, подключенных через нее. true - символ принят
		/// устройством и дальше не обрабатывается.
		/// </summary>
		bool OnKeyDown(char symbol);

		/// <summary>Опрос устройства: пришедшие строки выдаются событием StringDataInputed.</summary>
		void CheckMessage();

		/// <summary>Сброс накопленных данных.</summary>
		void ClearMessage();

		event StringDataInputedEventHandler StringDataInputed;
	}
}
