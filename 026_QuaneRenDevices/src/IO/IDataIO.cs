namespace QuaneRen.Devices.IO
{
	/// <summary>
	/// Канал обмена пакетами: запрос записывается целиком, ответ читается целиком.
	/// </summary>
	public interface IDataIO
	{
		void Open();

		void Close();

		/// <summary>Сбрасывает непрочитанные данные.</summary>
		void Reset();

		void Write(byte[] data);

		/// <summary>Ответ: байты, пришедшие до паузы; пустой массив - ответа нет.</summary>
		byte[] Read();
	}
}
