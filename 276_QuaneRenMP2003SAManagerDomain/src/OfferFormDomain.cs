/*
 * Serves the offer window and its edit window. The list part loads every offer, filters and caps
 * the rows in memory, and shows the result as a typed table; deleting marks the offer and its
 * sales-area rows deleted through the shared staging. The edit domain is created fresh on each
 * request: it reads one offer, checks the name against the others, and stages an insert or update.
 * Saving in either domain raises a static event that makes every open offer list reload with its
 * last filter and limit. Clear must therefore run when a window closes, to drop that subscription.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Акция (OFFER): название, код, ручная, акционная скидка по умолчанию (DISCOFFER); её назначают
	/// товарам, группам и упаковкам (их OFFERID), по точкам продаж — SAREAOFFER.
	/// </summary>
	[Serializable]
	public class OfferInfo
	{
		/// <summary>
		/// False on a new object; GetOffer and GetOfferInfo return such an object when no row
		/// matches.
		/// </summary>
		public bool RecordWasFound;
		public bool Delflag;
		/// <summary>
		/// -1 until the offer is read or Add assigns it a new key.
		/// </summary>
		public int OfferId = -1;
		public string OfferName = "";
		public int OfferCode;
		public bool OfferManual;
		/// <summary>
		/// Null means the offer has no default offer discount.
		/// </summary>
		public int? DiscOfferId;
	}

	#region Interfaces of the offer list window

	public interface IOfferFormShowOfferDomain
	{
		DataTable Source { get; }
		string OfferIdColumnName { get; }
		string OfferNameColumnName { get; }
		string OfferDelflagColumnName { get; }
		string OfferManualColumnName { get; }
		/// <summary>Акции по фильтру строк (DataColumn.Expression), не более limit; число загруженных.</summary>
		int LoadData(int limit, string rowFilter);
		bool UpdateSource();
	}

	public interface IOfferFormDeleteOfferDomain
	{
		void Delete(int offerId);
	}

	public interface IOfferFormOfferDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IOfferFormShowOfferDomain IShow { get; }
		IOfferFormDeleteOfferDomain IDelete { get; }
		IPermissions IPermissions { get; }
		/// <summary>
		/// These three counts cover rows that are not deleted and point to the offer; a table
		/// without an OFFERID column counts as zero.
		/// </summary>
		int GetNumberOfNotDeletedArtRecords(int offerId);
		int GetNumberOfNotDeletedGrpRecords(int offerId);
		int GetNumberOfNotDeletedPackRecords(int offerId);
		/// <summary>Число акций по фильтру строк, без предела загрузки.</summary>
		int GetNumberOfOfferRecords(string rowFilter);
	}

	public interface IOfferFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IOfferFormOfferDomain IOffer { get; }
		IUpdateOfferFormDomain IUpdateOffer { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>Окно изменения акции.</summary>
	public interface IUpdateOfferFormDomain
	{
		/// <summary>Действующие акционные скидки: код — название, по названию.</summary>
		List<KeyValuePair<int, string>> GetDiscOffers();
		OfferInfo GetOffer(int offerId);
		/// <summary>Акция с этим именем (без учёта регистра и пробелов по краям), удалённая тоже.</summary>
		OfferInfo GetOfferInfo(string offerName);
		void Add(OfferInfo offerInfo);
		void Modify(OfferInfo offerInfo);
		void Restore(OfferInfo offerInfo);
		void Save();
		void Clear();
	}

	/// <summary>
	/// Окно акций: список (OFFER) по фильтру окна, удаление; окно изменения получает свой домен.
	/// </summary>
	internal class OfferFormDomain : IOfferFormDomain
	{
		/// <summary>
		/// Used as the list table's name and as the table name for staged writes and parameters.
		/// </summary>
		private const string Table = "OFFER";

		/// <summary>Акции записаны: открытые списки акций перечитываются.</summary>
		private static event Action OffersSaved;

		/// <summary>Извещает открытые списки; ошибка одного окна не мешает остальным и записи.</summary>
		private static void Notify(Action handlers)
		{
			if (handlers == null)
				return;
			// Each handler runs on its own, so an exception from one window is logged and the
			// other windows still reload; the save itself has already completed by then.
			foreach (Action handler in handlers.GetInvocationList())
			{
				try { handler(); }
				catch (Exception ex) { QuaneRen.Globals.Log.Write(ex); }
			}
		}

		private OfferStaging staging;
		private OfferListPart list;

		private OfferStaging Staging
		{
			get
			{
				// Created on first use, so the event and the list share one staging instance.
				if (staging == null)
					staging = new OfferStaging();
				return staging;
			}
		}

		private OfferListPart List
		{
			get
			{
				// The list stages its deletes into the same staging instance, so this domain's
				// Save writes them.
				if (list == null)
					list = new OfferListPart(Staging);
				return list;
			}
		}

		public event InfoEventHandler NeedToUpdateDBOperationInformation
		{
			// Subscribing here creates the staging if needed and attaches straight to its event.
			add { Staging.NeedToUpdateDBOperationInformation += value; }
			remove { Staging.NeedToUpdateDBOperationInformation -= value; }
		}

		public IOfferFormOfferDomain IOffer { get { return List; } }

		/// <summary>
		/// Returns a new edit domain on every access, each with its own staged work. A caller must
		/// keep the returned object between the Add or Modify call and Save.
		/// </summary>
		public IUpdateOfferFormDomain IUpdateOffer { get { return new UpdateOfferFormDomain(); } }

		public void Save()
		{
			// Notification follows the write, so lists reload only after a successful save; if
			// saving throws, no list is told.
			Staging.Save();
			RaiseOffersSaved();
		}

		public void Clear()
		{
			// Unsubscribing matters because the event is static: without it, a closed list stays
			// referenced and keeps reloading on later saves.
			if (list != null)
				list.Close();
			if (staging != null)
				staging.Clear();
		}

		private static void RaiseOffersSaved()
		{
			Notify(OffersSaved);
		}

		private class OfferStaging : StagingDomain
		{
		}

		/// <summary>
		/// One object acts as the offer part, the display part and the delete part; each load
		/// replaces its table.
		/// </summary>
		private class OfferListPart : PartDomain, IOfferFormOfferDomain, IOfferFormShowOfferDomain, IOfferFormDeleteOfferDomain
		{
			private readonly StagingDomain owner;
			private DataTable source;
			private int loadedLimit;
			private string loadedFilter = "";

			public OfferListPart(StagingDomain owner)
			{
				this.owner = owner;
				// Every loaded table is cloned from this column set.
				source = new DataTable(Table);
				source.Columns.Add("OFFERID", typeof(int));
				source.Columns.Add("OFFERNAME", typeof(string));
				source.Columns.Add("OFFERMANUAL", typeof(int));
				source.Columns.Add("DELFLAG", typeof(int));
				// Subscribes at construction; Close is the only place that removes the
				// subscription.
				OffersSaved += OnOffersSaved;
			}

			/// <summary>Окно перечитывает список через UpdateSource.</summary>
			private void OnOffersSaved()
			{
				RaiseInterfaceNeedToUpdateSource();
			}

			public void Close()
			{
				OffersSaved -= OnOffersSaved;
			}

			public IOfferFormShowOfferDomain IShow { get { return this; } }
			public IOfferFormDeleteOfferDomain IDelete { get { return this; } }

			public IPermissions IPermissions
			{
				get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.OfferForm)); }
			}

			public DataTable Source { get { return source; } }
			public string OfferIdColumnName { get { return "OFFERID"; } }
			public string OfferNameColumnName { get { return "OFFERNAME"; } }
			public string OfferDelflagColumnName { get { return "DELFLAG"; } }
			public string OfferManualColumnName { get { return "OFFERMANUAL"; } }

			/// <summary>Все акции; фильтр окна отбирает строки уже в памяти, в запрос он не попадает.</summary>
			private DataRow[] Select(string rowFilter)
			{
				// Reads all offers on every call; a null OFFERMANUAL is read as 0.
				DataTable all = SADataBase.Select(
					"SELECT OFFERID, OFFERNAME, COALESCE(OFFERMANUAL, 0) AS OFFERMANUAL, DELFLAG FROM OFFER ORDER BY OFFERNAME, OFFERID");
				// Copying into a clone of source gives the filter typed columns, so an expression
				// such as OFFERMANUAL = 1 compares numbers.
				DataTable typed = source.Clone();
				foreach (DataRow row in all.Rows)
				{
					typed.Rows.Add(SADataBase.ToInt(row["OFFERID"]), SADataBase.ToStr(row["OFFERNAME"]) ?? "",
						SADataBase.ToInt(row["OFFERMANUAL"]), SADataBase.ToInt(row["DELFLAG"]));
				}
				// A null filter becomes empty, which selects every row; the rows come sorted by
				// name and then by id.
				return typed.Select(rowFilter ?? "", "OFFERNAME, OFFERID");
			}

			public int LoadData(int limit, string rowFilter)
			{
				Inform("Загрузка данных...");
				DataRow[] rows = Select(rowFilter);
				DataTable table = source.Clone();
				// A limit of zero or less loads everything. With 250 matching offers and a limit
				// of 100, only the first 100 by name are kept, and 100 is returned.
				for (int i = 0; i < rows.Length && (limit <= 0 || i < limit); i++)
					table.ImportRow(rows[i]);
				// The new table is built before the start event, so listeners see only the swap of
				// source between the two events.
				RaiseSourceUpdatingWasStarted();
				source = table;
				loadedLimit = limit;
				// Remembered so that UpdateSource and save notifications reload with the same
				// filter and limit.
				loadedFilter = rowFilter;
				RaiseSourceUpdatingWasFinished();
				return table.Rows.Count;
			}

			public bool UpdateSource()
			{
				LoadData(loadedLimit, loadedFilter);
				// Always reports success; errors from loading propagate instead.
				return true;
			}

			public int GetNumberOfOfferRecords(string rowFilter)
			{
				// Counts all filtered matches and ignores the limit, so the window can show how
				// many rows were left out.
				return Select(rowFilter).Length;
			}

			public int GetNumberOfNotDeletedArtRecords(int offerId)
			{
				return CountUsing("ART", offerId);
			}

			public int GetNumberOfNotDeletedGrpRecords(int offerId)
			{
				return CountUsing("GRP", offerId);
			}

			public int GetNumberOfNotDeletedPackRecords(int offerId)
			{
				return CountUsing("PACK", offerId);
			}

			/// <summary>
			/// Действующие записи таблицы с этой акцией; таблицы без поля OFFERID (или без самой таблицы)
			/// акцию не используют.
			/// </summary>
			private static int CountUsing(string table, int offerId)
			{
				// Only constant table names reach this method; the name is concatenated into the
				// queries below.
				if (!SADataBase.DataBase.HasDir(table))
					return 0;
				// WHERE 1 = 0 returns only the columns, which shows whether the table has OFFERID
				// at all.
				if (!SADataBase.Select("SELECT * FROM " + table + " WHERE 1 = 0").Columns.Contains("OFFERID"))
					return 0;
				return SADataBase.ToInt(SADataBase.Scalar(
					"SELECT COUNT(*) FROM " + table + " WHERE OFFERID = :OFFERID AND DELFLAG = 0",
					SADataBase.P(table, "OFFERID", offerId)));
			}

			/// <summary>Акция удаляется вместе со своими акциями по точкам продаж.</summary>
			public void Delete(int offerId)
			{
				// Permission is checked when the delete is requested, before anything is staged.
				CurrentSAUser.Instance.Demand(PermissionObject.OfferForm, Permission.Delete);
				// The two updates are handed to Stage and do not run here; they are written when
				// the owner's staged work is saved, and the offer's SAREAOFFER rows are marked
				// deleted along with it.
				owner.Stage(Table, delegate
				{
					SADataBase.Execute("UPDATE OFFER SET DELFLAG = 1 WHERE OFFERID = :OFFERID", SADataBase.P(Table, "OFFERID", offerId));
					SADataBase.Execute("UPDATE SAREAOFFER SET DELFLAG = 1 WHERE OFFERID = :OFFERID", SADataBase.P("SAREAOFFER", "OFFERID", offerId));
				});
			}
		}

		/// <summary>Одна акция окна изменения; Save записывает добавление, изменение или восстановление.</summary>
		private class UpdateOfferFormDomain : StagingDomain, IUpdateOfferFormDomain
		{
			/// <summary>
			/// Callers append the WHERE clause; Read relies on these columns.
			/// </summary>
			private const string SelectOffer = "SELECT OFFERID, OFFERNAME, OFFERCODE, OFFERMANUAL, DISCOFFERID, DELFLAG FROM OFFER ";

			public List<KeyValuePair<int, string>> GetDiscOffers()
			{
				List<KeyValuePair<int, string>> result = new List<KeyValuePair<int, string>>();
				foreach (DataRow row in SADataBase.Select(
					"SELECT DISCOFFERID, DISCOFFERNAME FROM DISCOFFER WHERE DELFLAG = 0 ORDER BY DISCOFFERNAME, DISCOFFERID").Rows)
				{
					// Null names become empty strings, so the list never shows null.
					result.Add(new KeyValuePair<int, string>(SADataBase.ToInt(row["DISCOFFERID"]), SADataBase.ToStr(row["DISCOFFERNAME"]) ?? ""));
				}
				return result;
			}

			public OfferInfo GetOffer(int offerId)
			{
				DataTable table = SADataBase.Select(SelectOffer + "WHERE OFFERID = :OFFERID", SADataBase.P(Table, "OFFERID", offerId));
				// When no row matches, the result is a default object with RecordWasFound false
				// and OfferId -1.
				return table.Rows.Count == 0 ? new OfferInfo() : Read(table.Rows[0]);
			}

			public OfferInfo GetOfferInfo(string offerName)
			{
				// The match ignores case and surrounding spaces. Ordering by DELFLAG and then
				// OFFERID makes a live offer win over a deleted one of the same name, and then the
				// lowest id wins.
				DataTable table = SADataBase.Select(
					SelectOffer + "WHERE UPPER(TRIM(OFFERNAME)) = UPPER(TRIM(:OFFERNAME)) ORDER BY DELFLAG, OFFERID",
					SADataBase.P(Table, "OFFERNAME", offerName ?? ""));
				return table.Rows.Count == 0 ? new OfferInfo() : Read(table.Rows[0]);
			}

			/// <summary>Новая акция: ключ резервируется сразу (вне транзакции Save).</summary>
			public void Add(OfferInfo offerInfo)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.OfferForm, Permission.Create);
				// The key is taken before staging, so the caller sees the new OfferId at once,
				// even if the staged insert is never saved.
				offerInfo.OfferId = SADataBase.NewId(Table, "OFFERID");
				Stage(Table, delegate
				{
					// The name check runs inside the staged work, so it sees the data as it is at
					// save time.
					CheckName(offerInfo);
					SADataBase.Execute(
						"INSERT INTO OFFER (OFFERID, OFFERNAME, OFFERCODE, OFFERMANUAL, DISCOFFERID, DELFLAG) " +
						"VALUES (:OFFERID, :OFFERNAME, :OFFERCODE, :OFFERMANUAL, :DISCOFFERID, 0)", Values(offerInfo).ToArray());
				});
			}

			public void Modify(OfferInfo offerInfo)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.OfferForm, Permission.Modify);
				Update(offerInfo);
			}

			public void Restore(OfferInfo offerInfo)
			{
				// Restoring needs the delete permission rather than the modify permission; both
				// paths share Update.
				CurrentSAUser.Instance.Demand(PermissionObject.OfferForm, Permission.Delete);
				Update(offerInfo);
			}

			/// <summary>Записывает изменения; открытые списки акций перечитываются.</summary>
			public new void Save()
			{
				// Declared with new, so a call through a StagingDomain reference runs only the
				// base save and open lists are not told; the interface maps to this method.
				base.Save();
				RaiseOffersSaved();
			}

			private void Update(OfferInfo offerInfo)
			{
				Stage(Table, delegate
				{
					CheckName(offerInfo);
					List<DataProviders.QueryParam> values = Values(offerInfo);
					// DELFLAG is always reset to 0, so modifying a deleted offer also restores it.
					values.Add(SADataBase.P(Table, "DELFLAG", 0));
					SADataBase.Execute(
						"UPDATE OFFER SET OFFERNAME = :OFFERNAME, OFFERCODE = :OFFERCODE, OFFERMANUAL = :OFFERMANUAL, " +
						"DISCOFFERID = :DISCOFFERID, DELFLAG = :DELFLAG WHERE OFFERID = :OFFERID", values.ToArray());
				});
			}

			private void CheckName(OfferInfo offerInfo)
			{
				// The lookup includes deleted offers, so a name held by any other offer is
				// refused: renaming offer 7 to the name of offer 3 throws, while keeping offer 7's
				// own name passes.
				OfferInfo other = GetOfferInfo(offerInfo.OfferName);
				if (other.RecordWasFound && other.OfferId != offerInfo.OfferId)
					throw new ServerPolicyException("Акция с таким именем уже есть.");
			}

			private static List<DataProviders.QueryParam> Values(OfferInfo offerInfo)
			{
				// Names are trimmed before writing, and the manual flag becomes 1 or 0; the
				// OFFERID parameter is the key in both the insert and the update.
				return new List<DataProviders.QueryParam>
				{
					SADataBase.P(Table, "OFFERID", offerInfo.OfferId),
					SADataBase.P(Table, "OFFERNAME", (offerInfo.OfferName ?? "").Trim()),
					SADataBase.P(Table, "OFFERCODE", offerInfo.OfferCode),
					SADataBase.P(Table, "OFFERMANUAL", offerInfo.OfferManual ? 1 : 0),
					SADataBase.P(Table, "DISCOFFERID", SADataBase.Db(offerInfo.DiscOfferId))
				};
			}

			private static OfferInfo Read(DataRow row)
			{
				OfferInfo info = new OfferInfo();
				info.RecordWasFound = true;
				info.OfferId = SADataBase.ToInt(row["OFFERID"]);
				info.OfferName = SADataBase.ToStr(row["OFFERNAME"]) ?? "";
				info.OfferCode = SADataBase.ToInt(row["OFFERCODE"]);
				// Any nonzero stored value counts as manual; DELFLAG below is read the same way.
				info.OfferManual = SADataBase.ToInt(row["OFFERMANUAL"]) != 0;
				info.DiscOfferId = SADataBase.ToNullableInt(row["DISCOFFERID"]);
				info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
				return info;
			}
		}
	}
}
