/*
 * Loads, checks and writes one article group (GRP), and looks up offers for it. One
 * UpdateGroupFormDomain object stands behind all of the group window's views.
 * LoadRecordIntoDataSet fills Source and then raises the finish event. Add, Modify and Restore
 * each demand a permission, then hand AddChange a delegate that checks the name before running its
 * SQL. ChooseOfferFormDomain lists live offers for a picker, and its static Offer lookup is shared
 * with the group and article domains.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.UserPermission;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Группа товаров (GRP): запись окна изменения группы.</summary>
	[Serializable]
	public class GroupInfo
	{
		public int GroupId;
		public string GroupName;
		public int? ParentGroupId;
		public int? OfferId;
		public byte[] GroupPicture;
		public bool Delflag;
	}

	#region Interfaces of the offer choice window

	public interface IChooseOfferFormDomain
	{
		DataTable Source { get; }
		string OfferIdColumnName { get; }
		string OfferNameColumnName { get; }
		/// <summary>Действующие предложения.</summary>
		void LoadData();
		OfferInfo GetOfferInfo(int offerId);
	}

	#endregion

	#region Interfaces of the article group edit window

	public interface IUpdateGroupFormShowGroupDomain
	{
		GroupInfo Source { get; }
		void LoadRecordIntoDataSet(int groupId);
	}

	public interface IUpdateGroupFormAddGroupDomain
	{
		void Add(GroupInfo group);
	}

	public interface IUpdateGroupFormModifyGroupDomain
	{
		void Modify(GroupInfo group);
	}

	public interface IUpdateGroupFormRestoreGroupDomain
	{
		void Restore(GroupInfo group);
	}

	public interface IUpdateGroupFormGroupDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateGroupFormShowGroupDomain IShowDomain { get; }
		IUpdateGroupFormAddGroupDomain IAddDomain { get; }
		IUpdateGroupFormModifyGroupDomain IModifyDomain { get; }
		IUpdateGroupFormRestoreGroupDomain IRestoreDomain { get; }
		/// <summary>Группа с этим именем (без учёта регистра), удалённая тоже; нет — null.</summary>
		GroupInfo GetGroupInfo(string groupName);
		OfferInfo GetOfferInfo(int offerId);
	}

	/// <summary>Окно изменения группы товаров; его открывает окно номенклатуры.</summary>
	public interface IUpdateGroupFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateGroupFormGroupDomain IGroupDomain { get; }
		IChooseOfferFormDomain IChooseOfferFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>Окно выбора предложения: действующие предложения (OFFER).</summary>
	internal class ChooseOfferFormDomain : IChooseOfferFormDomain
	{
		/// <summary>
		/// Empty until LoadData runs. LoadData replaces the table rather than filling it, so a
		/// reference taken earlier keeps the empty one.
		/// </summary>
		private DataTable source = new DataTable("OFFER");

		public DataTable Source { get { return source; } }
		public string OfferIdColumnName { get { return "OFFERID"; } }
		public string OfferNameColumnName { get { return "OFFERNAME"; } }

		public void LoadData()
		{
			DataTable table = ExtGrpFormDomain.Typed(SADataBase.Select(
				"SELECT OFFERID, OFFERNAME FROM OFFER WHERE DELFLAG = 0 ORDER BY OFFERNAME, OFFERID"), "OFFER", "OFFERID");
			source = table;
		}

		public OfferInfo GetOfferInfo(int offerId)
		{
			return Offer(offerId);
		}

		/// <summary>
		/// OfferId is always the requested id, and the query has no DELFLAG filter, so deleted
		/// offers are found too. When no row matches, RecordWasFound and OfferName keep their
		/// initial values.
		/// </summary>
		internal static OfferInfo Offer(int offerId)
		{
			OfferInfo info = new OfferInfo();
			info.OfferId = offerId;
			DataTable table = SADataBase.Select("SELECT OFFERID, OFFERNAME FROM OFFER WHERE OFFERID = :OFFERID",
				SADataBase.P("OFFER", "OFFERID", offerId));
			if (table.Rows.Count != 0)
			{
				info.RecordWasFound = true;
				info.OfferName = SADataBase.ToStr(table.Rows[0]["OFFERNAME"]) ?? "";
			}
			return info;
		}
	}

	/// <summary>
	/// Окно изменения группы товаров (GRP): имя уникально среди групп, предложение, картинка,
	/// родитель; восстановление поднимает и удалённых родителей.
	/// </summary>
	internal class UpdateGroupFormDomain : BaseDomain, IUpdateGroupFormDomain, IUpdateGroupFormGroupDomain,
		IUpdateGroupFormShowGroupDomain, IUpdateGroupFormAddGroupDomain, IUpdateGroupFormModifyGroupDomain,
		IUpdateGroupFormRestoreGroupDomain
	{
		private const string Table = "GRP";
		private GroupInfo source;

		public UpdateGroupFormDomain()
			: base()
		{
		}

		public IUpdateGroupFormGroupDomain IGroupDomain { get { return this; } }
		/// <summary>
		/// Each access builds a new ChooseOfferFormDomain, so data loaded through one reference is
		/// not seen through the next.
		/// </summary>
		public IChooseOfferFormDomain IChooseOfferFormDomain { get { return new ChooseOfferFormDomain(); } }
		public IUpdateGroupFormShowGroupDomain IShowDomain { get { return this; } }
		public IUpdateGroupFormAddGroupDomain IAddDomain { get { return this; } }
		public IUpdateGroupFormModifyGroupDomain IModifyDomain { get { return this; } }
		public IUpdateGroupFormRestoreGroupDomain IRestoreDomain { get { return this; } }
		public GroupInfo Source { get { return source; } }

		public void LoadRecordIntoDataSet(int groupId)
		{
			Inform("Загрузка данных...");
			DataTable table = SADataBase.Select("SELECT * FROM GRP WHERE GRPID = :GRPID", SADataBase.P(Table, "GRPID", groupId));
			// A row that is not there leaves Source as it was and raises no finish event.
			if (table.Rows.Count == 0)
				throw new ServerPolicyException("Группа не найдена: она удалена другим пользователем.");
			source = Read(table.Rows[0]);
			RaiseSourceUpdatingWasFinished();
		}

		public GroupInfo GetGroupInfo(string groupName)
		{
			// Sorting by DELFLAG then GRPID puts a live group ahead of deleted ones, and the
			// lowest id ahead among equals. A null name is searched as the empty string.
			DataTable table = SADataBase.Select(
				"SELECT * FROM GRP WHERE UPPER(GRPNAME) = UPPER(:GRPNAME) ORDER BY DELFLAG, GRPID",
				SADataBase.P(Table, "GRPNAME", groupName ?? ""));
			return table.Rows.Count == 0 ? null : Read(table.Rows[0]);
		}

		public OfferInfo GetOfferInfo(int offerId)
		{
			return ChooseOfferFormDomain.Offer(offerId);
		}

		public void Add(GroupInfo group)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Create);
			// The key is drawn and stored in group before the delegate is handed to AddChange, so
			// the caller sees the new GroupId at once.
			group.GroupId = SADataBase.NewId(Table, "GRPID");
			AddChange(Table, delegate
			{
				CheckName(group);
				SADataBase.Execute(
					"INSERT INTO GRP (GRPID, GRPNAME, PARENTGRPID, OFFERID, GRPPICTURE, DELFLAG) " +
					"VALUES (:GRPID, :GRPNAME, :PARENTGRPID, :OFFERID, :GRPPICTURE, 0)", Values(group));
			});
		}

		public void Modify(GroupInfo group)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Modify);
			AddChange(Table, delegate
			{
				CheckName(group);
				Update(group);
			});
		}

		public void Restore(GroupInfo group)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Delete);
			AddChange(Table, delegate
			{
				CheckName(group);
				Update(group);
				// Walks up the parent chain, clearing DELFLAG on the group and then on each
				// ancestor, so a restored group is not left under a deleted parent. Example: group
				// 7 has parent 3, and 3 has no parent. DELFLAG is cleared on 7, then on 3, then
				// the read parent has no value and the loop ends. The depth cap of 1000 bounds the
				// walk if the chain loops back on itself.
				int? id = group.GroupId;
				for (int depth = 0; id.HasValue && depth < 1000; depth++)
				{
					SADataBase.Execute("UPDATE GRP SET DELFLAG = 0 WHERE GRPID = :GRPID", SADataBase.P(Table, "GRPID", id.Value));
					id = SADataBase.ToNullableInt(SADataBase.Scalar("SELECT PARENTGRPID FROM GRP WHERE GRPID = :GRPID",
						SADataBase.P(Table, "GRPID", id.Value)));
				}
			});
		}

		private void CheckName(GroupInfo group)
		{
			// GetGroupInfo also returns deleted groups, so a name held only by a deleted group
			// still blocks. Example: renaming group 8 to "milk" fails when deleted group 5 is
			// named "Milk", because the match ignores case. A group keeping its own name passes,
			// since the ids are equal.
			GroupInfo other = GetGroupInfo(group.GroupName);
			if (other != null && other.GroupId != group.GroupId)
				throw new ServerPolicyException("Группа с таким именем уже есть.");
		}

		/// <summary>
		/// Leaves DELFLAG alone; only Restore's parent walk clears it.
		/// </summary>
		private static void Update(GroupInfo group)
		{
			SADataBase.Execute(
				"UPDATE GRP SET GRPNAME = :GRPNAME, PARENTGRPID = :PARENTGRPID, OFFERID = :OFFERID, GRPPICTURE = :GRPPICTURE " +
				"WHERE GRPID = :GRPID", Values(group));
		}

		/// <summary>
		/// Shared by the INSERT and the UPDATE, so both statements take the same five parameters.
		/// The picture bytes are passed as they are.
		/// </summary>
		private static QueryParam[] Values(GroupInfo group)
		{
			return new QueryParam[]
			{
				SADataBase.P(Table, "GRPID", group.GroupId),
				SADataBase.P(Table, "GRPNAME", group.GroupName),
				SADataBase.P(Table, "PARENTGRPID", SADataBase.Db(group.ParentGroupId)),
				SADataBase.P(Table, "OFFERID", SADataBase.Db(group.OfferId)),
				SADataBase.P(Table, "GRPPICTURE", group.GroupPicture)
			};
		}

		private static GroupInfo Read(DataRow row)
		{
			GroupInfo info = new GroupInfo();
			info.GroupId = SADataBase.ToInt(row["GRPID"]);
			info.GroupName = SADataBase.ToStr(row["GRPNAME"]) ?? "";
			info.ParentGroupId = SADataBase.ToNullableInt(row["PARENTGRPID"]);
			info.OfferId = SADataBase.ToNullableInt(row["OFFERID"]);
			// The as cast yields null for DBNull, so a group without a picture gets null instead
			// of an exception.
			info.GroupPicture = row["GRPPICTURE"] as byte[];
			// Any nonzero DELFLAG counts as deleted.
			info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
			return info;
		}
	}
}
