/*
 * Reads and writes account types in the ACCOUNTTYPE table through SADataBase. Every write first
 * demands an ACCOUNT_TYPE_MANAGING permission, then runs one statement, then sets the object's
 * IsDeleted and reports the table to ModificationManager.TableModified. Delete only sets DELFLAG
 * to 1, so the row is kept. Modify and Restore both go through Update with flag 0, which brings
 * such a row back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Типы счетов клиентов (ACCOUNTTYPE): код выдаёт PKHOLDER.
	/// </summary>
	public class AccountTypeGate
	{
		private const string Table = "ACCOUNTTYPE";

		/// <summary>
		/// Returns only rows whose DELFLAG equals the requested state (1 when deleted is true, 0
		/// otherwise), ordered by id. No matching rows gives an empty list.
		/// </summary>
		public List<AccountType> GetAccountTypeObjects(bool deleted)
		{
			DataTable table = SADataBase.Select(
				"SELECT ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT, DELFLAG FROM ACCOUNTTYPE WHERE DELFLAG = :DELFLAG ORDER BY ACCOUNTTYPEID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			List<AccountType> result = new List<AccountType>();
			foreach (DataRow row in table.Rows)
			{
				AccountType accountType = new AccountType();
				accountType.Id = SADataBase.ToInt(row["ACCOUNTTYPEID"]);
				accountType.Name = SADataBase.ToStr(row["ACCOUNTTYPENAME"]);
				accountType.TypeValue = SADataBase.ToInt(row["ACCOUNTTYPEVALUE"]);
				accountType.KindValue = SADataBase.ToInt(row["ACCOUNTKINDVALUE"]);
				// A NULL MAXCREDIT is read as 0, so a caller cannot tell an unset limit from a
				// zero one.
				accountType.MaxCredit = row["MAXCREDIT"] == DBNull.Value ? 0m : Convert.ToDecimal(row["MAXCREDIT"]);
				accountType.IsDeleted = SADataBase.ToInt(row["DELFLAG"]) != 0;
				result.Add(accountType);
			}
			return result;
		}

		public void Add(AccountType accountType)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ACCOUNT_TYPE_MANAGING, Permission.Create);
			// The new id is taken before the INSERT and written back into the object, so the
			// caller has it after Add returns.
			accountType.Id = SADataBase.NewId(Table, "ACCOUNTTYPEID");
			SADataBase.Execute(
				"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT, DELFLAG) " +
				"VALUES (:ACCOUNTTYPEID, :ACCOUNTTYPENAME, :ACCOUNTTYPEVALUE, :ACCOUNTKINDVALUE, :MAXCREDIT, 0)",
				SADataBase.P(Table, "ACCOUNTTYPEID", accountType.Id),
				SADataBase.P(Table, "ACCOUNTTYPENAME", accountType.Name),
				SADataBase.P(Table, "ACCOUNTTYPEVALUE", accountType.TypeValue),
				SADataBase.P(Table, "ACCOUNTKINDVALUE", accountType.KindValue),
				SADataBase.P(Table, "MAXCREDIT", accountType.MaxCredit));
			accountType.IsDeleted = false;
			ModificationManager.TableModified(Table);
		}

		public void Modify(AccountType accountType)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ACCOUNT_TYPE_MANAGING, Permission.Modify);
			// Flag 0 means saving an edited type also clears its delete mark.
			Update(accountType, 0);
		}

		public void Delete(AccountType accountType)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ACCOUNT_TYPE_MANAGING, Permission.Delete);
			SADataBase.Execute("UPDATE ACCOUNTTYPE SET DELFLAG = 1 WHERE ACCOUNTTYPEID = :ACCOUNTTYPEID",
				SADataBase.P(Table, "ACCOUNTTYPEID", accountType.Id));
			accountType.IsDeleted = true;
			ModificationManager.TableModified(Table);
		}

		public void Restore(AccountType accountType)
		{
			// Restoring needs the Delete permission, like deleting. It rewrites every field, not
			// only DELFLAG.
			CurrentSAUser.Instance.Demand(PermissionObject.ACCOUNT_TYPE_MANAGING, Permission.Delete);
			Update(accountType, 0);
		}

		/// <summary>
		/// Writes every editable column plus DELFLAG by id, then copies the flag into IsDeleted;
		/// for example, delFlag 0 gives IsDeleted false. If no row has the id, the UPDATE changes
		/// nothing, but the object and the modification notice are still updated.
		/// </summary>
		private void Update(AccountType accountType, int delFlag)
		{
			SADataBase.Execute(
				"UPDATE ACCOUNTTYPE SET ACCOUNTTYPENAME = :ACCOUNTTYPENAME, ACCOUNTTYPEVALUE = :ACCOUNTTYPEVALUE, " +
				"ACCOUNTKINDVALUE = :ACCOUNTKINDVALUE, MAXCREDIT = :MAXCREDIT, DELFLAG = :DELFLAG WHERE ACCOUNTTYPEID = :ACCOUNTTYPEID",
				SADataBase.P(Table, "ACCOUNTTYPENAME", accountType.Name),
				SADataBase.P(Table, "ACCOUNTTYPEVALUE", accountType.TypeValue),
				SADataBase.P(Table, "ACCOUNTKINDVALUE", accountType.KindValue),
				SADataBase.P(Table, "MAXCREDIT", accountType.MaxCredit),
				SADataBase.P(Table, "DELFLAG", delFlag),
				SADataBase.P(Table, "ACCOUNTTYPEID", accountType.Id));
			accountType.IsDeleted = delFlag != 0;
			ModificationManager.TableModified(Table);
		}
	}
}
