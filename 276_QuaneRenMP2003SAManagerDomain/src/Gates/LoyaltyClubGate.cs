/*
 * Reads and writes loyalty clubs, each of which refers to a currency and two account types. The
 * list method loads every currency and account type, active and deleted, and resolves each club's
 * stored ids against those lists. Add takes the key from NewId. Modify and Restore share Update,
 * which always writes DELFLAG 0. Add, Update and Delete all increase UPDATENUM (Add starts it at
 * 1), and every write reports LOYALTYCLUB as modified.
 */
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Клубы лояльности (LOYALTYCLUB): код выдаёт PKHOLDER; удаление — DELFLAG.
	/// </summary>
	public class LoyaltyClubGate
	{
		private const string Table = "LOYALTYCLUB";

		public List<LoyaltyClub> GetLoyaltyClubObjects(bool deleted)
		{
			// Deleted currencies and account types are loaded too, so a club that refers to a
			// deleted one still gets its object. This costs four extra queries per call.
			List<Currency> currencies = new CurrencyGate().GetCurrencyObjects(false);
			currencies.AddRange(new CurrencyGate().GetCurrencyObjects(true));
			List<AccountType> accountTypes = new AccountTypeGate().GetAccountTypeObjects(false);
			accountTypes.AddRange(new AccountTypeGate().GetAccountTypeObjects(true));

			DataTable table = SADataBase.Select(
				"SELECT LOYALTYCLUBID, LOYALTYCLUBNAME, CURRENCYID, ASKPINCODE, ACCUMACCOUNTTYPEID, BONUSACCOUNTTYPEID, DELFLAG FROM LOYALTYCLUB " +
				"WHERE DELFLAG = :DELFLAG ORDER BY LOYALTYCLUBID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			List<LoyaltyClub> result = new List<LoyaltyClub>();
			foreach (DataRow row in table.Rows)
			{
				LoyaltyClub club = new LoyaltyClub();
				club.Id = SADataBase.ToInt(row["LOYALTYCLUBID"]);
				club.Name = SADataBase.ToStr(row["LOYALTYCLUBNAME"]);
				int? currencyId = SADataBase.ToNullableInt(row["CURRENCYID"]);
				// A null or unknown id leaves Currency null, because comparing with a null int? is
				// false for every element.
				club.Currency = currencies.Find(delegate(Currency c) { return c.Id == currencyId; });
				club.AskPinCode = SADataBase.ToInt(row["ASKPINCODE"]) != 0;
				int? accumId = SADataBase.ToNullableInt(row["ACCUMACCOUNTTYPEID"]);
				// The accumulation and bonus ids are resolved separately, so both may point to the
				// same AccountType object.
				club.AccumAccountType = accountTypes.Find(delegate(AccountType a) { return a.Id == accumId; });
				int? bonusId = SADataBase.ToNullableInt(row["BONUSACCOUNTTYPEID"]);
				club.BonusAccountType = accountTypes.Find(delegate(AccountType a) { return a.Id == bonusId; });
				club.IsDeleted = SADataBase.ToInt(row["DELFLAG"]) != 0;
				result.Add(club);
			}
			return result;
		}

		public void Add(LoyaltyClub club)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.LoyaltyClub, Permission.Create);
			// The new key is set on the object before Fields reads it for the INSERT.
			club.Id = SADataBase.NewId(Table, "LOYALTYCLUBID");
			SADataBase.Execute(
				"INSERT INTO LOYALTYCLUB (LOYALTYCLUBID, LOYALTYCLUBNAME, CURRENCYID, ASKPINCODE, ACCUMACCOUNTTYPEID, BONUSACCOUNTTYPEID, DELFLAG, UPDATENUM) " +
				"VALUES (:LOYALTYCLUBID, :LOYALTYCLUBNAME, :CURRENCYID, :ASKPINCODE, :ACCUMACCOUNTTYPEID, :BONUSACCOUNTTYPEID, 0, 1)",
				Fields(club));
			club.IsDeleted = false;
			ModificationManager.TableModified(Table);
		}

		public void Modify(LoyaltyClub club)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.LoyaltyClub, Permission.Modify);
			Update(club);
		}

		public void Delete(LoyaltyClub club)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.LoyaltyClub, Permission.Delete);
			// Soft delete: the row and its references stay, and UPDATENUM still goes up by one.
			SADataBase.Execute("UPDATE LOYALTYCLUB SET DELFLAG = 1, UPDATENUM = UPDATENUM + 1 WHERE LOYALTYCLUBID = :LOYALTYCLUBID",
				SADataBase.P(Table, "LOYALTYCLUBID", club.Id));
			club.IsDeleted = true;
			ModificationManager.TableModified(Table);
		}

		public void Restore(LoyaltyClub club)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.LoyaltyClub, Permission.Delete);
			// Because Update always writes DELFLAG 0, Restore needs no statement of its own and
			// differs from Modify only in the right it demands.
			Update(club);
		}

		private void Update(LoyaltyClub club)
		{
			SADataBase.Execute(
				"UPDATE LOYALTYCLUB SET LOYALTYCLUBNAME = :LOYALTYCLUBNAME, CURRENCYID = :CURRENCYID, ASKPINCODE = :ASKPINCODE, " +
				"ACCUMACCOUNTTYPEID = :ACCUMACCOUNTTYPEID, BONUSACCOUNTTYPEID = :BONUSACCOUNTTYPEID, DELFLAG = 0, UPDATENUM = UPDATENUM + 1 WHERE LOYALTYCLUBID = :LOYALTYCLUBID",
				Fields(club));
			club.IsDeleted = false;
			ModificationManager.TableModified(Table);
		}

		private static QuaneRen.MP2003.DataProviders.QueryParam[] Fields(LoyaltyClub club)
		{
			// One array feeds both the INSERT and the UPDATE: LOYALTYCLUBID is the inserted key in
			// one and the WHERE key in the other. Null references are written as null ids.
			return new QuaneRen.MP2003.DataProviders.QueryParam[]
			{
				SADataBase.P(Table, "LOYALTYCLUBID", club.Id),
				SADataBase.P(Table, "LOYALTYCLUBNAME", club.Name),
				SADataBase.P(Table, "CURRENCYID", club.Currency == null ? null : (object)club.Currency.Id),
				SADataBase.P(Table, "ASKPINCODE", club.AskPinCode ? 1 : 0),
				SADataBase.P(Table, "ACCUMACCOUNTTYPEID", club.AccumAccountType == null ? null : (object)club.AccumAccountType.Id),
				SADataBase.P(Table, "BONUSACCOUNTTYPEID", club.BonusAccountType == null ? null : (object)club.BonusAccountType.Id)
			};
		}
	}
}
