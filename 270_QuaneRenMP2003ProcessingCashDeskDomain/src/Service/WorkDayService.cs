using System;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;
using QuaneRen.MP2003.ProcessingCashDesk.Exceptions;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;

namespace QuaneRen.MP2003.ProcessingCashDesk.Service
{
	/// <summary>
	/// Открытие рабочего дня кассы.
	/// </summary>
	public static class WorkDayService
	{
		/// <summary>
		/// Открывает новый рабочий день кассы systemID области sareaID и сохраняет его в WORKDAY.
		/// Номер дня берётся из счётчика CASHREQ и всегда больше номера последнего дня.
		/// Последний день должен быть закрыт (или дней нет), иначе MPWorkDayException.
		/// </summary>
		/// <param name="cashierID">Кассир, открывающий день (0 — служба).</param>
		/// <param name="rpArtDirGateway">Справочник системных артикулов чека; переходит в новый день как есть.</param>
		public static WorkDay OpenWorkDay(int systemID, int sareaID, int cashierID,
			IWorkDayGateway workDayGateway, ICashReqGateway cashReqGateway, IRPArtDirGateway rpArtDirGateway)
		{
			if (workDayGateway == null)
			{
				throw new ArgumentNullException("workDayGateway");
			}
			if (cashReqGateway == null)
			{
				throw new ArgumentNullException("cashReqGateway");
			}

			WorkDay last = workDayGateway.LoadLast(sareaID, systemID);
			if (last != null && !last.IsClosed)
			{
				throw new MPWorkDayException(String.Format(
					"Рабочий день {0} кассы {1} ещё не закрыт.", last.WorkDayID, systemID));
			}

			int workDayID = cashReqGateway.ReserveLocalKeys(sareaID, systemID, CashReqKey.WorkDay, 1);
			if (last != null && workDayID <= last.WorkDayID)
			{
				// Счётчик отстал от таблицы (дни пришли синхронизацией): догоняем его.
				int missing = last.WorkDayID - workDayID + 1;
				workDayID = cashReqGateway.ReserveLocalKeys(sareaID, systemID, CashReqKey.WorkDay, missing) + missing - 1;
			}

			WorkDay workDay = workDayGateway.CreateNew(sareaID, systemID, workDayID);
			workDay.WorkDayStart = DateTime.Now;
			workDayGateway.Save(workDay);
			return workDay;
		}
	}
}
