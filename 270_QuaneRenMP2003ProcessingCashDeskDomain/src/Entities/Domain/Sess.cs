/*
 * Models a cashier's shift and its closing record. A Sess is created open, and Close stamps its
 * end time once and produces a SessEnd. That SessEnd points back to the same Sess and carries the
 * closing cashier and the cash-out and remaining amounts. IsClosed depends only on whether the end
 * time is set, and SessionEnd has no setter, so after construction only Close moves a shift from
 * open to closed.
 */
using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain
{
	/// <summary>
	/// Смена кассира внутри рабочего дня (таблица SESS); закрытая смена имеет запись SESSEND.
	/// </summary>
	[Serializable]
	public class Sess
	{
		private int sareaID;
		private int systemID;
		private int sessID;
		private int workDayID;
		private DateTime sessionStart;
		private int cashierID;
		private Money sessCashIn;
		private Money sessCashInit;
		private DateTime? sessionEnd;

		public Sess(int sareaID, int systemID, int sessID, int workDayID)
		{
			this.sareaID = sareaID;
			this.systemID = systemID;
			this.sessID = sessID;
			this.workDayID = workDayID;
			// The short constructor starts the shift at the current time with no cashier, amounts
			// or end. The full constructor chains here and then overwrites the start with the
			// stored value.
			this.sessionStart = DateTime.Now;
		}

		public Sess(int sareaID, int systemID, int sessID, int workDayID, DateTime sessionStart, int cashierID,
			Money sessCashInit, Money sessCashIn, DateTime? sessionEnd)
			: this(sareaID, systemID, sessID, workDayID)
		{
			this.sessionStart = sessionStart;
			this.cashierID = cashierID;
			this.sessCashInit = sessCashInit;
			this.sessCashIn = sessCashIn;
			this.sessionEnd = sessionEnd;
		}

		public int SAreaID
		{
			get { return sareaID; }
		}

		public int SystemID
		{
			get { return systemID; }
		}

		public int SessID
		{
			get { return sessID; }
		}

		public int WorkDayID
		{
			get { return workDayID; }
		}

		public DateTime SessionStart
		{
			get { return sessionStart; }
			set { sessionStart = value; }
		}

		public int CashierID
		{
			get { return cashierID; }
			set { cashierID = value; }
		}

		/// <summary>
		/// Сумма внесения при открытии смены.
		/// </summary>
		public Money SessCashIn
		{
			get { return sessCashIn; }
			set { sessCashIn = value; }
		}

		/// <summary>
		/// Начальная сумма в кассе.
		/// </summary>
		public Money SessCashInit
		{
			get { return sessCashInit; }
			set { sessCashInit = value; }
		}

		/// <summary>
		/// Время закрытия смены; null, пока смена открыта.
		/// </summary>
		public DateTime? SessionEnd
		{
			get { return sessionEnd; }
		}

		public bool IsClosed
		{
			get { return sessionEnd.HasValue; }
		}

		/// <summary>
		/// Закрывает смену кассиром cashier с суммами изъятия и остатка; возвращает запись закрытия.
		/// </summary>
		public SessEnd Close(Cashier cashier, Money cashOut, Money cashRest)
		{
			// A second Close throws InvalidOperationException, so this method never gives one
			// shift two closing records.
			if (IsClosed)
			{
				throw new InvalidOperationException("Смена уже закрыта.");
			}
			sessionEnd = DateTime.Now;
			// A null cashier is recorded as cashier id 0. The SessEnd time is the SessionEnd value
			// just set, so the two are identical.
			return new SessEnd(this, sessionEnd.Value, cashier != null ? cashier.CashierID : 0, cashOut, cashRest);
		}
	}

	/// <summary>
	/// Закрытие смены (таблица SESSEND).
	/// </summary>
	[Serializable]
	public class SessEnd
	{
		/// <summary>
		/// Holds a reference to the closed shift itself, so area, desk, shift and day ids are read
		/// through the Sess.
		/// </summary>
		private Sess sess;
		private DateTime sessEndTime;
		private int cashierID;
		private Money cashOut;
		private Money cashRest;

		public SessEnd(Sess sess, DateTime sessEndTime, int cashierID, Money cashOut, Money cashRest)
		{
			this.sess = sess;
			this.sessEndTime = sessEndTime;
			this.cashierID = cashierID;
			this.cashOut = cashOut;
			this.cashRest = cashRest;
		}

		public Sess Sess
		{
			get { return sess; }
		}

		public DateTime SessEndTime
		{
			get { return sessEndTime; }
		}

		public int CashierID
		{
			get { return cashierID; }
		}

		public Money CashOut
		{
			get { return cashOut; }
		}

		public Money CashRest
		{
			get { return cashRest; }
		}
	}
}
