/*
 * Keeps the cash desk's small tables: number counters, system article numbers and binary data
 * slots. Counters in CASHREQ store the last number handed out for each area, system and key;
 * ReserveLocalKeys moves that number forward by a block and returns the first number of the block.
 * Receipt counters also respect the largest receipt number already present in SALES. RPARTDIR maps
 * article keys to numbers, updating an existing row or inserting a new one. CASHSLOT holds one
 * binary value per slot number and replaces it completely on each save.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;

namespace QuaneRen.MP2003.ProcessingCashDesk.DBAccess
{
	/// <summary>
	/// Счётчики номеров кассы: CASHREQ (SAREAID, SYSTEMID, REQKEY, REQVALUE = последний выданный номер);
	/// номер чека идёт и после чеков SALES.
	/// </summary>
	public class CashReqGateway : PCashDbGateway, ICashReqGateway
	{
		public const string TableName = "CASHREQ";
		public const string SAreaID = "SAREAID";
		public const string SystemID = "SYSTEMID";
		public const string ReqKey = "REQKEY";
		public const string ReqValue = "REQVALUE";

		public CashReqGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		/// <summary>
		/// Reserves count consecutive numbers. For example, with 10 stored, 12 as the largest
		/// SALESNUM and count 3, it stores 15 and returns 13, so 13, 14 and 15 belong to the
		/// caller. A count below 1 throws. A key with no row starts from 0 and gets a row inserted.
		/// </summary>
		public int ReserveLocalKeys(int sareaID, int systemID, CashReqKey key, int count)
		{
			if (count < 1)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				string where = String.Format("{0}=:{0} and {1}=:{1} and {2}=:{2}", SAreaID, SystemID, ReqKey);
				DataTable table = Select(String.Format("select {0} from {1} where {2}", ReqValue, TableName, where),
					Params(TableName, SAreaID, sareaID, SystemID, systemID, ReqKey, (int)key));
				int last = table.Rows.Count == 0 ? 0 : ToInt(table.Rows[0][0]);
				// Only receipt numbers are checked against SALES, because receipts numbered there
				// must not be handed out again.
				if (key == CashReqKey.Receipt)
				{
					// номера чеков, которые ядро кассы (181 Receipt) берёт по SALES, тоже заняты
					last = Math.Max(last, ToInt(Select("select max(SALESNUM) from SALES where SAREAID=:SAREAID and SYSTEMID=:SYSTEMID",
						Params("SALES", SAreaID, sareaID, SystemID, systemID)).Rows[0][0]));
				}
				QueryParamCollectionBuilder p = new QueryParamCollectionBuilder(TableName);
				p.Add(SAreaID, sareaID);
				p.Add(SystemID, systemID);
				p.Add(ReqKey, (int)key);
				p.Add(ReqValue, last + count);
				if (table.Rows.Count == 0)
				{
					Execute(p.InsertSql(), p.Collection);
				}
				else
				{
					// Same area, system and key condition as the select, so only this counter's
					// row is updated.
					Execute(String.Format("update {0} set {1}=:{1} where {2}", TableName, ReqValue, where), p.Collection);
				}
				return last + 1;
			}
		}
	}

	/// <summary>
	/// Системные артикулы чека: RPARTDIR (ARTKEY, ARTNUM).
	/// </summary>
	public class RPArtDirGateway : PCashDbGateway, IRPArtDirGateway
	{
		public const string TableName = "RPARTDIR";
		public const string ArtKey = "ARTKEY";
		public const string ArtNum = "ARTNUM";

		public RPArtDirGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		/// <summary>
		/// Returns null for an unknown key.
		/// </summary>
		public RPArtDirInfo Load(string artKey)
		{
			DataTable table = Select(String.Format("select {0} from {1} where {2}=:{2}", ArtNum, TableName, ArtKey),
				Params(TableName, ArtKey, artKey));
			return table.Rows.Count == 0 ? null : new RPArtDirInfo(artKey, ToInt(table.Rows[0][0]));
		}

		public void Save(RPArtDirInfo artDirInfo)
		{
			QueryParamCollectionBuilder p = new QueryParamCollectionBuilder(TableName);
			p.Add(ArtKey, artDirInfo.ArtKey);
			p.Add(ArtNum, artDirInfo.ArtNum);
			// Update first and insert only when no row was changed, so every key keeps exactly one
			// number.
			if (Execute(String.Format("update {0} set {1}=:{1} where {2}=:{2}", TableName, ArtNum, ArtKey), p.Collection) == 0)
			{
				Execute(p.InsertSql(), p.Collection);
			}
		}

		public int MaxArtNum
		{
			get
			{
				// Largest article number in use; 0 when the query returns no rows.
				DataTable table = Select(String.Format("select max({0}) from {1}", ArtNum, TableName), null);
				return table.Rows.Count == 0 ? 0 : ToInt(table.Rows[0][0]);
			}
		}
	}

	/// <summary>
	/// Ячейки кассы: CASHSLOT (SLOTNUM, SLOTDATA blob).
	/// </summary>
	public class CashSlotGateway : PCashDbGateway, ICashSlotGateway
	{
		public const string TableName = "CASHSLOT";
		public const string SlotNum = "SLOTNUM";
		public const string SlotData = "SLOTDATA";

		public CashSlotGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		public CashSlot Load(int slotNumber)
		{
			DataTable table = Select(String.Format("select {0} from {1} where {2}=:{2}", SlotData, TableName, SlotNum),
				Params(TableName, SlotNum, slotNumber));
			// A missing row and a row with null data both read as no slot.
			if (table.Rows.Count == 0 || table.Rows[0][0] == DBNull.Value)
			{
				return null;
			}
			return new CashSlot(slotNumber, (byte[])table.Rows[0][0]);
		}

		public void Save(CashSlot cashSlot)
		{
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				// The old row is deleted before the insert, so each slot number ends up with a
				// single row holding the new data.
				Delete(cashSlot.SlotNumber);
				QueryParamCollectionBuilder p = new QueryParamCollectionBuilder(TableName);
				p.Add(SlotNum, cashSlot.SlotNumber);
				p.Add(SlotData, cashSlot.SlotData);
				Execute(p.InsertSql(), p.Collection);
			}
		}

		public void Delete(int slotNumber)
		{
			Execute(String.Format("delete from {0} where {1}=:{1}", TableName, SlotNum), Params(TableName, SlotNum, slotNumber));
		}
	}
}
