/*
 * Backs the nomenclature window with four sub-domains: groups, articles, price levels and packs.
 * Each is a BaseDomain that selects a DataTable, raises events around replacing its Source, and
 * queues deletes or group moves through AddChange. Query results pass through Typed or a fixed
 * schema, so the UI always gets Int32 or Int16 key columns and a primary key whatever types the
 * provider returns. Save applies the group changes before the article changes, and Clear resets
 * all four. The article domain remembers its last group and price level so that UpdateSource can
 * repeat the selection.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	#region Interfaces of the nomenclature window

	public interface INomenclatureFormShowGroupDomain
	{
		/// <summary>Все группы товаров (удалённые тоже): GRPID, GRPNAME, PARENTGRPID, DELFLAG.</summary>
		DataTable Source { get; }
		string GrpIdColumnName { get; }
		string GrpNameColumnName { get; }
		string ParentGrpIdColumnName { get; }
		string GrpDelflagColumnName { get; }
		void LoadData();
		void UpdateSource();
	}

	public interface INomenclatureFormDeleteGroupDomain
	{
		void Delete(int grpId);
	}

	public interface INomenclatureFormGroupDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		INomenclatureFormShowGroupDomain IShowDomain { get; }
		INomenclatureFormDeleteGroupDomain IDeleteDomain { get; }
		IPermissions IPermissions { get; }
		/// <summary>Группа товара; нет товара — 0.</summary>
		int GetGrpIdByArtId(int artId);
	}

	public interface INomenclatureFormShowArtDomain
	{
		/// <summary>Товары группы (ключ — ARTID): ARTID, ARTCODE, ARTNAME.</summary>
		DataTable Source { get; }
		string SourceName { get; }
		string ArtIdColumnName { get; }
		string ArtCodeColumnName { get; }
		string ArtNameColumnName { get; }
		/// <summary>Товары группы, у которых есть цена на уровне цен.</summary>
		void LoadData(int prcLevelId, int groupId, bool deleted);
		void LoadData(int groupId, bool deleted);
		/// <summary>Перечитывает последнюю выборку, действующие или удалённые.</summary>
		void UpdateSource(bool deleted);
	}

	public interface INomenclatureFormDeleteArtDomain
	{
		void Delete(int artId);
	}

	public interface INomenclatureFormModifyArtDomain
	{
		void SetGroup(int artId, int groupId);
	}

	public interface INomenclatureFormArtDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		INomenclatureFormShowArtDomain IShowDomain { get; }
		INomenclatureFormDeleteArtDomain IDeleteDomain { get; }
		INomenclatureFormModifyArtDomain IModifyDomain { get; }
		IPermissions IPermissions { get; }
		/// <summary>Товар действующего штрихкода упаковки; нет — 0.</summary>
		int GetArtIdByExBarcCode(string exBarcCode);
		int GetNumberNotDeletedArtRecords(int grpId);
		/// <summary>Действующие подгруппы группы.</summary>
		int GetNumberNotDeletedGrpRecords(int grpId);
	}

	public interface INomenclatureFormShowPrclevelDomain
	{
		DataTable Source { get; }
		string PrclevelIdColumnName { get; }
		string PrclevelNameColumnName { get; }
		/// <summary>Уровни цен точки продаж; точки нет (null, -1) — все действующие.</summary>
		void LoadData(int? sareaId);
		void UpdateSource(int? sareaId);
	}

	public interface INomenclatureFormPrclevelDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		INomenclatureFormShowPrclevelDomain IShowDomain { get; }
	}

	public interface INomenclatureFormShowPackDomain
	{
		/// <summary>Упаковки товара (ключ — PACKID): PACKNAME, PACKPRICE на уровне цен, ISDEFAULT — Int16.</summary>
		DataTable Source { get; }
		string SourceName { get; }
		string PackPackNameColumnName { get; }
		string PackPrcPackPriceColumnName { get; }
		string PackIsDefaultColumnName { get; }
		void LoadData(int artId, int? prcLevelId);
		void UpdateSource(int artId, int prcLevelId);
	}

	public interface INomenclatureFormPackDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		INomenclatureFormShowPackDomain IShowDomain { get; }
		/// <summary>Упаковка товара по умолчанию; нет — 0.</summary>
		int GetPackIdByArtId(int artId);
	}

	/// <summary>Окно номенклатуры: дерево групп, товары группы, упаковки товара на уровне цен.</summary>
	public interface INomenclatureFormDomain
	{
		INomenclatureFormGroupDomain IGroupDomain { get; }
		INomenclatureFormArtDomain IArtDomain { get; }
		INomenclatureFormPrclevelDomain IPrcLevelDomain { get; }
		INomenclatureFormPackDomain IPackDomain { get; }
		IArtSearchingFormDomain IArtSearchingFormDomain { get; }
		IUpdateGroupFormDomain IUpdateGroupFormDomain { get; }
		IUpdateNomenclatureFormDomain IUpdateNomenclatureFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	internal class NomenclatureFormDomain : INomenclatureFormDomain
	{
		/// <summary>
		/// Created once with the form domain and returned by the interface properties below, so
		/// every caller works with the same Source tables and event subscriptions.
		/// </summary>
		private readonly GroupDomain groupDomain = new GroupDomain();
		private readonly ArtDomain artDomain = new ArtDomain();
		private readonly PrcLevelDomain prcLevelDomain = new PrcLevelDomain();
		private readonly PackDomain packDomain = new PackDomain();

		public INomenclatureFormGroupDomain IGroupDomain { get { return groupDomain; } }
		public INomenclatureFormArtDomain IArtDomain { get { return artDomain; } }
		public INomenclatureFormPrclevelDomain IPrcLevelDomain { get { return prcLevelDomain; } }
		public INomenclatureFormPackDomain IPackDomain { get { return packDomain; } }
		/// <summary>
		/// Unlike the four sub-domains, these dialog domains are new instances on every property
		/// read. State set through one read is not visible through the next.
		/// </summary>
		public IArtSearchingFormDomain IArtSearchingFormDomain { get { return new ArtSearchingFormDomain(); } }
		public IUpdateGroupFormDomain IUpdateGroupFormDomain { get { return new UpdateGroupFormDomain(); } }
		public IUpdateNomenclatureFormDomain IUpdateNomenclatureFormDomain { get { return new UpdateNomenclatureFormDomain(); } }

		/// <summary>Записывает удаление групп и товаров и перенос товаров в другую группу.</summary>
		public void Save()
		{
			// Group changes go first. The emptiness check inside a queued group delete therefore
			// sees articles as they were before any article delete or move queued in artDomain is
			// applied.
			groupDomain.Save();
			artDomain.Save();
		}

		public void Clear()
		{
			// Price levels and packs are cleared too, although Save never touches them because
			// they queue no changes.
			groupDomain.Clear();
			artDomain.Clear();
			prcLevelDomain.Clear();
			packDomain.Clear();
		}

		/// <summary>
		/// Builds a new Permissions object from the current user's rights on every call. Nothing is
		/// cached, so each IPermissions read reflects the rights at that moment.
		/// </summary>
		private static IPermissions NomenclaturePermissions()
		{
			return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.NomenclatureForm));
		}

		/// <summary>Таблица выборки с ключом: столбцы целых — Int32, shortColumns — Int16.</summary>
		private static DataTable Typed(DataTable table, string name, string key, string[] intColumns, params string[] shortColumns)
		{
			// Copies the column names into a new table. Columns named in intColumns become Int32
			// and those in shortColumns become Int16; all others keep the provider's type. A name
			// in both lists becomes Int32, because intColumns is checked first.
			DataTable result = new DataTable(name);
			foreach (DataColumn column in table.Columns)
			{
				Type type = column.DataType;
				if (Array.IndexOf(intColumns, column.ColumnName) >= 0)
					type = typeof(int);
				else if (Array.IndexOf(shortColumns, column.ColumnName) >= 0)
					type = typeof(short);
				result.Columns.Add(column.ColumnName, type);
			}
			foreach (DataRow row in table.Rows)
			{
				DataRow copy = result.NewRow();
				foreach (DataColumn column in table.Columns)
				{
					object value = row[column];
					// DBNull is copied unchanged, and a value is converted only when its column
					// type was changed. For example, a provider Decimal 15 in GRPID becomes Int32
					// 15, while a value outside the Int32 or Int16 range makes Convert.ChangeType
					// throw OverflowException.
					if (value != DBNull.Value && result.Columns[column.ColumnName].DataType != column.DataType)
						value = Convert.ChangeType(value, result.Columns[column.ColumnName].DataType);
					copy[column.ColumnName] = value;
				}
				result.Rows.Add(copy);
			}
			// Setting PrimaryKey throws if the key column holds duplicates or nulls. AcceptChanges
			// marks all rows Unchanged, so the UI does not treat them as pending additions.
			result.PrimaryKey = new DataColumn[] { result.Columns[key] };
			result.AcceptChanges();
			return result;
		}

		/// <summary>
		/// One object serves as the group domain and as its show and delete views. IShowDomain and
		/// IDeleteDomain return this, so they share Source and the events.
		/// </summary>
		private class GroupDomain : BaseDomain, INomenclatureFormGroupDomain, INomenclatureFormShowGroupDomain, INomenclatureFormDeleteGroupDomain
		{
			/// <summary>
			/// An empty placeholder until LoadData replaces it. The reference changes on every
			/// load, so callers must read Source again after SourceUpdatingWasFinished instead of
			/// keeping the old table.
			/// </summary>
			private DataTable source = new DataTable("GRP");

			public GroupDomain()
				: base("GRP")
			{
			}

			public INomenclatureFormShowGroupDomain IShowDomain { get { return this; } }
			public INomenclatureFormDeleteGroupDomain IDeleteDomain { get { return this; } }
			public IPermissions IPermissions { get { return NomenclaturePermissions(); } }
			public DataTable Source { get { return source; } }
			public string GrpIdColumnName { get { return "GRPID"; } }
			public string GrpNameColumnName { get { return "GRPNAME"; } }
			public string ParentGrpIdColumnName { get { return "PARENTGRPID"; } }
			public string GrpDelflagColumnName { get { return "DELFLAG"; } }

			public void LoadData()
			{
				Inform("Загрузка данных...");
				// Loads all groups, deleted ones included, ordered by name and then id, so equal
				// names keep a stable order. GRPID, PARENTGRPID and DELFLAG become Int32, and a
				// null parent stays DBNull rather than 0.
				source = Typed(SADataBase.Select("SELECT GRPID, GRPNAME, PARENTGRPID, DELFLAG FROM GRP ORDER BY GRPNAME, GRPID"),
					"GRP", "GRPID", new string[] { "GRPID", "PARENTGRPID", "DELFLAG" });
				// Unlike the other loads, only the finished event is raised here; there is no
				// started event.
				RaiseSourceUpdatingWasFinished();
			}

			public void UpdateSource()
			{
				LoadData();
			}

			public int GetGrpIdByArtId(int artId)
			{
				return SADataBase.ToInt(SADataBase.Scalar("SELECT GRPID FROM ART WHERE ARTID = :ARTID", SADataBase.P("ART", "ARTID", artId)));
			}

			/// <summary>Удаляется пустая группа: без действующих товаров и подгрупп.</summary>
			public void Delete(int grpId)
			{
				// The permission is demanded at once, while the emptiness check runs inside the
				// queued delegate. A group that gains an active article or subgroup between this
				// call and the moment the change is applied is therefore still refused.
				CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Delete);
				AddChange("GRP", delegate
				{
					// Both active articles and active child groups block the delete. Deleted
					// children do not.
					if (ArtDomain.NotDeletedArts(grpId) > 0 || ArtDomain.NotDeletedGroups(grpId) > 0)
						throw new ServerPolicyException("В группе есть товары или подгруппы: она не может быть удалена.");
					// Soft delete: only DELFLAG is set, and the row stays.
					SADataBase.Execute("UPDATE GRP SET DELFLAG = 1 WHERE GRPID = :GRPID", SADataBase.P("GRP", "GRPID", grpId));
				});
			}
		}

		private class ArtDomain : BaseDomain, INomenclatureFormArtDomain, INomenclatureFormShowArtDomain,
			INomenclatureFormDeleteArtDomain, INomenclatureFormModifyArtDomain
		{
			/// <summary>
			/// Has the ART columns and primary key from the start, so the grid can bind before the
			/// first load.
			/// </summary>
			private DataTable source = NewSource();
			/// <summary>
			/// -1 means nothing has been loaded yet, and UpdateSource then does nothing. A null
			/// lastPrcLevelId means the last load had no price-level filter.
			/// </summary>
			private int lastGroupId = -1;
			private int? lastPrcLevelId;

			public ArtDomain()
				: base("ART")
			{
			}

			public INomenclatureFormShowArtDomain IShowDomain { get { return this; } }
			public INomenclatureFormDeleteArtDomain IDeleteDomain { get { return this; } }
			public INomenclatureFormModifyArtDomain IModifyDomain { get { return this; } }
			public IPermissions IPermissions { get { return NomenclaturePermissions(); } }
			public DataTable Source { get { return source; } }
			public string SourceName { get { return "ART"; } }
			public string ArtIdColumnName { get { return "ARTID"; } }
			public string ArtCodeColumnName { get { return "ARTCODE"; } }
			public string ArtNameColumnName { get { return "ARTNAME"; } }

			private static DataTable NewSource()
			{
				DataTable table = new DataTable("ART");
				table.Columns.Add("ARTID", typeof(int));
				table.Columns.Add("ARTCODE", typeof(int));
				table.Columns.Add("ARTNAME", typeof(string));
				table.PrimaryKey = new DataColumn[] { table.Columns["ARTID"] };
				return table;
			}

			public void LoadData(int prcLevelId, int groupId, bool deleted)
			{
				// Passes the price level on, so later UpdateSource calls keep filtering by it. The
				// two-argument overload below clears that filter.
				Load(prcLevelId, groupId, deleted);
			}

			public void LoadData(int groupId, bool deleted)
			{
				Load(null, groupId, deleted);
			}

			public void UpdateSource(bool deleted)
			{
				if (lastGroupId >= 0)
					Load(lastPrcLevelId, lastGroupId, deleted);
			}

			private void Load(int? prcLevelId, int groupId, bool deleted)
			{
				Inform("Загрузка данных...");
				DataTable table;
				// With a price level, only articles that have at least one active pack with an
				// active price on that level are listed. For example, an article whose only pack
				// is priced on level 2 is hidden when level 3 is chosen. Deleted packs and prices
				// never count, even when deleted articles are listed.
				if (prcLevelId.HasValue)
					table = SADataBase.Select("SELECT A.ARTID, A.ARTCODE, A.ARTNAME FROM ART A WHERE A.GRPID = :GRPID AND A.DELFLAG = :DELFLAG " +
						"AND EXISTS (SELECT 1 FROM PACK P JOIN PACKPRC PR ON PR.PACKID = P.PACKID WHERE P.ARTID = A.ARTID AND P.DELFLAG = 0 " +
						"AND PR.DELFLAG = 0 AND PR.PRCLEVELID = :PRCLEVELID) ORDER BY A.ARTNAME, A.ARTID",
						SADataBase.P("ART", "GRPID", groupId), SADataBase.P("ART", "DELFLAG", deleted ? 1 : 0),
						SADataBase.P("PACKPRC", "PRCLEVELID", prcLevelId.Value));
				else
					table = SADataBase.Select("SELECT ARTID, ARTCODE, ARTNAME FROM ART WHERE GRPID = :GRPID AND DELFLAG = :DELFLAG ORDER BY ARTNAME, ARTID",
						SADataBase.P("ART", "GRPID", groupId), SADataBase.P("ART", "DELFLAG", deleted ? 1 : 0));
				// The select runs before the started event, so a failing query leaves Source and
				// the remembered selection unchanged.
				RaiseSourceUpdatingWasStarted();
				source = Typed(table, "ART", "ARTID", new string[] { "ARTID", "ARTCODE" });
				// The selection is remembered only after a successful load. UpdateSource repeats
				// it with the deleted flag it is given, which may differ.
				lastGroupId = groupId;
				lastPrcLevelId = prcLevelId;
				RaiseSourceUpdatingWasFinished();
			}

			public int GetArtIdByExBarcCode(string exBarcCode)
			{
				// A null barcode is searched as an empty string. ORDER BY puts the lowest EXBARCID
				// first, which is the row a scalar read returns when the same barcode matches
				// several active packs.
				return SADataBase.ToInt(SADataBase.Scalar("SELECT P.ARTID FROM EXBARC E JOIN PACK P ON P.PACKID = E.PACKID " +
					"WHERE E.EXBARCBODY = :EXBARCBODY AND E.DELFLAG = 0 AND P.DELFLAG = 0 ORDER BY E.EXBARCID",
					SADataBase.P("EXBARC", "EXBARCBODY", exBarcCode ?? "")));
			}

			public int GetNumberNotDeletedArtRecords(int grpId)
			{
				return NotDeletedArts(grpId);
			}

			public int GetNumberNotDeletedGrpRecords(int grpId)
			{
				return NotDeletedGroups(grpId);
			}

			/// <summary>
			/// Internal and static so that the queued check in GroupDomain.Delete can use these
			/// counts without an instance.
			/// </summary>
			internal static int NotDeletedArts(int grpId)
			{
				return SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM ART WHERE GRPID = :GRPID AND DELFLAG = 0",
					SADataBase.P("ART", "GRPID", grpId)));
			}

			internal static int NotDeletedGroups(int grpId)
			{
				return SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM GRP WHERE PARENTGRPID = :PARENTGRPID AND DELFLAG = 0",
					SADataBase.P("GRP", "PARENTGRPID", grpId)));
			}

			/// <summary>Товар удаляется с упаковками и их штрихкодами (восстановление поднимает их снова).</summary>
			public void Delete(int artId)
			{
				// Like the group delete, the permission is demanded now, and the updates run when
				// the queued change is applied.
				CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Delete);
				AddChange("ART", delegate
				{
					QueryParam id = SADataBase.P("ART", "ARTID", artId);
					// Order matters: barcodes are found through the article's still-active packs.
					// If PACK were flagged first, this subquery would be empty and the barcodes
					// would stay active.
					SADataBase.Execute("UPDATE EXBARC SET DELFLAG = 1 WHERE PACKID IN (SELECT PACKID FROM PACK WHERE ARTID = :ARTID AND DELFLAG = 0)",
						SADataBase.P("PACK", "ARTID", artId));
					// Flags every pack of the article, including packs that were already deleted.
					SADataBase.Execute("UPDATE PACK SET DELFLAG = 1 WHERE ARTID = :ARTID", SADataBase.P("PACK", "ARTID", artId));
					SADataBase.Execute("UPDATE ART SET DELFLAG = 1 WHERE ARTID = :ARTID", id);
				});
			}

			public void SetGroup(int artId, int groupId)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Modify);
				AddChange("ART", delegate
				{
					// The target group must exist and be active at the moment the change is
					// applied. Otherwise ServerPolicyException is thrown before the update runs.
					if (SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM GRP WHERE GRPID = :GRPID AND DELFLAG = 0",
						SADataBase.P("GRP", "GRPID", groupId))) == 0)
						throw new ServerPolicyException("Группа не найдена или удалена.");
					// Only GRPID changes. The article's packs, barcodes and DELFLAG are left as
					// they are.
					SADataBase.Execute("UPDATE ART SET GRPID = :GRPID WHERE ARTID = :ARTID",
						SADataBase.P("ART", "GRPID", groupId), SADataBase.P("ART", "ARTID", artId));
				});
			}
		}

		private class PrcLevelDomain : BaseDomain, INomenclatureFormPrclevelDomain, INomenclatureFormShowPrclevelDomain
		{
			private DataTable source = new DataTable("PRCLEVEL");

			public PrcLevelDomain()
				: base("PRCLEVEL")
			{
			}

			public INomenclatureFormShowPrclevelDomain IShowDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string PrclevelIdColumnName { get { return "PRCLEVELID"; } }
			public string PrclevelNameColumnName { get { return "PRCLEVELNAME"; } }

			public void LoadData(int? sareaId)
			{
				Inform("Загрузка данных...");
				DataTable table;
				// A null or negative sareaId, for example -1, lists every active price level.
				// Otherwise a level qualifies if it is linked to the sales area through an active
				// SAREAPRC row, or if it is the area's own PRCLEVELID in SAREA. The same id is
				// bound twice under separate names, SAREAID and SAREAID2.
				if (!sareaId.HasValue || sareaId.Value < 0)
					table = SADataBase.Select("SELECT PRCLEVELID, PRCLEVELNAME FROM PRCLEVEL WHERE DELFLAG = 0 ORDER BY PRCLEVELNAME, PRCLEVELID");
				else
					table = SADataBase.Select("SELECT L.PRCLEVELID, L.PRCLEVELNAME FROM PRCLEVEL L WHERE L.DELFLAG = 0 AND (" +
						"L.PRCLEVELID IN (SELECT PRCLEVELID FROM SAREAPRC WHERE SAREAID = :SAREAID AND DELFLAG = 0) OR " +
						"L.PRCLEVELID IN (SELECT PRCLEVELID FROM SAREA WHERE SAREAID = :SAREAID2)) ORDER BY L.PRCLEVELNAME, L.PRCLEVELID",
						SADataBase.P("SAREAPRC", "SAREAID", sareaId.Value), SADataBase.P("SAREA", "SAREAID", "SAREAID2", sareaId.Value));
				RaiseSourceUpdatingWasStarted();
				// Only PRCLEVELID is forced to Int32; the name keeps the provider's type.
				source = Typed(table, "PRCLEVEL", "PRCLEVELID", new string[] { "PRCLEVELID" });
				RaiseSourceUpdatingWasFinished();
			}

			public void UpdateSource(int? sareaId)
			{
				LoadData(sareaId);
			}
		}

		private class PackDomain : BaseDomain, INomenclatureFormPackDomain, INomenclatureFormShowPackDomain
		{
			private DataTable source = NewSource();

			public PackDomain()
				: base("ART")
			{
			}

			public INomenclatureFormShowPackDomain IShowDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string SourceName { get { return "PACK"; } }
			public string PackPackNameColumnName { get { return "PACKNAME"; } }
			public string PackPrcPackPriceColumnName { get { return "PACKPRICE"; } }
			public string PackIsDefaultColumnName { get { return "ISDEFAULT"; } }

			private static DataTable NewSource()
			{
				DataTable table = new DataTable("PACK");
				table.Columns.Add("PACKID", typeof(int));
				table.Columns.Add("PACKNAME", typeof(string));
				table.Columns.Add("PACKPRICE", typeof(decimal));
				// PACKPRICE is a decimal column that accepts DBNull, so packs without a price on
				// the level can be shown with an empty price.
				table.Columns.Add("ISDEFAULT", typeof(short));
				table.PrimaryKey = new DataColumn[] { table.Columns["PACKID"] };
				return table;
			}

			public void LoadData(int artId, int? prcLevelId)
			{
				Inform("Загрузка данных...");
				// The LEFT JOIN keeps packs that have no price on the level and leaves their
				// PACKPRICE null. A missing prcLevelId binds -1 in place of a level id. COALESCE
				// turns a null ISDEFAULT into 0.
				DataTable table = SADataBase.Select("SELECT P.PACKID, P.PACKNAME, PR.PACKPRICE, COALESCE(P.ISDEFAULT, 0) AS ISDEFAULT FROM PACK P " +
					"LEFT JOIN PACKPRC PR ON PR.PACKID = P.PACKID AND PR.PRCLEVELID = :PRCLEVELID AND PR.DELFLAG = 0 " +
					"WHERE P.ARTID = :ARTID AND P.DELFLAG = 0 ORDER BY P.PACKNAME, P.PACKID",
					SADataBase.P("PACKPRC", "PRCLEVELID", prcLevelId.HasValue ? prcLevelId.Value : -1), SADataBase.P("PACK", "ARTID", artId));
				RaiseSourceUpdatingWasStarted();
				DataTable result = NewSource();
				// Copies rows into the fixed schema. A null name becomes an empty string, a null
				// price stays DBNull, and ISDEFAULT is narrowed to Int16, so 1 becomes (short)1.
				foreach (DataRow row in table.Rows)
					result.Rows.Add(SADataBase.ToInt(row["PACKID"]), SADataBase.ToStr(row["PACKNAME"]) ?? "",
						row["PACKPRICE"] == DBNull.Value ? DBNull.Value : (object)Convert.ToDecimal(row["PACKPRICE"]),
						(short)SADataBase.ToInt(row["ISDEFAULT"]));
				result.AcceptChanges();
				// Source is swapped only after every row has been converted, so a conversion
				// failure leaves the previous table in place.
				source = result;
				RaiseSourceUpdatingWasFinished();
			}

			public void UpdateSource(int artId, int prcLevelId)
			{
				LoadData(artId, prcLevelId);
			}

			public int GetPackIdByArtId(int artId)
			{
				// Prefers the highest ISDEFAULT and then the lowest PACKID. For example, active
				// packs 7 (ISDEFAULT 0) and 9 (ISDEFAULT 1) give 9, and two packs both with
				// ISDEFAULT 0 give the lower id.
				return SADataBase.ToInt(SADataBase.Scalar("SELECT PACKID FROM PACK WHERE ARTID = :ARTID AND DELFLAG = 0 " +
					"ORDER BY ISDEFAULT DESC, PACKID", SADataBase.P("PACK", "ARTID", artId)));
			}
		}
	}
}
