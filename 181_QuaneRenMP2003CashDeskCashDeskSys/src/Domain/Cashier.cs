/*
 * Signs a cashier in by password or by id. It reads the cashier row, its group, the group's
 * permission rows and the trading-area links from the local database, and builds one entity from
 * them through the mappers. The checks run only after that entity exists: a disabled cashier or
 * group, or a trading area outside the cashier's list when area control is on, throws
 * MPDomainException. Permission checks then read the group's dictionary and treat a missing entry
 * as denied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using DataHolder = QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Кассир, вошедший на кассу: запись CASHIER с группой (CASHIERGRP) и её правами (CASHIERPVG),
	/// прочитанные из локальной БД через мапперы 019. Кассир, отключённый, из отключённой группы или
	/// не допущенный к торговой точке (контроль точек, SAREACASHIER), не входит - MPDomainException.
	/// </summary>
	public partial class Cashier
	{
		private readonly QuaneRen.MP2003.Entities.Cashier cashier;

		/// <summary>
		/// Кассир по паролю (CASHIERKEY) на торговой точке sareaId.
		/// </summary>
		public Cashier(DataHolder dataHolder, string password, int sareaId)
		{
			// A null password is sent as an empty string and then matches only a cashier whose key
			// is empty.
			cashier = Load(dataHolder, SyncConst.Cashier.CashierKey, password ?? string.Empty, sareaId);
		}

		/// <summary>
		/// Кассир по коду на торговой точке sareaId.
		/// </summary>
		public Cashier(DataHolder dataHolder, int cashierId, int sareaId)
		{
			cashier = Load(dataHolder, SyncConst.Cashier.CashierID, cashierId, sareaId);
		}

		public int CashierId
		{
			get { return cashier.CashierID; }
		}

		public string CashierName
		{
			get { return cashier.CashierName; }
		}

		public int CashierGroupId
		{
			get { return cashier.CashierGroupID; }
		}

		/// <summary>
		/// Есть ли у группы кассира право permission (права, которых нет в CASHIERPVG, не даны).
		/// </summary>
		public bool ChekPermission(CashierPermissions permission)
		{
			bool allowed;
			// A permission with no row, or a row set to false, both give false.
			return cashier.CashierGroup.Permissions.TryGetValue(permission, out allowed) && allowed;
		}

		/// <summary>
		/// Returns the non-deleted rows where field equals value. Table and field are joined into
		/// the SQL text, so they must be column constants such as those in SyncConst; the value
		/// always goes through the :VAL parameter.
		/// </summary>
		private static DataTable Select(IMPDataBase db, string table, string field, object value)
		{
			QueryParamCollection parameters = new QueryParamCollection();
			parameters.Add(new QueryParam(table, field, "VAL", value));
			return db.GetDir(new PrepQuery("SELECT * FROM " + table + " WHERE " + field + " = :VAL AND "
				+ SyncConst.DelFlagField + " = 0", parameters), false);
		}

		private static QuaneRen.MP2003.Entities.Cashier Load(DataHolder dataHolder, string keyField, object key, int sareaId)
		{
			// Refreshes the holder's connection before LocalDB is taken, so the queries below run
			// on the refreshed connection.
			dataHolder.RefreshConnection();
			IMPDataBase db = dataHolder.LocalDB;

			DataTable cashiers = Select(db, SyncConst.Cashier.TableName, keyField, key);
			if (cashiers.Rows.Count == 0)
			{
				throw new MPDomainException(CashDeskStings.GetString(CashDeskStings.CashierNotFound));
			}
			// If the key matches several cashiers, the first row returned is used.
			DataRow cashierRow = cashiers.Rows[0];
			int groupId = Convert.ToInt32(cashierRow[SyncConst.Cashier.CashierGrpId]);

			DataTable groups = Select(db, SyncConst.CashierGrp.TableName, SyncConst.CashierGrp.CashierGrpId, groupId);
			if (groups.Rows.Count == 0)
			{
				throw new MPDomainException(CashDeskStings.GetString(CashDeskStings.CashierGroupNotFound));
			}
			// No permission rows are not an error; the group then has no permissions and every
			// ChekPermission returns false.
			DataTable pvg = Select(db, SyncConst.CashierPvg.TableName, SyncConst.CashierPvg.CashierGrpId, groupId);
			Dictionary<CashierPermissions, bool> permissions = CashierPvgMapper.CreateFromTable(pvg, null);
			QuaneRen.MP2003.Entities.CashierGroup group = CashierGrpMapper.CreateFromRow(groups.Rows[0], permissions, null);

			int cashierId = Convert.ToInt32(cashierRow[SyncConst.Cashier.CashierID]);
			List<int> sareas = new List<int>();
			// Gathers every trading area linked to the cashier. The list is checked below only
			// when SAreaControl is set.
			foreach (DataRow row in Select(db, SyncConst.SAreaCashier.TableName, SyncConst.SAreaCashier.CashierID, cashierId).Rows)
			{
				sareas.Add(Convert.ToInt32(row[SyncConst.SAreaCashier.SAreaID]));
			}
			QuaneRen.MP2003.Entities.Cashier result = CashierMapper.CreateFromRow(cashierRow, group, sareas, null);

			// A cashier who is allowed but whose group is disabled is still refused.
			if (result.IsProhibited || group.IsProhibited)
			{
				throw new MPDomainException(string.Format(CashDeskStings.GetString(CashDeskStings.CashierDisabled), result.CashierName));
			}
			// Example: SAreaControl is on and the links are {3, 5}; sareaId 4 throws
			// CashierNotInSarea, while with control off any sareaId passes.
			if (result.SAreaControl && !result.SAreas.Contains(sareaId))
			{
				throw new MPDomainException(string.Format(CashDeskStings.GetString(CashDeskStings.CashierNotInSarea), result.CashierName, sareaId));
			}
			return result;
		}
	}
}
