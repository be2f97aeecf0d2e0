/*
 * Keeps payment schemes as one PAYMENTSCHEME row per item, so the scheme name and DELFLAG are
 * repeated on every row and a scheme without items has no rows. Loading groups rows sorted by id
 * and ITEMORDER into schemes, resolving account types and currencies from maps that hold both live
 * and deleted entries. Add, Modify and Restore write the rows through WriteItems inside a
 * transaction, and Update first removes the old rows. Delete flags every row of the scheme. Each
 * write demands its permission first and then reports the table to ModificationManager.
 */
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Схемы оплаты (PAYMENTSCHEME): строка на элемент (PAYMENTSCHEMEID, ITEMORDER) с названием схемы;
	/// код выдаёт PKHOLDER; элементы переписываются со схемой; удаление — DELFLAG всех строк схемы.
	/// </summary>
	public class PaymentSchemeGate
	{
		private const string Table = "PAYMENTSCHEME";

		public List<PaymentScheme> GetPaymentSchemeObjects(bool deleted)
		{
			// Deleted account types and currencies are included so that items still pointing at
			// them resolve. A deleted entry would replace a live one only if both had the same id.
			Dictionary<int, AccountType> accountTypes = new Dictionary<int, AccountType>();
			foreach (AccountType accountType in new AccountTypeGate().GetAccountTypeObjects(false))
				accountTypes[accountType.Id] = accountType;
			foreach (AccountType accountType in new AccountTypeGate().GetAccountTypeObjects(true))
				accountTypes[accountType.Id] = accountType;
			Dictionary<int, Currency> currencies = new Dictionary<int, Currency>();
			foreach (Currency currency in new CurrencyGate().GetCurrencyObjects(false))
				currencies[currency.Id] = currency;
			foreach (Currency currency in new CurrencyGate().GetCurrencyObjects(true))
				currencies[currency.Id] = currency;

			DataTable table = SADataBase.Select(
				"SELECT PAYMENTSCHEMEID, ITEMORDER, PAYMENTSCHEMENAME, ACCOUNTTYPEID, CURRENCYID, DELFLAG FROM PAYMENTSCHEME WHERE DELFLAG = :DELFLAG ORDER BY PAYMENTSCHEMEID, ITEMORDER",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			List<PaymentScheme> result = new List<PaymentScheme>();
			// scheme is the group being filled. Because rows arrive sorted by PAYMENTSCHEMEID, a
			// new PaymentScheme starts whenever the id changes; for example, ids 5, 5, 7 give
			// scheme 5 with two items and scheme 7 with one. Name and DELFLAG come from the first
			// row of each group.
			PaymentScheme scheme = null;
			foreach (DataRow row in table.Rows)
			{
				int id = SADataBase.ToInt(row["PAYMENTSCHEMEID"]);
				if (scheme == null || scheme.Id != id)
				{
					scheme = new PaymentScheme();
					scheme.Id = id;
					scheme.Name = SADataBase.ToStr(row["PAYMENTSCHEMENAME"]);
					scheme.IsDeleted = SADataBase.ToInt(row["DELFLAG"]) != 0;
					result.Add(scheme);
				}
				PaymentSchemeItem item = new PaymentSchemeItem();
				item.Order = SADataBase.ToInt(row["ITEMORDER"]);
				AccountType accountType;
				// An account type or currency id missing from the maps leaves that reference null,
				// since TryGetValue sets the out value to null.
				accountTypes.TryGetValue(SADataBase.ToInt(row["ACCOUNTTYPEID"]), out accountType);
				item.AccountType = accountType;
				Currency currency;
				currencies.TryGetValue(SADataBase.ToInt(row["CURRENCYID"]), out currency);
				item.Currency = currency;
				scheme.Items.Add(item);
			}
			return result;
		}

		public void Add(PaymentScheme scheme)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.PaymentScheme, Permission.Create);
			int id = SADataBase.NewId(Table, "PAYMENTSCHEMEID");
			// Every row of a new scheme starts at UPDATENUM 1, passed as the third argument of
			// WriteItems.
			SADataBase.InTransaction(delegate { WriteItems(id, scheme, 1); });
			scheme.Id = id;
			scheme.IsDeleted = false;
			ModificationManager.TableModified(Table);
		}

		public void Modify(PaymentScheme scheme)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.PaymentScheme, Permission.Modify);
			Update(scheme);
		}

		public void Delete(PaymentScheme scheme)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.PaymentScheme, Permission.Delete);
			// One statement flags all item rows of the scheme and raises the UPDATENUM of each
			// row.
			SADataBase.Execute("UPDATE PAYMENTSCHEME SET DELFLAG = 1, UPDATENUM = UPDATENUM + 1 WHERE PAYMENTSCHEMEID = :PAYMENTSCHEMEID",
				SADataBase.P(Table, "PAYMENTSCHEMEID", scheme.Id));
			scheme.IsDeleted = true;
			ModificationManager.TableModified(Table);
		}

		public void Restore(PaymentScheme scheme)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.PaymentScheme, Permission.Delete);
			Update(scheme);
		}

		private void Update(PaymentScheme scheme)
		{
			SADataBase.InTransaction(delegate
			{
				// The rows are written anew: they take the scheme's update number raised by one.
				int updateNum = SADataBase.ToInt(SADataBase.Scalar("SELECT MAX(UPDATENUM) FROM PAYMENTSCHEME WHERE PAYMENTSCHEMEID = :PAYMENTSCHEMEID",
					SADataBase.P(Table, "PAYMENTSCHEMEID", scheme.Id))) + 1;
				// The DELETE must follow the MAX query, because once the rows are gone the old
				// number cannot be read. Example: rows at UPDATENUM 2 and 4 are replaced by rows
				// that are all at 5.
				SADataBase.Execute("DELETE FROM PAYMENTSCHEME WHERE PAYMENTSCHEMEID = :PAYMENTSCHEMEID",
					SADataBase.P(Table, "PAYMENTSCHEMEID", scheme.Id));
				WriteItems(scheme.Id, scheme, updateNum);
			});
			scheme.IsDeleted = false;
			ModificationManager.TableModified(Table);
		}

		/// <summary>
		/// Writes one row per item, each carrying the scheme name. ITEMORDER is item.Order as the
		/// caller set it, not the list position. AccountType and Currency must not be null, because
		/// their Id is read.
		/// </summary>
		private static void WriteItems(int id, PaymentScheme scheme, int updateNum)
		{
			foreach (PaymentSchemeItem item in scheme.Items)
				SADataBase.Execute(
					"INSERT INTO PAYMENTSCHEME (PAYMENTSCHEMEID, ITEMORDER, PAYMENTSCHEMENAME, ACCOUNTTYPEID, CURRENCYID, DELFLAG, UPDATENUM) " +
					"VALUES (:PAYMENTSCHEMEID, :ITEMORDER, :PAYMENTSCHEMENAME, :ACCOUNTTYPEID, :CURRENCYID, 0, :UPDATENUM)",
					SADataBase.P(Table, "PAYMENTSCHEMEID", id),
					SADataBase.P(Table, "ITEMORDER", item.Order),
					SADataBase.P(Table, "PAYMENTSCHEMENAME", scheme.Name),
					SADataBase.P(Table, "ACCOUNTTYPEID", item.AccountType.Id),
					SADataBase.P(Table, "CURRENCYID", item.Currency.Id),
					SADataBase.P(Table, "UPDATENUM", updateNum));
		}
	}
}
