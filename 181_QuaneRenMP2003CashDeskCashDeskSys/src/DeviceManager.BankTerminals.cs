using System;
using System.Collections.Generic;
using System.Text;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	public partial class DeviceManager
	{
		/// <summary>
		/// Банковский терминал профиля: устройство и его открытый драйвер.
		/// </summary>
		public partial class BankTerminal
		{
			internal BankTerminal(CashProfile.Device device, IBankTerminal driver)
			{
				Device = device;
				Driver = driver;
			}

			public CashProfile.Device Device { get; private set; }

			public IBankTerminal Driver { get; private set; }
		}

		/// <summary>
		/// Работа с одним терминалом, взятым у BankTerminalHolder: команды кассира (отчёты, сверка).
		/// Слипы, которые драйвер печатает во время команды, печатаются на основном принтере.
		/// </summary>
		public partial class MPBankTerminalManager
		{
			/// <summary>Команды кассира: номер - команда драйвера (IBankTerminal.ExecuteUserCommand).</summary>
			public enum UserCommand
			{
				ShortReport = 1,
				CompleteReport = 2,
				TestingConnection = 3,
				ClosingShiftWithoutControl = 4,
				LastReportCopy = 5,
				BalanceOfAn = 6
			}

			private readonly BankTerminal terminal;
			private readonly PrinterManager printers;

			internal MPBankTerminalManager(BankTerminal terminal, PrinterManager printers)
			{
				this.terminal = terminal;
				this.printers = printers;
			}

			public BankTerminal BankTerminal
			{
				get { return terminal; }
			}

			/// <summary>
			/// Команда драйвера commandId. Ответ - "код|текст" для кассира: 2 - сведения, 1 - предупреждение,
			/// 3 - ошибка (драйвер отвечает 0 - успех, 1 - ошибка кассы, 2 - ошибка банка или связи);
			/// драйвер ничего не ответил, но напечатал отчёт - "2|" и текст отчёта; пусто - сообщать нечего.
			/// </summary>
			public object ExecuteUserCommand(int commandId, object commandData)
			{
				List<string> slips = new List<string>();
				PrintMessageEventHandler collect = delegate(object sender, MessageEventArgs e) { slips.Add(e.Message); };
				terminal.Driver.PrintMessage += collect;
				object result;
				try
				{
					result = terminal.Driver.ExecuteUserCommand(commandId, commandData);
				}
				finally
				{
					terminal.Driver.PrintMessage -= collect;
				}
				PrintSlips(slips);

				string answer = result as string;
				if (result != null && answer == null)
				{
					return result;
				}
				if (!string.IsNullOrEmpty(answer) && answer.Length > 1 && answer[1] == '|')
				{
					char code = answer[0] == '0' ? '2' : (answer[0] == '1' ? '1' : '3');
					return code + "|" + answer.Substring(2);
				}
				if (!string.IsNullOrEmpty(answer))
				{
					return "2|" + answer;
				}
				if (slips.Count > 0)
				{
					// строки слипа кончаются 0x1A (002): кассиру - переводы строк
					return "2|" + string.Join(Environment.NewLine, slips.ConvertAll<string>(delegate(string slip) { return slip.TrimEnd('\x1A').Replace("\x1A", Environment.NewLine); }).ToArray());
				}
				return answer;
			}

			/// <summary>
			/// Операция терминала на сумму summa в валюте currencyCode (paymentParameters - исходная операция для
			/// отмены); слипы, которые драйвер напечатал, - на основном принтере. Отказ - исключение драйвера.
			/// </summary>
			public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, int currencyCode)
			{
				List<string> slips = new List<string>();
				PrintMessageEventHandler collect = delegate(object sender, MessageEventArgs e) { slips.Add(e.Message); };
				terminal.Driver.PrintMessage += collect;
				try
				{
					return terminal.Driver.ExecuteTransaction(summa, paymentParameters, transactionType, new TransactionInfoParameter[0],
						summa.DecimalAmount / 100, currencyCode, 2);
				}
				finally
				{
					terminal.Driver.PrintMessage -= collect;
					PrintSlips(slips);
				}
			}

			/// <summary>Первый из видов операции, который терминал выполняет (драйверы называют оплату по-разному).</summary>
			public TransactionType FirstSupported(params TransactionType[] types)
			{
				foreach (TransactionType type in types)
				{
					if (terminal.Driver.CanExecuteTransaction(type))
					{
						return type;
					}
				}
				return types[0];
			}

			/// <summary>Слипы - текстовым документом основного принтера; принтера нет - только журнал.</summary>
			private void PrintSlips(List<string> slips)
			{
				if (slips.Count == 0)
				{
					return;
				}
				try
				{
					IFiscalPrinter printer = printers.PrimaryPrinter;
					foreach (string slip in slips)
					{
						printer.BeginTextDoc();
						// строки слипа кончаются переводом строки или 0x1A (002)
						foreach (string line in slip.Replace("\r\n", "\n").TrimEnd('\x1A').Split('\n', '\x1A'))
						{
							printer.PrintTextLine(line);
						}
						printer.EndReceipt();
					}
				}
				catch (Exception ex)
				{
					Log.Write(ex, this);
				}
			}
		}

		/// <summary>
		/// Банковские терминалы профиля. Терминал выполняет одну операцию: менеджер, взятый
		/// GetBankTerminalManager, возвращают FreeBankTerminalManager.
		/// </summary>
		public class BankTerminalsHolder
		{
			private readonly List<BankTerminal> terminals = new List<BankTerminal>();
			private readonly List<BankTerminal> busy = new List<BankTerminal>();
			private readonly PrinterManager printers;

			internal BankTerminalsHolder(PrinterManager printers)
			{
				this.printers = printers;
			}

			internal void Add(BankTerminal terminal)
			{
				lock (terminals)
				{
					terminals.Add(terminal);
				}
			}

			internal void Clear()
			{
				lock (terminals)
				{
					terminals.Clear();
					busy.Clear();
				}
			}

			public BankTerminal[] BankTerminals
			{
				get
				{
					lock (terminals)
					{
						return terminals.ToArray();
					}
				}
			}

			/// <summary>
			/// Менеджер терминала terminal; терминал занят другой операцией - MPCashDeskException, null - null.
			/// </summary>
			public MPBankTerminalManager GetBankTerminalManager(BankTerminal terminal)
			{
				if (terminal == null)
				{
					return null;
				}
				lock (terminals)
				{
					if (busy.Contains(terminal))
					{
						throw new MPCashDeskException("Банковский терминал " + terminal.Device.DeviceFriendlyName + " занят.");
					}
					busy.Add(terminal);
				}
				return new MPBankTerminalManager(terminal, printers);
			}

			public void FreeBankTerminalManager(MPBankTerminalManager manager)
			{
				if (manager == null)
				{
					return;
				}
				lock (terminals)
				{
					busy.Remove(manager.BankTerminal);
				}
			}
		}

		private BankTerminalsHolder bankTerminalHolder;

		/// <summary>Банковские терминалы профиля.</summary>
		public BankTerminalsHolder BankTerminalHolder
		{
			get
			{
				if (bankTerminalHolder == null)
				{
					bankTerminalHolder = new BankTerminalsHolder(printManager);
				}
				return bankTerminalHolder;
			}
		}

		/// <summary>
		/// Открытый терминал привязывается к кассе (место продаж, касса, её базовая валюта, номер устройства) и
		/// входит в BankTerminalHolder: драйверы сравнивают с валютой Init валюту оплаты.
		/// </summary>
		private void InitBankTerminal(CashProfile profile, CashProfile.Device device, IDevice driver)
		{
			IBankTerminal terminal = driver as IBankTerminal;
			if (terminal == null)
			{
				return;
			}
			terminal.Init(profile.SareaId, profile.CashDeskId, Domain.CashDeskDomainService.GetUniqueInstance().BaseCurrencyId, device.IdDevice);
			BankTerminalHolder.Add(new BankTerminal(device, terminal));
		}
	}
}
