/*
 * Backs two card windows over the DCARD table. DCardFormDomain loads cards that match a condition
 * from the window into Source, counts them, and hands soft deletes to AddChange as delegates. Its
 * IUpdateDCardFormDomain getter builds a fresh UpdateDCardFormDomain, whose nested DCardPart reads
 * one card into a DCardInfo and stages add, modify and restore on its owner. Permission demands
 * run as soon as a method is called, while the duplicate checks and SQL run only when the
 * handed-over delegate runs. Both classes share the table name, the column list and the condition
 * handling of DCardFormDomain.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Дисконтная карта (DCARD) в окне изменения карты (имена полей — как их пишет окно).</summary>
	[Serializable]
	public class DCardInfo
	{
		/// <summary>
		/// True only when LoadDataIntoDataSet found a row; when it is false every other field keeps
		/// its default, so ClntId is null and the strings are null.
		/// </summary>
		public bool RecordWasFound;
		public bool Delflag;
		public string DCardId;
		public string DCradCode;
		public string DCradName;
		/// <summary>
		/// Nullable so that a card without a client can be held; Add and Modify take a plain int
		/// instead, and there zero or less is written as NULL.
		/// </summary>
		public int? ClntId;
		public bool Locked;
		public bool IsPayment;
		public string PinCode;
	}

	#region Interfaces of the card windows

	public interface IDCardFormShowDCardDomain
	{
		DataTable Source { get; }
		string DCardIdColumnName { get; }
		string DCardCodeColumnName { get; }
		string DCardNameColumnName { get; }
		string DCardClntIdColumnName { get; }
		string DCardDelflagColumnName { get; }
		/// <summary>Не больше quantity карт (0 — без предела) по условию окна; возвращает число загруженных.</summary>
		int LoadData(int quantity, string whereClause);
		bool UpdateSource();
	}

	public interface IDCardFormDeletDCardDomain
	{
		void Delete(string dCardId);
	}

	public interface IDCardFormDCardDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IDCardFormShowDCardDomain IShow { get; }
		IDCardFormDeletDCardDomain IDelete { get; }
		IPermissions IPermissions { get; }
		int GetNumberOfDCardRecords(string whereClause);
	}

	public interface IDCardFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IDCardFormDCardDomain IDCardDomain { get; }
		IUpdateDCardFormDomain IUpdateDCardFormDomain { get; }
		void Save();
		void Clear();
	}

	public interface IUpdateDCardFormShowDCardDomain
	{
		DCardInfo Source { get; }
		string DCardIdColumnName { get; }
		string DCardCodeColumnName { get; }
		string DelflagColumnName { get; }
		void LoadDataIntoDataSet(string dCardId);
	}

	public interface IUpdateDCardFormAddDCardDomain
	{
		void Add(string dCardId, string dCardCode, string dCardName, int clntId, bool isPayment, bool locked, string pinCode);
	}

	public interface IUpdateDCardFormModifyDCardDomain
	{
		void Modify(string dCardId, string dCardCode, string dCardName, int clntId, bool isPayment, bool locked, string pinCode);
	}

	public interface IUpdateDCardFormRestoreDCardDomain
	{
		void Restore(string dCardId, string dCardCode, string dCardName, int clntId, bool isPayment, bool locked, string pinCode);
	}

	public interface IUpdateDCardFormDCardDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateDCardFormShowDCardDomain IShowDomain { get; }
		IUpdateDCardFormAddDCardDomain IAddDomain { get; }
		IUpdateDCardFormModifyDCardDomain IModifyDomain { get; }
		IUpdateDCardFormRestoreDCardDomain IRestoreDomain { get; }
		/// <summary>Карты по условию окна (коды в кавычках удвоены окном).</summary>
		DataTable GetData(string whereClause);
		string GetClntName(int clntId);
	}

	public interface IUpdateDCardFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateDCardFormDCardDomain IDCardDomain { get; }
		IChooseClntFormDomain IChooseClntFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>Окно карт: карты по условию (код или клиент), не больше предела профиля; удаление.</summary>
	internal class DCardFormDomain : BaseDomain, IDCardFormDomain, IDCardFormDCardDomain, IDCardFormShowDCardDomain, IDCardFormDeletDCardDomain
	{
		/// <summary>
		/// Also passed to the base constructor and reused by DCardPart, so both windows work on the
		/// same table.
		/// </summary>
		internal const string Table = "DCARD";
		/// <summary>
		/// Ends with WHERE, so every caller appends a condition; Where supplies 1 = 1 when the
		/// window gives none.
		/// </summary>
		internal const string Select = "SELECT DCARDID, DCARDCODE, DCARDNAME, CLNTID, DELFLAG FROM DCARD WHERE ";
		private DataTable source = new DataTable(Table);
		/// <summary>
		/// Quantity and condition of the last successful LoadData, kept so UpdateSource can repeat
		/// that exact query.
		/// </summary>
		private int loadedQuantity;
		private string loadedWhere;

		public DCardFormDomain()
			: base(Table)
		{
		}

		public IDCardFormDCardDomain IDCardDomain { get { return this; } }
		public IDCardFormShowDCardDomain IShow { get { return this; } }
		public IDCardFormDeletDCardDomain IDelete { get { return this; } }
		/// <summary>
		/// Builds a new instance with its own DCardPart and an empty DCardInfo on every read, so a
		/// caller must keep the returned reference to edit and save the same card.
		/// </summary>
		public IUpdateDCardFormDomain IUpdateDCardFormDomain { get { return new UpdateDCardFormDomain(); } }

		public IPermissions IPermissions
		{
			// Reads the current user's rights for the card window on each access instead of
			// keeping them.
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.DCardForm)); }
		}

		public DataTable Source { get { return source; } }
		public string DCardIdColumnName { get { return "DCARDID"; } }
		public string DCardCodeColumnName { get { return "DCARDCODE"; } }
		public string DCardNameColumnName { get { return "DCARDNAME"; } }
		public string DCardClntIdColumnName { get { return "CLNTID"; } }
		public string DCardDelflagColumnName { get { return "DELFLAG"; } }

		/// <summary>
		/// Null, empty or whitespace-only conditions become 1 = 1 so the SELECT and COUNT texts
		/// still end in a condition; for example "  " yields WHERE 1 = 1, which matches every row.
		/// Any other text is inserted as given.
		/// </summary>
		internal static string Where(string whereClause)
		{
			return string.IsNullOrEmpty(whereClause) || whereClause.Trim().Length == 0 ? "1 = 1" : whereClause;
		}

		public int LoadData(int quantity, string whereClause)
		{
			Inform("Загрузка данных...");
			// The limit is bound as a parameter: a quantity of 0 or below becomes int.MaxValue, so
			// 0 means no limit, while 50 returns at most the first 50 cards by code.
			DataTable table = SADataBase.Select(Select + Where(whereClause) + " ORDER BY DCARDCODE LIMIT :DELFLAG",
				SADataBase.P(Table, "DELFLAG", quantity > 0 ? quantity : int.MaxValue));
			table.TableName = Table;
			// The query runs before the start event, so a failing select raises no events and
			// leaves Source and the remembered query untouched; listeners see the swap between the
			// two events.
			RaiseSourceUpdatingWasStarted();
			source = table;
			loadedQuantity = quantity;
			loadedWhere = whereClause;
			RaiseSourceUpdatingWasFinished();
			return table.Rows.Count;
		}

		public bool UpdateSource()
		{
			// There is nothing to repeat before the first load. A load made with a null condition
			// also leaves loadedWhere null, so UpdateSource then returns false as well.
			if (loadedWhere == null)
				return false;
			LoadData(loadedQuantity, loadedWhere);
			// Reports whether the reloaded list has any rows, not whether the reload changed
			// anything.
			return source.Rows.Count != 0;
		}

		public int GetNumberOfDCardRecords(string whereClause)
		{
			// Uses the same condition handling as LoadData but no limit, so the count can exceed
			// what a limited LoadData returned.
			return SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM DCARD WHERE " + Where(whereClause)));
		}

		public void Delete(string dCardId)
		{
			// The right is demanded at the call; the UPDATE itself runs only when the delegate
			// handed to AddChange is run.
			CurrentSAUser.Instance.Demand(PermissionObject.DCardForm, Permission.Delete);
			AddChange(Table, delegate
			{
				// Soft delete: the row stays and only DELFLAG is set, which Update clears again.
				SADataBase.Execute("UPDATE DCARD SET DELFLAG = 1 WHERE DCARDID = :DCARDID", SADataBase.P(Table, "DCARDID", dCardId));
			});
		}
	}

	/// <summary>Окно изменения карты: добавление (ключ карты — её код), изменение, восстановление, выбор клиента.</summary>
	internal class UpdateDCardFormDomain : StagingDomain, IUpdateDCardFormDomain
	{
		private readonly DCardPart dCardPart;

		public UpdateDCardFormDomain()
		{
			// The part keeps this instance as owner, so its add, modify and restore stage their
			// work here.
			dCardPart = new DCardPart(this);
		}

		public IUpdateDCardFormDCardDomain IDCardDomain { get { return dCardPart; } }
		/// <summary>
		/// Returns a new instance on every read.
		/// </summary>
		public IChooseClntFormDomain IChooseClntFormDomain { get { return new ChooseClntFormDomain(); } }

		private class DCardPart : PartDomain, IUpdateDCardFormDCardDomain, IUpdateDCardFormShowDCardDomain, IUpdateDCardFormAddDCardDomain,
			IUpdateDCardFormModifyDCardDomain, IUpdateDCardFormRestoreDCardDomain
		{
			private const string Table = DCardFormDomain.Table;
			private readonly StagingDomain owner;
			/// <summary>
			/// Starts empty, with RecordWasFound false, until LoadDataIntoDataSet replaces it.
			/// </summary>
			private DCardInfo source = new DCardInfo();

			public DCardPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateDCardFormShowDCardDomain IShowDomain { get { return this; } }
			public IUpdateDCardFormAddDCardDomain IAddDomain { get { return this; } }
			public IUpdateDCardFormModifyDCardDomain IModifyDomain { get { return this; } }
			public IUpdateDCardFormRestoreDCardDomain IRestoreDomain { get { return this; } }
			public DCardInfo Source { get { return source; } }
			public string DCardIdColumnName { get { return "DCARDID"; } }
			public string DCardCodeColumnName { get { return "DCARDCODE"; } }
			public string DelflagColumnName { get { return "DELFLAG"; } }

			public void LoadDataIntoDataSet(string dCardId)
			{
				Inform("Загрузка данных...");
				// Looks the card up by key without a DELFLAG filter, so a deleted card can be
				// loaded and then restored.
				DataTable table = SADataBase.Select("SELECT * FROM DCARD WHERE DCARDID = :DCARDID", SADataBase.P(Table, "DCARDID", dCardId));
				DCardInfo info = new DCardInfo();
				if (table.Rows.Count != 0)
				{
					DataRow row = table.Rows[0];
					info.RecordWasFound = true;
					info.DCardId = SADataBase.ToStr(row["DCARDID"]);
					info.DCradCode = SADataBase.ToStr(row["DCARDCODE"]);
					info.DCradName = SADataBase.ToStr(row["DCARDNAME"]);
					info.ClntId = SADataBase.ToNullableInt(row["CLNTID"]);
					info.Locked = SADataBase.ToInt(row["LOCKED"]) != 0;
					info.IsPayment = SADataBase.ToInt(row["ISPAYMENT"]) != 0;
					info.PinCode = SADataBase.ToStr(row["PINCODE"]);
					info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
				}
				// The field is replaced, not filled in place: a DCardInfo taken from Source
				// earlier keeps its old values.
				source = info;
			}

			public DataTable GetData(string whereClause)
			{
				// Uses the shared SELECT and condition but adds neither ORDER BY nor a limit, and
				// no DELFLAG filter beyond what the condition holds.
				return SADataBase.Select(DCardFormDomain.Select + DCardFormDomain.Where(whereClause));
			}

			public string GetClntName(int clntId)
			{
				// The ?? turns a null result into an empty string for the window.
				return SADataBase.ToStr(SADataBase.Scalar("SELECT CLNTNAME FROM CLNT WHERE CLNTID = :CLNTID", SADataBase.P("CLNT", "CLNTID", clntId))) ?? "";
			}

			public void Add(string dCardId, string dCardCode, string dCardName, int clntId, bool isPayment, bool locked, string pinCode)
			{
				// Create is demanded now; the duplicate check and the INSERT below wait for the
				// staged delegate.
				CurrentSAUser.Instance.Demand(PermissionObject.DCardForm, Permission.Create);
				owner.Stage(Table, delegate
				{
					// A reused key is refused even if that card is deleted, but a code only if a
					// live card holds it: a deleted card with code 100 and another key does not
					// block adding code 100.
					if (SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM DCARD WHERE DCARDID = :DCARDID OR (DCARDCODE = :DCARDCODE AND DELFLAG = 0)",
						SADataBase.P(Table, "DCARDID", dCardId), SADataBase.P(Table, "DCARDCODE", dCardCode))) > 0)
						throw new ServerPolicyException(string.Format("Карта {0} уже есть.", dCardCode));
					// New cards always start with DELFLAG 0.
					SADataBase.Execute("INSERT INTO DCARD (DCARDID, DCARDCODE, DCARDNAME, CLNTID, ISPAYMENT, LOCKED, PINCODE, DELFLAG) " +
						"VALUES (:DCARDID, :DCARDCODE, :DCARDNAME, :CLNTID, :ISPAYMENT, :LOCKED, :PINCODE, 0)",
						Values(dCardId, dCardCode, dCardName, clntId, isPayment, locked, pinCode));
				});
			}

			public void Modify(string dCardId, string dCardCode, string dCardName, int clntId, bool isPayment, bool locked, string pinCode)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.DCardForm, Permission.Modify);
				Update(dCardId, dCardCode, dCardName, clntId, isPayment, locked, pinCode);
			}

			public void Restore(string dCardId, string dCardCode, string dCardName, int clntId, bool isPayment, bool locked, string pinCode)
			{
				// Restore differs from Modify only in demanding the Delete right; both write
				// through Update, which also clears DELFLAG.
				CurrentSAUser.Instance.Demand(PermissionObject.DCardForm, Permission.Delete);
				Update(dCardId, dCardCode, dCardName, clntId, isPayment, locked, pinCode);
			}

			private void Update(string dCardId, string dCardCode, string dCardName, int clntId, bool isPayment, bool locked, string pinCode)
			{
				owner.Stage(Table, delegate
				{
					// The card's own key is excluded, so saving a card with its unchanged code
					// passes, while another live card with that code makes the save fail.
					if (SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM DCARD WHERE DCARDCODE = :DCARDCODE AND DELFLAG = 0 AND DCARDID <> :DCARDID",
						SADataBase.P(Table, "DCARDID", dCardId), SADataBase.P(Table, "DCARDCODE", dCardCode))) > 0)
						throw new ServerPolicyException(string.Format("Карта {0} уже есть.", dCardCode));
					// DCARDID is the WHERE key and never changes; because DELFLAG is set to 0,
					// modifying a deleted card also brings it back.
					SADataBase.Execute("UPDATE DCARD SET DCARDCODE = :DCARDCODE, DCARDNAME = :DCARDNAME, CLNTID = :CLNTID, ISPAYMENT = :ISPAYMENT, " +
						"LOCKED = :LOCKED, PINCODE = :PINCODE, DELFLAG = 0 WHERE DCARDID = :DCARDID",
						Values(dCardId, dCardCode, dCardName, clntId, isPayment, locked, pinCode));
				});
			}

			private static DataProviders.QueryParam[] Values(string dCardId, string dCardCode, string dCardName, int clntId, bool isPayment,
				bool locked, string pinCode)
			{
				// One parameter set serves both INSERT and UPDATE. A clntId of 0 or less is bound
				// as NULL, so 0 leaves the card without a client, and the booleans are stored as 1
				// or 0.
				return new DataProviders.QueryParam[]
				{
					SADataBase.P(Table, "DCARDID", dCardId),
					SADataBase.P(Table, "DCARDCODE", dCardCode),
					SADataBase.P(Table, "DCARDNAME", dCardName),
					SADataBase.P(Table, "CLNTID", clntId > 0 ? (object)clntId : null),
					SADataBase.P(Table, "ISPAYMENT", isPayment ? 1 : 0),
					SADataBase.P(Table, "LOCKED", locked ? 1 : 0),
					SADataBase.P(Table, "PINCODE", pinCode)
				};
			}
		}
	}
}
