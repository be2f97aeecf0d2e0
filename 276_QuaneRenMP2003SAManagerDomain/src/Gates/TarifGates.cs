/*
 * Maintains tariff times and tariff schemes, where a scheme holds (day, tariff time) items in
 * TRFSCHEMEITEM. Both gates soft-delete through DELFLAG. They refuse a delete with
 * ServerPolicyException while a live record still refers to the one being deleted. Scheme writes
 * first check that the name is unique among live schemes. They then write the scheme row and
 * rewrite its items in one transaction, the items copying the scheme's UPDATENUM. Every write
 * demands its permission and reports the table to ModificationManager.
 */
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Тарифные времена (TRFTIME): код выдаёт PKHOLDER; удаление — DELFLAG; время, которое есть в
	/// действующей тарифной схеме, не удаляется.
	/// </summary>
	public class TarifTimeGate
	{
		private const string Table = "TRFTIME";

		public List<TarifTime> GetTarifTimeObjects(bool deleted)
		{
			DataTable table = SADataBase.Select(
				"SELECT TRFTIMEID, TRFTIMENAME, TRFTIMEBEGIN, TRFTIMEEND, DELFLAG FROM TRFTIME WHERE DELFLAG = :DELFLAG ORDER BY TRFTIMEID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			List<TarifTime> result = new List<TarifTime>();
			foreach (DataRow row in table.Rows)
			{
				TarifTime time = new TarifTime();
				time.Id = SADataBase.ToInt(row["TRFTIMEID"]);
				time.Name = SADataBase.ToStr(row["TRFTIMENAME"]);
				// Begin and end are read and written as plain strings; no parsing or range check
				// happens here.
				time.Begin = SADataBase.ToStr(row["TRFTIMEBEGIN"]);
				time.End = SADataBase.ToStr(row["TRFTIMEEND"]);
				time.IsDeleted = SADataBase.ToInt(row["DELFLAG"]) != 0;
				result.Add(time);
			}
			return result;
		}

		public void Add(TarifTime time)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.TrfTime, Permission.Create);
			time.Id = SADataBase.NewId(Table, "TRFTIMEID");
			SADataBase.Execute(
				"INSERT INTO TRFTIME (TRFTIMEID, TRFTIMENAME, TRFTIMEBEGIN, TRFTIMEEND, DELFLAG, UPDATENUM) VALUES (:TRFTIMEID, :TRFTIMENAME, :TRFTIMEBEGIN, :TRFTIMEEND, 0, 1)",
				SADataBase.P(Table, "TRFTIMEID", time.Id),
				SADataBase.P(Table, "TRFTIMENAME", time.Name),
				SADataBase.P(Table, "TRFTIMEBEGIN", time.Begin),
				SADataBase.P(Table, "TRFTIMEEND", time.End));
			time.IsDeleted = false;
			ModificationManager.TableModified(Table);
		}

		public void Modify(TarifTime time)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.TrfTime, Permission.Modify);
			Update(time);
		}

		public void Delete(TarifTime time)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.TrfTime, Permission.Delete);
			// Only items of live schemes are counted, so a time used only by deleted schemes can
			// still be deleted.
			object used = SADataBase.Scalar(
				"SELECT COUNT(*) FROM TRFSCHEMEITEM I, TRFSCHEME S WHERE I.TRFTIMEID = :TRFTIMEID AND S.TRFSCHEMEID = I.TRFSCHEMEID AND S.DELFLAG = 0",
				SADataBase.P("TRFSCHEMEITEM", "TRFTIMEID", time.Id));
			if (SADataBase.ToInt(used) > 0)
				throw new ServerPolicyException("Тарифное время входит в тарифную схему и не может быть удалено.");
			SADataBase.Execute("UPDATE TRFTIME SET DELFLAG = 1, UPDATENUM = UPDATENUM + 1 WHERE TRFTIMEID = :TRFTIMEID", SADataBase.P(Table, "TRFTIMEID", time.Id));
			time.IsDeleted = true;
			ModificationManager.TableModified(Table);
		}

		public void Restore(TarifTime time)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.TrfTime, Permission.Delete);
			// Restore demands the Delete permission and goes through Update, which also saves an
			// edited name and edited bounds.
			Update(time);
		}

		private void Update(TarifTime time)
		{
			SADataBase.Execute(
				"UPDATE TRFTIME SET TRFTIMENAME = :TRFTIMENAME, TRFTIMEBEGIN = :TRFTIMEBEGIN, TRFTIMEEND = :TRFTIMEEND, DELFLAG = 0, UPDATENUM = UPDATENUM + 1 WHERE TRFTIMEID = :TRFTIMEID",
				SADataBase.P(Table, "TRFTIMENAME", time.Name),
				SADataBase.P(Table, "TRFTIMEBEGIN", time.Begin),
				SADataBase.P(Table, "TRFTIMEEND", time.End),
				SADataBase.P(Table, "TRFTIMEID", time.Id));
			time.IsDeleted = false;
			ModificationManager.TableModified(Table);
		}
	}

	/// <summary>
	/// Тарифные схемы (TRFSCHEME) с тарифными временами по дням недели (TRFSCHEMEITEM, записываются
	/// со схемой); схема, которую называет цена упаковки (PACKPRC.TRFSCHEMEID), не удаляется.
	/// </summary>
	public class TarifSchemeGate
	{
		private const string Table = "TRFSCHEME";
		private const string ItemTable = "TRFSCHEMEITEM";

		public List<TarifScheme> GetTarifSchemeObjects(bool deleted)
		{
			DataTable table = SADataBase.Select(
				"SELECT TRFSCHEMEID, TRFSCHEMENAME, TRFPERIOD, DELFLAG FROM TRFSCHEME WHERE DELFLAG = :DELFLAG ORDER BY TRFSCHEMEID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			List<TarifScheme> result = new List<TarifScheme>();
			Dictionary<int, TarifScheme> byId = new Dictionary<int, TarifScheme>();
			foreach (DataRow row in table.Rows)
			{
				TarifScheme scheme = new TarifScheme();
				scheme.Id = SADataBase.ToInt(row["TRFSCHEMEID"]);
				scheme.Name = SADataBase.ToStr(row["TRFSCHEMENAME"]);
				scheme.Period = SADataBase.ToInt(row["TRFPERIOD"]);
				scheme.IsDeleted = SADataBase.ToInt(row["DELFLAG"]) != 0;
				result.Add(scheme);
				byId[scheme.Id] = scheme;
			}
			// Items come ordered by scheme, day and time id. An item whose scheme is missing from
			// the first result is skipped by TryGetValue.
			DataTable items = SADataBase.Select(
				"SELECT I.TRFSCHEMEID, I.TRFDAY, I.TRFTIMEID FROM TRFSCHEMEITEM I, TRFSCHEME S WHERE S.TRFSCHEMEID = I.TRFSCHEMEID AND S.DELFLAG = :DELFLAG ORDER BY I.TRFSCHEMEID, I.TRFDAY, I.TRFTIMEID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			foreach (DataRow row in items.Rows)
			{
				TarifScheme scheme;
				if (byId.TryGetValue(SADataBase.ToInt(row["TRFSCHEMEID"]), out scheme))
					scheme.Items.Add(new TarifSchemeItem(SADataBase.ToInt(row["TRFDAY"]), SADataBase.ToInt(row["TRFTIMEID"])));
			}
			return result;
		}

		/// <summary>Нет ли другой действующей схемы с этим названием.</summary>
		public bool IsNameUnique(TarifScheme scheme)
		{
			// The scheme's own id is excluded, so keeping the current name passes. Deleted schemes
			// never block a name, and the comparison is the database's = on the name.
			object count = SADataBase.Scalar(
				"SELECT COUNT(*) FROM TRFSCHEME WHERE DELFLAG = 0 AND TRFSCHEMENAME = :TRFSCHEMENAME AND TRFSCHEMEID <> :TRFSCHEMEID",
				SADataBase.P(Table, "TRFSCHEMENAME", scheme.Name),
				SADataBase.P(Table, "TRFSCHEMEID", scheme.Id));
			return SADataBase.ToInt(count) == 0;
		}

		public void Add(TarifScheme scheme)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.TrfScheme, Permission.Create);
			// The name is checked before an id is taken and outside the transaction.
			CheckName(scheme);
			int id = SADataBase.NewId(Table, "TRFSCHEMEID");
			SADataBase.InTransaction(delegate
			{
				SADataBase.Execute(
					"INSERT INTO TRFSCHEME (TRFSCHEMEID, TRFSCHEMENAME, TRFPERIOD, DELFLAG, UPDATENUM) VALUES (:TRFSCHEMEID, :TRFSCHEMENAME, :TRFPERIOD, 0, 1)",
					SADataBase.P(Table, "TRFSCHEMEID", id),
					SADataBase.P(Table, "TRFSCHEMENAME", scheme.Name),
					SADataBase.P(Table, "TRFPERIOD", scheme.Period));
				WriteItems(id, scheme);
			});
			scheme.Id = id;
			scheme.IsDeleted = false;
			ModificationManager.TableModified(Table);
		}

		public void Modify(TarifScheme scheme)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.TrfScheme, Permission.Modify);
			Update(scheme);
		}

		public void Delete(TarifScheme scheme)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.TrfScheme, Permission.Delete);
			// Any live PACKPRC row naming the scheme blocks the delete; deleted prices do not.
			object used = SADataBase.Scalar("SELECT COUNT(*) FROM PACKPRC WHERE TRFSCHEMEID = :TRFSCHEMEID AND DELFLAG = 0",
				SADataBase.P("PACKPRC", "TRFSCHEMEID", scheme.Id));
			if (SADataBase.ToInt(used) > 0)
				throw new ServerPolicyException("Тарифная схема назначена ценам упаковок и не может быть удалена.");
			SADataBase.Execute("UPDATE TRFSCHEME SET DELFLAG = 1, UPDATENUM = UPDATENUM + 1 WHERE TRFSCHEMEID = :TRFSCHEMEID", SADataBase.P(Table, "TRFSCHEMEID", scheme.Id));
			scheme.IsDeleted = true;
			ModificationManager.TableModified(Table);
		}

		public void Restore(TarifScheme scheme)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.TrfScheme, Permission.Delete);
			Update(scheme);
		}

		private void CheckName(TarifScheme scheme)
		{
			if (!IsNameUnique(scheme))
				throw new ServerPolicyException("Тарифная схема с таким названием уже есть.");
		}

		private void Update(TarifScheme scheme)
		{
			// Update serves both Modify and Restore, so restoring a scheme fails if a live scheme
			// now has the same name.
			CheckName(scheme);
			SADataBase.InTransaction(delegate
			{
				// The scheme row is updated before its items are rewritten, so the items copy the
				// raised UPDATENUM. Example: a scheme at 7 becomes 8, and so do all its new items.
				SADataBase.Execute(
					"UPDATE TRFSCHEME SET TRFSCHEMENAME = :TRFSCHEMENAME, TRFPERIOD = :TRFPERIOD, DELFLAG = 0, UPDATENUM = UPDATENUM + 1 WHERE TRFSCHEMEID = :TRFSCHEMEID",
					SADataBase.P(Table, "TRFSCHEMENAME", scheme.Name),
					SADataBase.P(Table, "TRFPERIOD", scheme.Period),
					SADataBase.P(Table, "TRFSCHEMEID", scheme.Id));
				SADataBase.Execute("DELETE FROM TRFSCHEMEITEM WHERE TRFSCHEMEID = :TRFSCHEMEID", SADataBase.P(ItemTable, "TRFSCHEMEID", scheme.Id));
				WriteItems(scheme.Id, scheme);
			});
			scheme.IsDeleted = false;
			ModificationManager.TableModified(Table);
		}

		/// <summary>
		/// Each item row copies UPDATENUM from the scheme row through INSERT ... SELECT. Items are
		/// inserted exactly as listed, with no merging of repeated (day, time) pairs.
		/// </summary>
		private static void WriteItems(int id, TarifScheme scheme)
		{
			foreach (TarifSchemeItem item in scheme.Items)
				SADataBase.Execute("INSERT INTO TRFSCHEMEITEM (TRFSCHEMEID, TRFDAY, TRFTIMEID, UPDATENUM) " +
					"SELECT :TRFSCHEMEID, :TRFDAY, :TRFTIMEID, UPDATENUM FROM TRFSCHEME WHERE TRFSCHEMEID = :TRFSCHEMEID",
					SADataBase.P(ItemTable, "TRFSCHEMEID", id),
					SADataBase.P(ItemTable, "TRFDAY", item.Day),
					SADataBase.P(ItemTable, "TRFTIMEID", item.TarifTimeId));
		}
	}
}
