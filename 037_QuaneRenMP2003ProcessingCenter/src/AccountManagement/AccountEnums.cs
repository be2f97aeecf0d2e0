using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	/// <summary>
	/// Вид документа лицевого счета (ACCOUNTDOC.ACCOUNTDOCTYPE). Имена одного значения - синонимы,
	/// под которыми его называют разные части.
	/// </summary>
	[Serializable]
	public enum AccountDocType
	{
		Payment = 1,
		PaymentDocument = Payment,
		ADT_PAYMENT = Payment,
		CancelPayment = 2,
		CancelDocument = CancelPayment,
		ADT_CANCELING = CancelPayment,
		ClientRefund = 3,
		SubDocument = ClientRefund,
		AccountSub = ClientRefund,
		AddSum = 4,
		AddDocument = AddSum,
		AccountRefund = 5,
		AccountRefundDocument = AccountRefund,
		SchemeAccountRefund = 6,
		SchemeRefundDocument = SchemeAccountRefund,
		PaymentRefund = 7,
		PaymentRefundDocument = PaymentRefund,
		Move = 8,
		MoveDocument = Move,
		CurrencyConversion = 9,
		ConversionDocument = CurrencyConversion,
		OpenAccountWithSum = 10
	}

	/// <summary>
	/// Источник документа лицевого счета
	/// </summary>
	[Serializable]
	public enum AccountDocSource
	{
		CashDesk = 1,
		Client = 2,
		Posting = 3,
		CashDeskService = 4,
		UserCashDesk = 5,
		CardPaymentInReceipt = 6,
		ActionDocument = 7,
		CreditCardPlus = 8
	}

	/// <summary>
	/// Вид проводки (ACCOUNTTRANS.ACTIONTYPE)
	/// </summary>
	[Serializable]
	public enum AccountActionType
	{
		Add = 1,
		AAT_ADD = Add,
		AddDocument = Add,
		Credit = Add,
		Sub = 2,
		AAT_SUB = Sub,
		SubDocument = Sub,
		Debit = Sub,
		Sale = 3,
		Storno = 4,
		ChargeOff = 5,
		UpdateSum = 6
	}

	/// <summary>
	/// Состояние синхронизации документа лицевого счета
	/// </summary>
	[Serializable]
	public enum AccountSyncStatusCode
	{
		DocAdded = 1,
		DocDone = 2,
		DocRemainingTrans = 3,
		NeedCommit = 4,
		NotConfirmed = 5,
		Synchronization = 6,
		AccountNotFound = 7,
		AccountWrongLocalFlag = 8
	}

	/// <summary>
	/// Ключи параметров запроса на изменение счета
	/// </summary>
	[Serializable]
	public enum AccountRequestKey
	{
		AccountID = 1,
		AccountMaxCredit = 2,
		AddSum = 3,
		ReserveFlag = 4,
		WithdrawFlag = 5,
		FirmID = 6,
		AccountAgrDate = 7,
		AccountAgrNumb = 8,
		AccountDescription = 9,
		AccountDocSource = 10
	}
}
