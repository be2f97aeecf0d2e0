/*
 * Loads the open accounts of the client that owns a given card, keeping only accounts whose
 * currency and account type match an item of a payment scheme. ProcessAccountAction first looks up
 * the card by its code and throws a ProcessingException if the card is missing, is not a payment
 * card or is locked. The client ID is then taken from the card row. Accounts are queried and
 * converted as in the plain client loader, and each one is kept when any scheme item has the same
 * currency ID and account type ID. Every step runs while holding a lock on the database object.
 */
using System;
using System.Collections.Generic;
using System.Data;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	internal sealed class LoadAccountsByPaymentSchemeAction : AccountLoader
	{
		private string dcardCode;
		private int paymentSchemeID;
		private bool onlyUnlocked;

		/// <summary>
		/// Stays an empty array when the client has no open accounts, because the method returns
		/// before assigning it.
		/// </summary>
		private Account[] result = new Account[0];

		public LoadAccountsByPaymentSchemeAction(string dcardCode, int paymentSchemeID, bool onlyUnlocked, bool isRootServer)
			: base(isRootServer)
		{
			this.dcardCode = dcardCode;
			this.paymentSchemeID = paymentSchemeID;
			this.onlyUnlocked = onlyUnlocked;
		}

		public Account[] Result
		{
			get { return result; }
		}

		protected override void ProcessAccountAction(IMPDataBase dataBase)
		{
			lock (dataBase)
			{
				DataTable dt;

				DataTable dtDCard = dataBase.GetDir(BuildDCardQuery(), false);

				if (dtDCard.Rows.Count == 0)
				{
					throw new ProcessingException(string.Format(CultureStrings.DCardNotFound, dcardCode), (int)ProcessingMessageCode.DCardNotFound);
				}

				// Only the first card row is read. An IsPayment value of 0 rejects the card, and
				// any other value passes.
				if (Convert.ToInt32(dtDCard.Rows[0][SyncConst.DCard.IsPayment]) == 0)
				{
					throw new ProcessingException(string.Format(CultureStrings.DCardIsNotPayment, dcardCode), (int)ProcessingMessageCode.DCardIsNotPayment);
				}

				if (Convert.ToInt32(dtDCard.Rows[0][SyncConst.DCard.Locked]) != 0)
				{
					throw new ProcessingException(string.Format(CultureStrings.DCardIsLocked, dcardCode), (int)ProcessingMessageCode.DCardIsLocked);
				}

				int clientID = Convert.ToInt32(dtDCard.Rows[0][SyncConst.DCard.ClntID]);

				if (onlyUnlocked)
				{
					dt = dataBase.GetDir(BuildLoadOpenedUnlockedAccountsQuery(clientID), false);
				}
				else
				{
					dt = dataBase.GetDir(BuildLoadOpenedAccountsQuery(clientID), false);
				}

				// With no accounts the method returns before the scheme items are fetched, so an
				// empty scheme raises no error for a client that has no accounts.
				if (dt.Rows.Count == 0)
				{
					return;
				}


				DataTable dtPaymentSchemeItems = dataBase.GetDir(BuildJointPaymentSchemeItemsQuery(), false);

				if (dtPaymentSchemeItems.Rows.Count == 0)
				{
					throw new ProcessingException(string.Format(CultureStrings.PaymentSchemeIsEmpty, paymentSchemeID), (int)ProcessingMessageCode.PaymentSchemeIsEmpty);
				}


				List<Account> list = new List<Account>();

				foreach (DataRow row in dt.Rows)
				{
					Account account = ConvertAndCheckAccount(dataBase, row);

					if (account != null)
					{

						bool included = false;

						// Each account is checked against the scheme items in turn, and both IDs
						// must match in the same item row. For example, an account with currency 2
						// and type 5 is kept only if some row holds currency 2 together with type
						// 5. A row with currency 2 and type 6 does not count.
						foreach (DataRow rowPST in dtPaymentSchemeItems.Rows)
						{
							int currencyID = Convert.ToInt32(rowPST[SyncConst.Currency.CurrencyID]);
							int accountTypeID = Convert.ToInt32(rowPST[SyncConst.AccountType.AccountTypeID]);

							if (account.CurrencyID == currencyID && account.AccountTypeID == accountTypeID)
							{
								included = true;
								break;
							}
						}

						if (included)
						{
							list.Add(account);
						}
					}
				}

				result = list.ToArray();
			}
		}

		private static PrepQuery BuildClientInfoQuery(int clientID)
		{
			PrepQuery query = ClientQueryBuilder.GetClientGrpIDAndIsLockedByClinetIDQuery();

			query.Parameters[SyncConst.Clnt.ClntID].ParamValue = clientID;

			return query;
		}

		private PrepQuery BuildDCardQuery()
		{
			PrepQuery query = ClientQueryBuilder.GetDCardByCodeQuery();

			query.Parameters[SyncConst.DCard.DCardCode].ParamValue = dcardCode;

			return query;
		}


		private static PrepQuery BuildLoadOpenedAccountsQuery(int clientID)
		{
			PrepQuery query = AccountQueryBuilder.BuildOpenedAccountsByClientIDQuery();

			query.Parameters[SyncConst.Account.ClntID].ParamValue = clientID;

			return query;
		}

		private static PrepQuery BuildLoadOpenedUnlockedAccountsQuery(int clientID)
		{
			PrepQuery query = AccountQueryBuilder.BuildOpenedUnlockedAccountsByClientIDQuery();

			query.Parameters[SyncConst.Account.ClntID].ParamValue = clientID;

			return query;
		}

		private PrepQuery BuildJointPaymentSchemeItemsQuery()
		{
			PrepQuery query = AccountQueryBuilder.GetJointPaymentSchemeItemsQuery();

			query.Parameters[SyncConst.PaymentScheme.PaymentSchemeID].ParamValue = paymentSchemeID;

			return query;
		}
	}
}
