/*
 * Stores cash sessions, session closings and Z reports. SessGateway numbers a new session one
 * above the highest for its trade area and cash desk, finds the latest session of a work day
 * together with its closing time, and saves by updating the row, inserting it when nothing was
 * updated. SessEndGateway and ZRepGateway only insert rows, with times converted to the database
 * string format.
 */
using System;
using System.Data;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;

namespace QuaneRen.MP2003.ProcessingCashDesk.DBAccess
{
	/// <summary>
	/// Смены: SESS (с суммами внесения SESSCASHIN/SESSCASHINIT), закрытие в SESSEND.
	/// Номер смены — следующий за последним номером кассы.
	/// </summary>
	public class SessGateway : PCashDbGateway, ISessGateway
	{
		public const string CashierID = "CASHIERID";
		public const string SessCashIn = "SESSCASHIN";
		public const string SessCashInit = "SESSCASHINIT";

		public SessGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		public Sess LoadLast(WorkDay workDay)
		{
			// A null work day gives null instead of an exception, unlike CreateNew.
			if (workDay == null)
			{
				return null;
			}
			// Sessions are sorted by id in descending order, so the first row is the latest
			// session of the work day; the left join leaves the end time NULL while the session is
			// still open.
			string sql = String.Format(
				"select s.{0}, s.{1}, s.{2}, s.{3}, s.{4}, e.{5} from {6} s left join {7} e on e.{8}=s.{8} and e.{9}=s.{9} and e.{0}=s.{0} " +
				"where s.{8}=:{8} and s.{9}=:{9} and s.{10}=:{10} and s.DELFLAG=0 order by s.{0} desc",
				SyncConst.Sess.SessID, SyncConst.Sess.SessStartTime, CashierID, SessCashInit, SessCashIn,
				SyncConst.SessEnd.SessEndTime, SyncConst.Sess.TableName, SyncConst.SessEnd.TableName,
				SyncConst.Sess.SAreaID, SyncConst.Sess.SystemID, SyncConst.Sess.WorkDayID);
			DataTable table = Select(sql, Params(SyncConst.Sess.TableName,
				SyncConst.Sess.SAreaID, workDay.SAreaID, SyncConst.Sess.SystemID, workDay.SystemID,
				SyncConst.Sess.WorkDayID, workDay.WorkDayID));
			if (table.Rows.Count == 0)
			{
				return null;
			}
			DataRow row = table.Rows[0];
			// Columns are read by position in select order; a missing end row gives a null end
			// time, and NULL sums become zero money.
			return new Sess(workDay.SAreaID, workDay.SystemID, ToInt(row[0]), workDay.WorkDayID, FromDb(row[1]),
				ToInt(row[2]), new Money(ToDecimal(row[3])), new Money(ToDecimal(row[4])), NullableFromDb(row[5]));
		}

		public Sess CreateNew(WorkDay workDay)
		{
			if (workDay == null)
			{
				throw new ArgumentNullException("workDay");
			}
			// Номер смены — следующий после последнего номера кассы, как у смен кассы 181 в той же таблице.
			DataTable table = Select(String.Format("select max({0}) from {1} where {2}=:{2} and {3}=:{3}",
				SyncConst.Sess.SessID, SyncConst.Sess.TableName, SyncConst.Sess.SAreaID, SyncConst.Sess.SystemID),
				Params(SyncConst.Sess.TableName, SyncConst.Sess.SAreaID, workDay.SAreaID, SyncConst.Sess.SystemID, workDay.SystemID));
			// The maximum spans all work days of this area and cash desk; with no sessions yet,
			// NULL reads as 0 and the first id is 1. The number is not reserved, so a second call
			// before Save returns the same id.
			int sessID = (table.Rows.Count == 0 ? 0 : ToInt(table.Rows[0][0])) + 1;
			return new Sess(workDay.SAreaID, workDay.SystemID, sessID, workDay.WorkDayID);
		}

