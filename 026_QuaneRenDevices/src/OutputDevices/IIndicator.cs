using System.Drawing;

namespace QuaneRen.Devices.OutputDevices
{
	/// <summary>
	/// Индикатор (дисплей) покупателя кассы, возможно с дополнительным графическим дисплеем.
	/// </summary>
	public interface IIndicator : IOutputDevice
	{
		/// <summary>Есть дополнительный (графический) дисплей.</summary>
		bool IsAddDisplay { get; }

		void ShowAddDisplayMessage(Image image, string message);

		/// <summary>Показывает QR-код qr с сообщением.</summary>
		void ShowAddDisplayQr(string qr, string message);

		void ShowAddDisplayReceipt(ReceiptInfo receiptInfo);

		void CloseAddDisplayMessage();
	}
}
