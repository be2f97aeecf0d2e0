namespace QuaneRen.Devices.OutputDevices
{
	/// <summary>
	/// Устройство вывода строк (табло, дисплей покупателя).
	/// </summary>
	public interface IOutputDevice : IDevice
	{
		/// <summary>Число строк.</summary>
		int RowCount { get; }

		/// <summary>Длина строки в символах.</summary>
		int RowLength { get; }

		void Clear();

		/// <summary>Сообщение, которое показывается, когда выводить нечего.</summary>
		void SetDefaultMessage(string message);

		void SetDefaultMessage(string message, int row);

		void SetDefaultMessage(string[] messages);

		void ShowMessage(string message);

		void ShowMessage(string message, int row);

		/// <summary>Строки по порядку, с первой.</summary>
		void ShowMessage(string[] messages);
	}
}
