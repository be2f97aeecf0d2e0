/*
 * Reads and writes extra package barcodes in the EXBARC table for the barcode edit window. Lookups
 * go straight to the database and return an ExBarcInfo whose ExBarcWasFound tells a hit from a
 * miss. AddExBarc and ModifyExBarc check the permission at once and snapshot the record. They then
 * register a delegate that re-checks barcode uniqueness and runs the SQL when the change is
 * applied.
 */
using System;
using System.Data;
using QuaneRen.MP2003.Globals.UserPermission;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Дополнительный штрихкод упаковки (EXBARC).</summary>
	[Serializable]
	public class ExBarcInfo
	{
		public bool ExBarcWasFound;
		public bool Delfalg;
		/// <summary>
		/// -1 marks an id that was not read; Read leaves both ids at -1 when the query returns no
		/// rows.
		/// </summary>
		public int ExBarcId = -1;
		public int PackId = -1;
		public string ExBarcType = "";
		public string ExBarcBody = "";
	}

	public interface IUpdateExBarcFormAddExBarcDomain
	{
		/// <summary>Ключ нового штрихкода.</summary>
		int GetLatestPrimaryKey();
		void AddExBarc(ExBarcInfo exBarc);
	}

	public interface IUpdateExBarcFormModifyExBarcDomain
	{
		void ModifyExBarc(ExBarcInfo exBarc);
	}

	public interface IUpdateExBarcFormExBarcDomain
	{
		IUpdateExBarcFormAddExBarcDomain IAdd { get; }
		IUpdateExBarcFormModifyExBarcDomain IModify { get; }
		ExBarcInfo GetExBarcInfo(int exBarcId);
		/// <summary>Штрихкод с этим значением (действующий раньше удалённого).</summary>
		ExBarcInfo GetExBarcInfo(string exBarcBody);
	}

	/// <summary>
	/// Окно штрихкода упаковки: добавление и изменение откладываются до Save домена, который окно
	/// получил от окна упаковки.
	/// </summary>
	public interface IUpdateExBarcFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateExBarcFormExBarcDomain IExBarcDomain { get; }
		void Save();
		void Clear();
	}

	internal class UpdateExBarcFormDomain : BaseDomain, IUpdateExBarcFormDomain, IUpdateExBarcFormExBarcDomain,
		IUpdateExBarcFormAddExBarcDomain, IUpdateExBarcFormModifyExBarcDomain
	{
		private const string Table = "EXBARC";

		public IUpdateExBarcFormExBarcDomain IExBarcDomain { get { return this; } }
		public IUpdateExBarcFormAddExBarcDomain IAdd { get { return this; } }
		public IUpdateExBarcFormModifyExBarcDomain IModify { get { return this; } }

		public int GetLatestPrimaryKey()
		{
			return SADataBase.NewId(Table, "EXBARCID");
		}

		public ExBarcInfo GetExBarcInfo(int exBarcId)
		{
			return Read(SADataBase.Select("SELECT * FROM EXBARC WHERE EXBARCID = :EXBARCID",
				SADataBase.P(Table, "EXBARCID", exBarcId)));
		}

		public ExBarcInfo GetExBarcInfo(string exBarcBody)
		{
			// Active rows (DELFLAG 0) sort before deleted ones, then by lowest id, and Read keeps
			// only the first row. A body that exists both active and deleted therefore yields the
			// active record.
			return Read(SADataBase.Select("SELECT * FROM EXBARC WHERE EXBARCBODY = :EXBARCBODY ORDER BY DELFLAG, EXBARCID",
				SADataBase.P(Table, "EXBARCBODY", exBarcBody ?? "")));
		}

		public void AddExBarc(ExBarcInfo exBarc)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Modify);
			// The delegate works on this copy, so edits the caller makes to its object after this
			// call do not change what is written. Only the id, pack, type and body are copied.
			ExBarcInfo info = Copy(exBarc);
			AddChange(Table, delegate
			{
				// Uniqueness is checked inside the delegate, against the table as it stands when
				// the change runs.
				CheckBody(info);
				SADataBase.Execute(
					"INSERT INTO EXBARC (EXBARCID, PACKID, EXBARCTYPE, EXBARCBODY, DELFLAG) VALUES (:EXBARCID, :PACKID, :EXBARCTYPE, :EXBARCBODY, 0)",
					SADataBase.P(Table, "EXBARCID", info.ExBarcId), SADataBase.P(Table, "PACKID", info.PackId),
					SADataBase.P(Table, "EXBARCTYPE", info.ExBarcType), SADataBase.P(Table, "EXBARCBODY", info.ExBarcBody));
			});
		}

		public void ModifyExBarc(ExBarcInfo exBarc)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Modify);
			ExBarcInfo info = Copy(exBarc);
			AddChange(Table, delegate
			{
				CheckBody(info);
				// Modify also clears DELFLAG, so saving a deleted barcode brings it back.
				SADataBase.Execute(
					"UPDATE EXBARC SET PACKID = :PACKID, EXBARCTYPE = :EXBARCTYPE, EXBARCBODY = :EXBARCBODY, DELFLAG = 0 WHERE EXBARCID = :EXBARCID",
					SADataBase.P(Table, "PACKID", info.PackId), SADataBase.P(Table, "EXBARCTYPE", info.ExBarcType),
					SADataBase.P(Table, "EXBARCBODY", info.ExBarcBody), SADataBase.P(Table, "EXBARCID", info.ExBarcId));
			});
		}

		/// <summary>Действующий штрихкод принадлежит одной записи.</summary>
		private void CheckBody(ExBarcInfo info)
		{
			// Example: modifying record 7 whose body is held by active record 3 throws. If the
			// only holder is record 7 itself, or the holder is deleted, the write goes ahead.
			ExBarcInfo other = GetExBarcInfo(info.ExBarcBody);
			if (other.ExBarcWasFound && !other.Delfalg && other.ExBarcId != info.ExBarcId)
				throw new ServerPolicyException("Такой штрихкод уже есть.");
		}

		private static ExBarcInfo Copy(ExBarcInfo exBarc)
		{
			ExBarcInfo info = new ExBarcInfo();
			info.ExBarcId = exBarc.ExBarcId;
			info.PackId = exBarc.PackId;
			info.ExBarcType = exBarc.ExBarcType;
			info.ExBarcBody = exBarc.ExBarcBody;
			return info;
		}

		private static ExBarcInfo Read(DataTable table)
		{
			ExBarcInfo info = new ExBarcInfo();
			// No rows gives a fresh object with ExBarcWasFound false and both ids at -1.
			if (table.Rows.Count == 0)
				return info;
			DataRow row = table.Rows[0];
			info.ExBarcWasFound = true;
			info.ExBarcId = SADataBase.ToInt(row["EXBARCID"]);
			info.PackId = SADataBase.ToInt(row["PACKID"]);
			info.ExBarcType = SADataBase.ToStr(row["EXBARCTYPE"]) ?? "";
			info.ExBarcBody = SADataBase.ToStr(row["EXBARCBODY"]) ?? "";
			// Any non-zero DELFLAG counts as deleted.
			info.Delfalg = SADataBase.ToInt(row["DELFLAG"]) != 0;
			return info;
		}
	}
}
