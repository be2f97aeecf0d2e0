/*
 * Holds the numeric error and message codes of the processing center as compile-time constants.
 * ProcessingErrors defines the numbers, and ServiceErrors and ProcessingMessageCode take their
 * values from it. A code shared by the three therefore stays identical, and a change made in
 * ProcessingErrors carries over to the others. The numbers are not contiguous.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Коды ошибок Центра обработки (ProcessingException.ErrorCode, диапазон ошибок журнала 147001..148999)
	/// </summary>
	internal static class ProcessingErrors
	{
		/// <summary>
		/// Values are unique within this class. Giving two constants the same number would make
		/// them indistinguishable wherever codes are compared.
		/// </summary>
		public const int AccountNotFound = 147002;
		public const int AccountIsClosed = 147003;
		public const int AccountIsBlocked = 147004;
		public const int AccountSubNotEnoughMoney = 147005;
		public const int TransactionAccountSubZerro = 147006;
		public const int ClientNotFound = 147011;
		public const int GlobalAccountOnLocalSetMaxCreditDenied = 147015;
		public const int CurrencyNotFound = 147016;
		public const int AccountTypeNotFound = 147017;
		public const int ClientGrpNotFound = 147018;
		public const int DCardNotFound = 147019;
		public const int DCardIsLocked = 147020;
		public const int DCardIsNotPayment = 147021;
		public const int PaymentSchemeIsEmpty = 147022;
		public const int SAreaNotFound = 147023;
		public const int FirmNotFound = 147024;
		public const int TooManySimilarLocalAcounts = 147025;
		public const int TooManySimilarGlobalAcounts = 147026;
		public const int SchemeRefundSumTooLow = 147035;
		public const int InvalidCurrencyRate = 147039;
		public const int NonCreditAccountSetMaxCreditDenied = 147047;
	}

	/// <summary>
	/// Коды ошибок служб Центра обработки: те же номера, что и в ProcessingErrors
	/// </summary>
	internal static class ServiceErrors
	{
		/// <summary>
		/// Each entry refers to the ProcessingErrors constant rather than repeating its number.
		/// </summary>
		public const int AccountSubNotEnoughMoney = ProcessingErrors.AccountSubNotEnoughMoney;
		public const int ClientNotFound = ProcessingErrors.ClientNotFound;
		/// <summary>
		/// Defined only here with its own number; ProcessingErrors has no 147027.
		/// </summary>
		public const int ClientIsLocked = 147027;
		public const int CurrencyNotFound = ProcessingErrors.CurrencyNotFound;
		public const int ClientGrpNotFound = ProcessingErrors.ClientGrpNotFound;
		public const int DCardNotFound = ProcessingErrors.DCardNotFound;
		public const int DCardIsLocked = ProcessingErrors.DCardIsLocked;
		public const int DCardIsNotPayment = ProcessingErrors.DCardIsNotPayment;
		public const int PaymentSchemeIsEmpty = ProcessingErrors.PaymentSchemeIsEmpty;
		public const int SAreaNotFound = ProcessingErrors.SAreaNotFound;
		public const int FirmNotFound = ProcessingErrors.FirmNotFound;
		public const int TooManySimilarLocalAcounts = ProcessingErrors.TooManySimilarLocalAcounts;
		public const int TooManySimilarGlobalAcounts = ProcessingErrors.TooManySimilarGlobalAcounts;
		public const int InvalidCurrencyRate = ProcessingErrors.InvalidCurrencyRate;
	}

	/// <summary>
	/// Коды сообщений Центра обработки: те же номера, что и в ProcessingErrors
	/// </summary>
	internal enum ProcessingMessageCode
	{
		/// <summary>
		/// Enum members take the ProcessingErrors numbers, so
		/// (int)ProcessingMessageCode.AccountIsBlocked yields 147004, the same as the matching
		/// error code.
		/// </summary>
		AccountNotFound = ProcessingErrors.AccountNotFound,
		AccountIsClosed = ProcessingErrors.AccountIsClosed,
		AccountIsBlocked = ProcessingErrors.AccountIsBlocked,
		CurrencyNotFound = ProcessingErrors.CurrencyNotFound,
		DCardNotFound = ProcessingErrors.DCardNotFound,
		DCardIsLocked = ProcessingErrors.DCardIsLocked,
		DCardIsNotPayment = ProcessingErrors.DCardIsNotPayment,
		PaymentSchemeIsEmpty = ProcessingErrors.PaymentSchemeIsEmpty,
		/// <summary>
		/// Has no counterpart in ProcessingErrors; its number is set here directly.
		/// </summary>
		GlobalAccountOnLocalLockDenied = 147041
	}
}
