using QuaneRen.Devices.BankTerminals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	public partial class DeviceManager
	{
		/// <summary>
		/// Отчёт кассы на основном принтере.
		/// </summary>
		public enum ReportType
		{
			/// <summary>X-отчёт (без гашения).</summary>
			X,
			XReport = X,
			/// <summary>Z-отчёт (закрытие смены).</summary>
			Z,
			ZReport = Z
		}

		public partial class BankTerminal
		{
			/// <summary>Режим терминала (из настроек его драйвера).</summary>
			public BankTerminalTransactionMode TransactionMode
			{
				get { return Driver.TransactionMode; }
			}
		}

		public partial class MPBankTerminalManager
		{
			/// <summary>Данные для терминала, которые он ждёт во время операции (код QR, сертификата).</summary>
			public void VirtualPort(string message)
			{
				terminal.Driver.VirtualPort(message);
			}

			/// <summary>Прерывает операцию терминала.</summary>
			public void StopPayment()
			{
				terminal.Driver.Stop();
			}

			/// <summary>Счета карты (сертификата) cardCode и их остатки.</summary>
			public AccountInfo[] GetAccountsInfo(string cardCode)
			{
				return terminal.Driver.GetAccountsInfo(cardCode);
			}
		}
	}
}
