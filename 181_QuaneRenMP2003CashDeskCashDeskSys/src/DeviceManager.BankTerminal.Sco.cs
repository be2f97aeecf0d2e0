using QuaneRen.Devices.BankTerminals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	public partial class DeviceManager
	{
		/// <summary>
		/// Код ответа команды терминала (первый символ ответа ExecuteUserCommand "код|текст").
		/// </summary>
		public enum TerminalResult
		{
			/// <summary>Предупреждение (ошибка кассы).</summary>
			Warning = '1',
			/// <summary>Сведения (успех).</summary>
			Info = '2',
			/// <summary>Ошибка банка или связи.</summary>
			Error = '3',
			/// <summary>Текст драйвера без перевода в сообщение кассы.</summary>
			NoTranslate = '4'
		}

		public partial class BankTerminal
		{
			/// <summary>Режим операций терминала (оплата, бонусы, QR ...) - режим драйвера.</summary>
			public BankTerminalTransactionMode TransactionMode
			{
				get { return Driver.TransactionMode; }
			}
		}

		public partial class MPBankTerminalManager
		{
			private int executing;

			/// <summary>Терминал выполняет операцию, начатую через менеджер.</summary>
			public bool IsExecuted
			{
				get { return executing > 0; }
			}

			/// <summary>Остановить операцию терминала.</summary>
			public void StopPayment()
			{
				terminal.Driver.Stop();
			}

			/// <summary>Счета карты (остаток сертификата, бонусы).</summary>
			public AccountInfo[] GetAccountsInfo(string cardCode)
			{
				System.Threading.Interlocked.Increment(ref executing);
				try
				{
					return terminal.Driver.GetAccountsInfo(cardCode);
				}
				finally
				{
					System.Threading.Interlocked.Decrement(ref executing);
				}
			}

			/// <summary>Данные виртуального порта терминала (код сертификата, QR).</summary>
			public void VirtualPort(string message)
			{
				terminal.Driver.VirtualPort(message);
			}
		}
	}
}
