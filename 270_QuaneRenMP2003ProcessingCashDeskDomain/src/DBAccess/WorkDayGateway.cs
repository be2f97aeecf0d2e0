/*
 * Reads and writes cash-desk work days. WorkDayGateway loads the newest day of a desk together
 * with its closing time, and it upserts the WORKDAY row. WorkDayEndGateway appends the closing row
 * to WORKDAYEND. A day counts as closed exactly when a WORKDAYEND row with the same area, desk and
 * day id exists, and the left join in LoadLast detects that. Both gateways run their SQL through
 * the PCashDbGateway base they share.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;

namespace QuaneRen.MP2003.ProcessingCashDesk.DBAccess
{
	/// <summary>
	/// Рабочие дни: WORKDAY, закрытие в WORKDAYEND.
	/// </summary>
	public class WorkDayGateway : PCashDbGateway, IWorkDayGateway
	{
		/// <summary>
		/// Area and desk this gateway is bound to. Zero in both means unbound, and then the
		/// parameterless LoadLast takes them from the current profile.
		/// </summary>
		private int sareaID;
		private int systemID;

		public WorkDayGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: this(contextManager, permissionChecker, 0, 0)
		{
		}

		/// <summary>
		/// Шлюз кассы systemID области sareaID (для LoadLast без параметров).
		/// </summary>
		public WorkDayGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker, int sareaID, int systemID)
			: base(contextManager, permissionChecker)
		{
			this.sareaID = sareaID;
			this.systemID = systemID;
		}

		/// <summary>
		/// Последний день кассы шлюза; шлюз без кассы берёт область и кассу текущего профиля (PCashProfile).
		/// </summary>
		public WorkDay LoadLast()
		{
			// The profile is used only when both bound ids are zero, so a gateway bound to area 0
			// and desk 5 keeps those values. With no binding and no profile, the query runs for
			// area 0, desk 0.
			int sarea = sareaID;
			int system = systemID;
			PCashProfile profile = PCashProfile.UniqueInstance;
			if (sarea == 0 && system == 0 && profile != null)
			{
				sarea = profile.SareaId;
				system = profile.CashDeskId;
			}
			return LoadLast(sarea, system);
		}

		public WorkDay LoadLast(int sareaID, int systemID)
		{
			// The left join gives a null end time for a day without a WORKDAYEND row, so an open
			// day comes back with a null end. Ordering by day id descending makes the first row
			// the highest id of the desk.
			string sql = String.Format(
				"select w.{0}, w.{1}, e.{2} from {3} w left join {4} e on e.{5}=w.{5} and e.{6}=w.{6} and e.{0}=w.{0} " +
				"where w.{5}=:{5} and w.{6}=:{6} and w.DELFLAG=0 order by w.{0} desc",
				SyncConst.WorkDay.WorkDayID, SyncConst.WorkDay.WorkDayStart, SyncConst.WorkDayEnd.WorkDayEndTime,
				SyncConst.WorkDay.TableName, SyncConst.WorkDayEnd.TableName,
				SyncConst.WorkDay.SAreaID, SyncConst.WorkDay.SystemID);
			DataTable table = Select(sql, Params(SyncConst.WorkDay.TableName,
				SyncConst.WorkDay.SAreaID, sareaID, SyncConst.WorkDay.SystemID, systemID));
			// A desk with no undeleted day gives null rather than an exception.
			if (table.Rows.Count == 0)
			{
				return null;
			}
			DataRow row = table.Rows[0];
			return new WorkDay(sareaID, systemID, ToInt(row[0]), FromDb(row[1]), NullableFromDb(row[2]));
		}

		public WorkDay CreateNew(int sareaID, int systemID, int workDayID)
		{
			return new WorkDay(sareaID, systemID, workDayID, DateTime.Now, null);
		}

		public void Save(WorkDay workDay)
		{
			QueryParamCollectionBuilder p = new QueryParamCollectionBuilder(SyncConst.WorkDay.TableName);
			p.Add(SyncConst.WorkDay.SAreaID, workDay.SAreaID);
			p.Add(SyncConst.WorkDay.SystemID, workDay.SystemID);
			p.Add(SyncConst.WorkDay.WorkDayID, workDay.WorkDayID);
			p.Add(SyncConst.WorkDay.WorkDayStart, ToDb(workDay.WorkDayStart));
			string where = String.Format("{0}=:{0} and {1}=:{1} and {2}=:{2}",
				SyncConst.WorkDay.SAreaID, SyncConst.WorkDay.SystemID, SyncConst.WorkDay.WorkDayID);
			// Updates first and inserts only when no row matched the key of area, desk and day id.
			// An existing row has only its start time replaced.
			int updated = Execute(String.Format("update {0} set {1}=:{1} where {2}",
				SyncConst.WorkDay.TableName, SyncConst.WorkDay.WorkDayStart, where), p.Collection);
			if (updated == 0)
			{
				Execute(p.InsertSql(), p.Collection);
			}
		}
	}

	/// <summary>
	/// Закрытие рабочего дня: строка WORKDAYEND.
	/// </summary>
	public class WorkDayEndGateway : PCashDbGateway, IWorkDayEndGateway
	{
		public WorkDayEndGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		public void Save(WorkDayEnd workDayEnd)
		{
			QueryParamCollectionBuilder p = new QueryParamCollectionBuilder(SyncConst.WorkDayEnd.TableName);
			p.Add(SyncConst.WorkDayEnd.SAreaID, workDayEnd.WorkDay.SAreaID);
			p.Add(SyncConst.WorkDayEnd.SystemID, workDayEnd.WorkDay.SystemID);
			p.Add(SyncConst.WorkDayEnd.WorkDayID, workDayEnd.WorkDay.WorkDayID);
			p.Add(SyncConst.WorkDayEnd.WorkDayEndTime, ToDb(workDayEnd.WorkDayEndTime));
			p.Add("CASHIERID", workDayEnd.CashierID);
			// Always inserts and never updates, so each call adds a closing row. The key columns
			// come from the WorkDay referenced by workDayEnd.
			Execute(p.InsertSql(), p.Collection);
		}
	}
}
