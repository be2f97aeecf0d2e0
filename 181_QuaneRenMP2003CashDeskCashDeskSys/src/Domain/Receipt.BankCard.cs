using System;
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

		/// <summary>
		/// Оплата картой на сумму sum (не больше остатка). Терминала нет, операция отклонена или отменена - сообщение
		/// и false, оплаты нет.
		/// </summary>
		public bool BankCardPayment(Money sum)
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
			DeviceManager.BankTerminal terminal = CardTerminal(devices);
			if (terminal == null)
			{
				return Error("Банковский терминал не подключен.", true);
			}
			PaymentParameters paid;
			DeviceManager.MPBankTerminalManager manager = null;
			try
			{
				manager = devices.BankTerminalHolder.GetBankTerminalManager(terminal);
				paid = manager.ExecuteTransaction(sum, null, manager.FirstSupported(TransactionType.PayPaymentCard, TransactionType.Payment, TransactionType.BonusPayment, TransactionType.DepositPaymentAccount),
					CashDeskDomainService.GetUniqueInstance().BaseCurrencyId);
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
			if (paid == null)
			{
				return Error("Операция по карте не выполнена.", true);
			}
			CashDeskPaymentType current = CurrentPaymentType;
			CurrentPaymentType = CashDeskPaymentType.Card;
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
			return accepted;
		}

		private bool CancelAtTerminal(DeviceManager.BankTerminal terminal, Money sum, PaymentParameters original)
		{
			DeviceManager devices = Devices;
			DeviceManager.MPBankTerminalManager manager = null;
			try
			{
				manager = devices.BankTerminalHolder.GetBankTerminalManager(terminal);
				original.IsCancelPayment = true;
				manager.ExecuteTransaction(sum, original, manager.FirstSupported(TransactionType.CancelPayCard, TransactionType.PaymentCancel, TransactionType.Cancel, TransactionType.UnholdMoney, TransactionType.DepositPaymentCancelByCard),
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
				DeviceManager devices = Devices;
				DeviceManager.BankTerminal terminal = CardTerminal(devices);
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
			if (payments.Count == 0)
			{
				IsPaymentMode = false;
			}
			Recalc();
			return true;
		}
	}
}
