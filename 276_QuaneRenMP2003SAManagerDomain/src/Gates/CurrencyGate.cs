/*
 * Keeps the list of currencies, whose numeric code is given by the user rather than generated,
 * with soft deletion through DELFLAG. The list method returns either the active or the deleted
 * rows. Add refuses a code that is already used by any row. Modify and Restore share Update, which
 * writes flag 0. Every write reports the CURRENCY table as modified.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Валюты (CURRENCY): код задаёт пользователь при добавлении.
	/// </summary>
	public class CurrencyGate
	{
		private const string Table = "CURRENCY";

		public List<Currency> GetCurrencyObjects(bool deleted)
		{
			DataTable table = SADataBase.Select(
				"SELECT CURRENCYID, CURRENCYNAME, CURRENCYRATE, DELFLAG FROM CURRENCY WHERE DELFLAG = :DELFLAG ORDER BY CURRENCYID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			List<Currency> result = new List<Currency>();
			foreach (DataRow row in table.Rows)
			{
				Currency currency = new Currency();
				currency.Id = SADataBase.ToInt(row["CURRENCYID"]);
				currency.Name = SADataBase.ToStr(row["CURRENCYNAME"]);
				// A null rate is read as 0.
				currency.Rate = row["CURRENCYRATE"] == DBNull.Value ? 0m : Convert.ToDecimal(row["CURRENCYRATE"]);
				currency.IsDeleted = SADataBase.ToInt(row["DELFLAG"]) != 0;
				result.Add(currency);
			}
			return result;
		}

		/// <summary>Код валюты уникален, в том числе среди удалённых.</summary>
		public void Add(Currency currency)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.Currency, Permission.Create);
			// The code treats a null result as meaning no row has this code, and only then does
			// the insert go ahead.
			object delFlag = SADataBase.Scalar("SELECT DELFLAG FROM CURRENCY WHERE CURRENCYID = :CURRENCYID",
				SADataBase.P(Table, "CURRENCYID", currency.Id));
			if (delFlag != null)
			{
				// The message tells a code held by a deleted row apart from one held by an active
				// row. For code 5 on a deleted row, the user is sent to the deleted list, where
				// Restore can reactivate it.
				throw new ServerPolicyException(SADataBase.ToInt(delFlag) != 0
					? string.Format("Валюта с кодом {0} уже есть среди удалённых.", currency.Id)
					: string.Format("Валюта с кодом {0} уже есть.", currency.Id));
			}
			SADataBase.Execute(
				"INSERT INTO CURRENCY (CURRENCYID, CURRENCYNAME, CURRENCYRATE, DELFLAG) VALUES (:CURRENCYID, :CURRENCYNAME, :CURRENCYRATE, 0)",
				SADataBase.P(Table, "CURRENCYID", currency.Id),
				SADataBase.P(Table, "CURRENCYNAME", currency.Name),
				SADataBase.P(Table, "CURRENCYRATE", currency.Rate));
			currency.IsDeleted = false;
			ModificationManager.TableModified(Table);
		}

		public void Modify(Currency currency)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.Currency, Permission.Modify);
			Update(currency, 0);
		}

		public void Delete(Currency currency)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.Currency, Permission.Delete);
			// Soft delete: the row stays, so its code remains taken as far as Add is concerned.
			SADataBase.Execute("UPDATE CURRENCY SET DELFLAG = 1 WHERE CURRENCYID = :CURRENCYID",
				SADataBase.P(Table, "CURRENCYID", currency.Id));
			currency.IsDeleted = true;
			ModificationManager.TableModified(Table);
		}

		public void Restore(Currency currency)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.Currency, Permission.Delete);
			// Restore runs the same UPDATE as Modify with flag 0, rewriting the name and rate and
			// clearing DELFLAG, but it needs the Delete right.
			Update(currency, 0);
		}

		private void Update(Currency currency, int delFlag)
		{
			// CURRENCYID serves only as the key here, so a currency's code never changes after
			// Add.
			SADataBase.Execute(
				"UPDATE CURRENCY SET CURRENCYNAME = :CURRENCYNAME, CURRENCYRATE = :CURRENCYRATE, DELFLAG = :DELFLAG WHERE CURRENCYID = :CURRENCYID",
				SADataBase.P(Table, "CURRENCYNAME", currency.Name),
				SADataBase.P(Table, "CURRENCYRATE", currency.Rate),
				SADataBase.P(Table, "DELFLAG", delFlag),
				SADataBase.P(Table, "CURRENCYID", currency.Id));
			currency.IsDeleted = delFlag != 0;
			ModificationManager.TableModified(Table);
		}
	}
}