		public void Save(Sess sess)
		{
			// One collection holds both key and value fields and serves the update and, when
			// needed, the insert.
			QueryParamCollectionBuilder p = new QueryParamCollectionBuilder(SyncConst.Sess.TableName);
			p.Add(SyncConst.Sess.SAreaID, sess.SAreaID);
			p.Add(SyncConst.Sess.SystemID, sess.SystemID);
			p.Add(SyncConst.Sess.SessID, sess.SessID);
			p.Add(SyncConst.Sess.SessStartTime, ToDb(sess.SessionStart));
			p.Add(SyncConst.Sess.WorkDayID, sess.WorkDayID);
			p.Add(CashierID, sess.CashierID);
			p.Add(SessCashInit, sess.SessCashInit.DecimalAmount);
			p.Add(SessCashIn, sess.SessCashIn.DecimalAmount);
			string sql = String.Format("update {0} set {1}=:{1}, {2}=:{2}, {3}=:{3}, {4}=:{4}, {5}=:{5} " +
				"where {6}=:{6} and {7}=:{7} and {8}=:{8}",
				SyncConst.Sess.TableName, SyncConst.Sess.SessStartTime, SyncConst.Sess.WorkDayID, CashierID,
				SessCashInit, SessCashIn, SyncConst.Sess.SAreaID, SyncConst.Sess.SystemID, SyncConst.Sess.SessID);
			// No row matched this area, system and session id, so the session is new and is
			// inserted.
			if (Execute(sql, p.Collection) == 0)
			{
				Execute(p.InsertSql(), p.Collection);
			}
		}
	}

	/// <summary>
	/// Закрытие смены: строка SESSEND.
	/// </summary>
	public class SessEndGateway : PCashDbGateway, ISessEndGateway
	{
		public SessEndGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		public void Save(SessEnd sessEnd)
		{
			// Always inserts; the closing is tied to its session by area, system and session id.
			QueryParamCollectionBuilder p = new QueryParamCollectionBuilder(SyncConst.SessEnd.TableName);
			p.Add(SyncConst.SessEnd.SAreaID, sessEnd.Sess.SAreaID);
			p.Add(SyncConst.SessEnd.SystemID, sessEnd.Sess.SystemID);
			p.Add(SyncConst.SessEnd.SessID, sessEnd.Sess.SessID);
			p.Add(SyncConst.SessEnd.SessEndTime, ToDb(sessEnd.SessEndTime));
			p.Add(SessGateway.CashierID, sessEnd.CashierID);
			p.Add("SESSCASHOUT", sessEnd.CashOut.DecimalAmount);
			p.Add("SESSCASHREST", sessEnd.CashRest.DecimalAmount);
			Execute(p.InsertSql(), p.Collection);
		}
	}

	/// <summary>
	/// Z-отчёты: строка ZREP дня.
	/// </summary>
	public class ZRepGateway : PCashDbGateway, IZRepGateway
	{
		public ZRepGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		public ZRep GreateNew(WorkDay workDay)
		{
			if (workDay == null)
			{
				throw new ArgumentNullException("workDay");
			}
			// Only wraps the work day; nothing is read or written until Save.
			return new ZRep(workDay);
		}

		public void Save(ZRep zRep)
		{
			// Each call inserts one row, keyed by the work day's area, system and work day id.
			QueryParamCollectionBuilder p = new QueryParamCollectionBuilder(SyncConst.ZRep.TableName);
			p.Add(SyncConst.ZRep.SAreaID, zRep.WorkDay.SAreaID);
			p.Add(SyncConst.ZRep.SystemID, zRep.WorkDay.SystemID);
			p.Add(SyncConst.ZRep.WorkDayID, zRep.WorkDay.WorkDayID);
			p.Add(SyncConst.ZRep.ZRepTime, ToDb(zRep.ZRepTime));
			p.Add(SessGateway.CashierID, zRep.CashierID);
			p.Add("ZREPFISCNUM", zRep.ZRepFiscNum);
			p.Add("ZREPFPSN", zRep.ZRepFPSN);
			p.Add("ZREPSALES", zRep.ZRepSales);
			p.Add("ZREPREFS", zRep.ZRepRefs);
			Execute(p.InsertSql(), p.Collection);
		}
	}
}
