using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement
{
	/// <summary>
	/// Что окно внесения/изъятия позволяет.
	/// </summary>
	[Flags]
	public enum CashIOMode
	{
		CashIn = 1,
		CashOut = 2,
		/// <summary>Окно можно закрыть без операции.</summary>
		Cancel = 4,
		/// <summary>Окно предлагает сумму в денежном ящике.</summary>
		UseCashSum = 8
	}

	public interface ICashIOPresenter : IGuiPresenter
	{
	}

	/// <summary>
	/// Внесение и изъятие денег: окно суммы, операция на фискальном принтере и, по требованию, запись в CASHIO.
	/// </summary>
	public class CashIOController : GuiController<ICashIOPresenter>
	{
		private CashIOMode mode;
		private bool saveToDb;
		private Money result = new Money(0);

		public CashIOController(ISession session)
			: base(session)
		{
		}

		public CashIOMode Mode
		{
			get { return mode; }
		}

		public bool IsCashOut
		{
			get { return (mode & CashIOMode.CashOut) == CashIOMode.CashOut; }
		}

		public bool CanCancel
		{
			get { return (mode & CashIOMode.Cancel) == CashIOMode.Cancel; }
		}

		/// <summary>
		/// Сумма в денежном ящике, если окно её предлагает; иначе ноль.
		/// </summary>
		public Money SuggestedSum
		{
			get { return (mode & CashIOMode.UseCashSum) == CashIOMode.UseCashSum ? DeviceManager.PrintManager.CashSum : new Money(0); }
		}

		/// <summary>
		/// Показывает окно суммы; возвращает проведённую сумму (ноль - окно закрыто без операции).
		/// </summary>
		public Money ShowModal(CashIOMode cashIOMode, bool saveToDb)
		{
			this.mode = cashIOMode;
			this.saveToDb = saveToDb;
			result = new Money(0);
			base.ShowModal();
			return result;
		}

		/// <summary>
		/// Кассир ввёл сумму: операция проводится, окно закрывается.
		/// </summary>
		public void Ok(Money sum)
		{
			CashIO(sum, IsCashOut, saveToDb, null);
			result = sum;
			FormResult = FormResult.Ok;
			Hide();
		}

		public void Cancel()
		{
			if (!CanCancel)
			{
				return;
			}
			FormResult = FormResult.Cancel;
			Hide();
		}

		/// <summary>
		/// Вносит (cashOut = false) или изымает сумму на фискальном принтере; saveToDb - и записывает её в смену.
		/// </summary>
		public void CashIO(Money sum, bool cashOut, bool saveToDb, string comment)
		{
			if (sum <= new Money(0))
			{
				return;
			}
			if (cashOut)
			{
				DeviceManager.PrintManager.CashOut(sum);
			}
			else
			{
				DeviceManager.PrintManager.CashIn(sum);
			}
			if (saveToDb)
			{
				WorkDayManager workDay = WorkDayManager.GetUniqueInstance();
				PCashSession cashierSession = SessionManager.Instance.CurrentSession;
				GetGateway<ICashIOGateway>().Save(Profile.SareaId, Profile.CashDeskId,
					workDay.IsSessionOpen ? workDay.Session.SessID : 0, DateTime.Now,
					cashOut ? new Money(0) - sum : sum,
					cashierSession != null && cashierSession.Cashier != null ? cashierSession.Cashier.Id : 0);
			}
		}
	}
}
