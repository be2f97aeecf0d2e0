using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Оплата банковской картой через терминал профиля (подсистема Pinpad): операция терминала в базовой валюте кассы,
	/// её слип - на основном принтере, её данные (ACode, RCode, номер карты) - у оплаты; отказ оставляет чек
	/// неоплаченным. Отмена оплаты картой отменяет операцию на терминале. Терминал процессингового центра (053) платит
	/// со счёта карты клиента чека (бонусный или депозитный режим).
	/// </summary>
	public partial class Receipt
	{
		/// <summary>Терминал банковских карт профиля (первый в подсистеме Pinpad; нет - null).</summary>
		private DeviceManager.BankTerminal CardTerminal(DeviceManager devices)
		{
			CashProfile.Device[] pinpads = CurrentCashProfile.Subsystems.GetDevices(Const.Subsystems.Pinpad);
			foreach (DeviceManager.BankTerminal terminal in devices.BankTerminalHolder.BankTerminals)
			{
				if (Array.IndexOf(pinpads, terminal.Device) >= 0)
				{
					return terminal;
				}
			}
			return null;
		}

		private DeviceManager Devices
		{
			get { return domainCommon != null && domainCommon.DeviceManager != null ? domainCommon.DeviceManager : DeviceManager.GetUniqueInstance(); }
		}

		/// <summary>Номера устройств терминалов бонусных/подарочных карт и сертификатов (как у ScoPlugin DomainCommon).</summary>
		public const int BonusTerminalDeviceId = 3;
		public const int CertificateTerminalDeviceId = 6;

		/// <summary>Терминал профиля с номером устройства deviceId (нет - null).</summary>
		private static DeviceManager.BankTerminal TerminalById(DeviceManager devices, int deviceId)
		{
			foreach (DeviceManager.BankTerminal terminal in devices.BankTerminalHolder.BankTerminals)
			{
				if (terminal.Device.IdDevice == deviceId)
				{
					return terminal;
				}
			}
			return null;
		}

		/// <summary>Терминал, которым проведена оплата (для её отмены).</summary>
		private readonly Dictionary<PaymentData, DeviceManager.BankTerminal> paymentTerminals = new Dictionary<PaymentData, DeviceManager.BankTerminal>();

		/// <summary>
		/// Оплата картой на сумму sum (не больше остатка). Терминала нет, операция отклонена или отменена - сообщение
		/// и false, оплаты нет.
		/// </summary>
		public bool BankCardPayment(Money sum)
		{
			return TerminalPayment(sum, CardTerminal(Devices), CashDeskPaymentType.Card, null);
		}

		/// <summary>
		/// Оплата бонусной или подарочной картой (046, 070) терминалом устройства 3: бонусы карты клиента чека
		/// (code - null) или подарочная карта с номером code (данные виртуального порта, когда терминал их ждёт).
		/// </summary>
		public bool BonusCardPayment(Money sum, string code)
		{
			return TerminalPayment(sum, TerminalById(Devices, BonusTerminalDeviceId), CashDeskPaymentType.BONUSCARD, code);
		}

		/// <summary>
		/// Оплата сертификатом с номером code (040, 052) терминалом устройства 6: номер - первый доп. параметр
		/// операции (040) или данные виртуального порта, когда терминал их ждёт (052).
		/// </summary>
		public bool CertificatePayment(Money sum, string code)
		{
			return TerminalPayment(sum, TerminalById(Devices, CertificateTerminalDeviceId), CashDeskPaymentType.Certificate, code);
		}

		private bool TerminalPayment(Money sum, DeviceManager.BankTerminal terminal, CashDeskPaymentType paymentType, string code)
		{
			if (!IsOpen || receiptItems.Count == 0)
			{
				return Error(CashDeskStings.GetString(CashDeskStings.ReceiptIsEmpty), true);
			}
			if (sum <= new Money(0) || sum > RestSum)
			{
				return Error("Сумма оплаты картой должна быть больше нуля и не больше остатка " + RestSum + ".", true);
			}
			DeviceManager devices = Devices;
			if (terminal == null)
			{
				return Error("Банковский терминал не подключен.", true);
			}
			// режим оплаты до операции терминала: смена открыта (ею пользуются сертификаты 052), покупка рассчитана (070)
			if (!StartPayment())
			{
				return false;
			}
			PaymentParameters paid;
			DeviceManager.MPBankTerminalManager manager = null;
			// номер - на первый запрос терминала; тот же запрос снова (номер не подошёл) прерывает операцию
			string ask = null;
			StatusMessageEventHandler scan = delegate(object sender, QuaneRen.Devices.MessageEventArgs e)
			{
				if (ask == null)
				{
					ask = e.Message;
					terminal.Driver.VirtualPort(code);
				}
				else if (e.Message != ask && e.Message.EndsWith(ask))
				{
					terminal.Driver.Stop();
				}
			};
			try
			{
				manager = devices.BankTerminalHolder.GetBankTerminalManager(terminal);
				TransactionType type = manager.FirstSupported(TransactionType.PayPaymentCard, TransactionType.Payment, TransactionType.BonusPayment, TransactionType.DepositPaymentAccount,
					TransactionType.Deposit, TransactionType.Pay, TransactionType.Purchase, TransactionType.Guarantee);
				if (code != null)
				{
					SumPaymentInProcess = sum;
					TransactionInfoParameter[] ext = terminal.Driver.GetExtendedParameters(type);
					if (ext.Length > 0)
					{
						ext[0].Value = code;
						terminal.Driver.CheckExtendedParameters(ext, type);
					}
					terminal.Driver.StatusMessage += scan;
				}
				int currencyId = CashDeskDomainService.GetUniqueInstance().BaseCurrencyId;
				DeviceManager.MPBankTerminalManager running = manager;
				paid = RunTerminal(terminal, delegate { return running.ExecuteTransaction(sum, null, type, currencyId); });
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				return PaymentFailed(ex.Message);
			}
			finally
			{
				terminal.Driver.StatusMessage -= scan;
				devices.BankTerminalHolder.FreeBankTerminalManager(manager);
			}
			if (paid == null)
			{
				return PaymentFailed("Операция по карте не выполнена.");
			}
			CashDeskPaymentType current = CurrentPaymentType;
			CurrentPaymentType = paymentType;
			int count = payments.Count;
			bool accepted;
			try
			{
				accepted = Payment(sum, null, paid, null);
			}
			finally
			{
				CurrentPaymentType = current;
			}
			if (payments.Count == count)
			{
				// чек оплату не принял (не закрылся): операция отменяется на терминале
				CancelAtTerminal(terminal, sum, paid);
			}
			else
			{
				paymentTerminals[payments[count]] = terminal;
			}
			return accepted;
		}

		[NonSerialized]
		private DeviceManager.BankTerminal runningTerminal;

		/// <summary>Операция терминала идёт: ввод кассира - TerminalInput, Esc - StopTerminal.</summary>
		public bool IsTerminalRunning
		{
			get { return runningTerminal != null; }
		}

		/// <summary>Последнее сообщение идущей операции терминала (код подтверждения 029, просьба о QR ...; нет - null).</summary>
		public string TerminalMessage { get; private set; }

		/// <summary>Сообщение операции терминала сменилось (из потока операции).</summary>
		[field: NonSerialized]
		public event EventHandler TerminalMessageChanged;

		/// <summary>Ввод кассира (QR покупателя, номер) - идущей операции терминала (его виртуальный порт).</summary>
		public bool TerminalInput(string text)
		{
			DeviceManager.BankTerminal terminal = runningTerminal;
			if (terminal == null)
			{
				return false;
			}
			terminal.Driver.VirtualPort(text);
			return true;
		}

		/// <summary>Остановка идущей операции терминала (Esc): терминал прерывает её, оплаты нет.</summary>
		public bool StopTerminal()
		{
			DeviceManager.BankTerminal terminal = runningTerminal;
			if (terminal == null)
			{
				return false;
			}
			terminal.Driver.Stop();
			return true;
		}

		/// <summary>
		/// Операция терминала в своём потоке; окно кассы тем временем обрабатывает свои сообщения (терминал может
		/// ждать QR покупателя или его подтверждения, 029): ввод кассира и Esc доходят до терминала.
		/// </summary>
		private PaymentParameters RunTerminal(DeviceManager.BankTerminal terminal, Func<PaymentParameters> operation)
		{
			PaymentParameters result = null;
			Exception error = null;
			StatusMessageEventHandler status = delegate(object sender, QuaneRen.Devices.MessageEventArgs e)
			{
				TerminalMessage = e.Message;
				EventHandler changed = TerminalMessageChanged;
				if (changed != null)
				{
					changed(this, EventArgs.Empty);
				}
			};
			Thread worker = new Thread(delegate()
			{
				try
				{
					result = operation();
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			worker.IsBackground = true;
			runningTerminal = terminal;
			terminal.Driver.StatusMessage += status;
			try
			{
				worker.Start();
				while (!worker.Join(20))
				{
					System.Windows.Forms.Application.DoEvents();
				}
			}
			finally
			{
				terminal.Driver.StatusMessage -= status;
				runningTerminal = null;
				TerminalMessage = null;
			}
			if (error != null)
			{
				ExceptionDispatchInfo.Capture(error).Throw();
			}
			return result;
		}

		/// <summary>Операция терминала не прошла: сообщение и false; оплат нет - чек выходит из режима оплаты, как при отмене последней.</summary>
		private bool PaymentFailed(string message)
		{
			if (payments.Count == 0)
			{
				IsPaymentMode = false;
				Recalc();
			}
			return Error(message, true);
		}

		private bool CancelAtTerminal(DeviceManager.BankTerminal terminal, Money sum, PaymentParameters original)
		{
			DeviceManager devices = Devices;
			DeviceManager.MPBankTerminalManager manager = null;
			try
			{
				manager = devices.BankTerminalHolder.GetBankTerminalManager(terminal);
				original.IsCancelPayment = true;
				manager.ExecuteTransaction(sum, original, manager.FirstSupported(TransactionType.CancelPayCard, TransactionType.PaymentCancel, TransactionType.Cancel, TransactionType.UnholdMoney, TransactionType.DepositPaymentCancelByCard, TransactionType.CancelPayment, TransactionType.PaymentRollback,
					TransactionType.RefundDeposit, TransactionType.CompleatCancel, TransactionType.Refund, TransactionType.Cancellation),
					CashDeskDomainService.GetUniqueInstance().BaseCurrencyId);
				return true;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				return Error(ex.Message, true);
			}
			finally
			{
				devices.BankTerminalHolder.FreeBankTerminalManager(manager);
			}
		}

		/// <summary>
		/// Отмена последней оплаты открытого чека; оплата картой отменяется на терминале (отказ - сообщение, оплата
		/// остаётся). Оплат нет - false.
		/// </summary>
		public bool CancelLastPayment()
		{
			if (!IsOpen || payments.Count == 0)
			{
				return false;
			}
			PaymentData last = payments[payments.Count - 1];
			if (last.CardPaymentParameters != null)
			{
				DeviceManager.BankTerminal terminal;
				if (!paymentTerminals.TryGetValue(last, out terminal))
				{
					terminal = CardTerminal(Devices);
				}
				if (terminal == null)
				{
					return Error("Банковский терминал не подключен.", true);
				}
				if (!CancelAtTerminal(terminal, last.Summa, last.CardPaymentParameters))
				{
					return false;
				}
			}
			payments.RemoveAt(payments.Count - 1);
			paymentTerminals.Remove(last);
			if (payments.Count == 0)
			{
				IsPaymentMode = false;
			}
			Recalc();
			return true;
		}
	}
}
