/*
 * Maps an account document to the action that processes it by switching on the document's type,
 * and parses GUID strings leniently.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	using System;
	using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

	internal static class AccountServiceHelper
	{
		/// <summary>
		/// Shorthand that treats the document as not yet checked.
		/// </summary>
		internal static AccountAction CreateAccountAction(AccountDocument accountDoc, bool isRoot)
		{
			return CreateAccountAction(accountDoc, false, isRoot);
		}

		internal static AccountAction CreateAccountAction(AccountDocument accountDoc, 
			bool checkedDocument, bool isRoot)
		{
			// Each case downcasts with as, so a document whose class does not match its declared
			// type reaches the action constructor as null.
			switch (accountDoc.AccountDocType)
			{
				case AccountDocType.Payment:
					return new PaymentAction(accountDoc as PaymentDocument, checkedDocument, isRoot);

				case AccountDocType.CancelPayment:
					return new CancelAccountAction(accountDoc as CancelDocument, checkedDocument, isRoot);

				case AccountDocType.AddSum:
					// Add, client-refund and account-refund documents all share
					// SimpleAccountAction; move and currency-conversion documents share
					// MoveAccountAction.
					return new SimpleAccountAction(accountDoc as AddDocument, checkedDocument, isRoot);

				case AccountDocType.ClientRefund:
					return new SimpleAccountAction(accountDoc as SubDocument, checkedDocument, isRoot);

				case AccountDocType.AccountRefund:
					return new SimpleAccountAction(accountDoc as AccountRefundDocument, checkedDocument, isRoot);

				case AccountDocType.SchemeAccountRefund:
					return new SchemeRefundAccountAction(accountDoc as SchemeRefundDocument, checkedDocument, isRoot);

				case AccountDocType.PaymentRefund:
					return new PaymentRefundAccountAction(accountDoc as PaymentRefundDocument, checkedDocument, isRoot);

				case AccountDocType.Move:
					return new MoveAccountAction(accountDoc as MoveDocument, 
						checkedDocument, isRoot);

				case AccountDocType.CurrencyConversion:
					return new MoveAccountAction(accountDoc as ConversionDocument,
						checkedDocument, isRoot);

				// This action takes no checkedDocument flag.
				case AccountDocType.OpenAccountWithSum:
					return new OpenAccountWithSumAction(accountDoc as OpenAccountWithSumDocument, isRoot);

				default:
					throw new ProcessingException(string.Format(CultureStrings.UnknownAccountDocument, 
						accountDoc.AccountDocName));
			}
		}

		/// <summary>
		/// Returns Guid.Empty for a badly formatted string; a null string is not caught and throws
		/// ArgumentNullException.
		/// </summary>
		internal static Guid BuildGuid(string guidToBuild)
		{
			try
			{
				return new Guid(guidToBuild);
			}
			catch (FormatException)
			{
				return Guid.Empty;
			}
		}
	}
}
