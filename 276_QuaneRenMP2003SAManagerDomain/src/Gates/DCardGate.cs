/*
 * Reads and saves the discount cards of one client. GetDCards lists the client's active cards
 * ordered by code. SaveDcards writes the whole list in one transaction: a card without an Id is
 * inserted after its code is checked with IsAnyCard, and any other card is updated. The DCARD
 * table is reported as modified once, after the transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Дисконтные карты клиента (DCARD) в окне клиента.
	/// </summary>
	public class DCardGate
	{
		private const string Table = "DCARD";

		/// <summary>Есть ли действующая карта с этим кодом.</summary>
		public bool IsAnyCard(string code)
		{
			// A null code is searched as an empty string, and only active cards (DELFLAG 0) are
			// counted.
			return SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM DCARD WHERE DCARDCODE = :DCARDCODE AND DELFLAG = 0",
				SADataBase.P(Table, "DCARDCODE", code ?? ""))) > 0;
		}

		public List<DCard> GetDCards(int clntId)
		{
			List<DCard> result = new List<DCard>();
			foreach (DataRow row in SADataBase.Select(
				"SELECT DCARDID, DCARDCODE, DCARDNAME, PINCODE, ISPAYMENT, LOCKED, CLNTID FROM DCARD " +
				"WHERE CLNTID = :CLNTID AND DELFLAG = 0 ORDER BY DCARDCODE", SADataBase.P(Table, "CLNTID", clntId)).Rows)
			{
				DCard card = new DCard();
				card.Id = SADataBase.ToStr(row["DCARDID"]);
				// A null code or name becomes an empty string, while a null pin code stays null.
				card.Code = SADataBase.ToStr(row["DCARDCODE"]) ?? "";
				card.Name = SADataBase.ToStr(row["DCARDNAME"]) ?? "";
				card.PinCode = SADataBase.ToStr(row["PINCODE"]);
				card.IsPayment = SADataBase.ToInt(row["ISPAYMENT"]) != 0;
				card.IsLock = SADataBase.ToInt(row["LOCKED"]) != 0;
				card.ClntId = SADataBase.ToInt(row["CLNTID"]);
				result.Add(card);
			}
			return result;
		}

		/// <summary>Карты клиента: новые (без Id) добавляются, прочие изменяются.</summary>
		public void SaveDcards(List<DCard> cards, int clntId)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ClntForm, Permission.Modify);
			// If a duplicate code throws inside the loop, the exception leaves the delegate, so
			// the later cards in the list are not written by this loop.
			SADataBase.InTransaction(delegate
			{
				foreach (DCard card in cards)
				{
					// A card with a null or empty Id counts as new; only new cards go through the
					// code check.
					bool isNew = string.IsNullOrEmpty(card.Id);
					if (isNew)
					{
						if (IsAnyCard(card.Code))
							throw new ServerPolicyException(string.Format("Карта с кодом {0} уже есть.", card.Code));
						// A new card takes its code as its key, so code "A1" is stored with
						// DCARDID "A1".
						card.Id = card.Code;
					}
					// Both statements take the same parameters. The UPDATE keys on DCARDID and
					// also reassigns the card to clntId.
					string sql = isNew
						? "INSERT INTO DCARD (DCARDID, CLNTID, DCARDCODE, DCARDNAME, PINCODE, ISPAYMENT, LOCKED, DELFLAG) " +
						  "VALUES (:DCARDID, :CLNTID, :DCARDCODE, :DCARDNAME, :PINCODE, :ISPAYMENT, :LOCKED, 0)"
						: "UPDATE DCARD SET CLNTID = :CLNTID, DCARDCODE = :DCARDCODE, DCARDNAME = :DCARDNAME, PINCODE = :PINCODE, " +
						  "ISPAYMENT = :ISPAYMENT, LOCKED = :LOCKED WHERE DCARDID = :DCARDID";
					SADataBase.Execute(sql,
						SADataBase.P(Table, "DCARDID", card.Id),
						SADataBase.P(Table, "CLNTID", clntId),
						SADataBase.P(Table, "DCARDCODE", card.Code),
						SADataBase.P(Table, "DCARDNAME", card.Name),
						SADataBase.P(Table, "PINCODE", card.PinCode),
						SADataBase.P(Table, "ISPAYMENT", card.IsPayment ? 1 : 0),
						SADataBase.P(Table, "LOCKED", card.IsLock ? 1 : 0));
					// ClntId on the object is updated only after its row has been written.
					card.ClntId = clntId;
				}
			});
			ModificationManager.TableModified(Table);
		}
	}
}
