using System;

namespace QuaneRen.MP2003.Documents
{
	/// <summary>
	/// Поле заголовка документа. Заголовок хранится парами «ключ - значение» (LOCALDOCHEADER.FIELDKEY
	/// - число ключа, FIELDVALUE - значение текстом); имена ключей - также имена переменных печатных форм.
	/// </summary>
	public enum DocumentHeaderKey
	{
		/// <summary>Контрагент (поставщик, получатель)</summary>
		Company = 1,
		/// <summary>Фирма (своё юр. лицо)</summary>
		Firm = 2,
		/// <summary>Склад документа</summary>
		PrimaryWarehouse = 3,
		/// <summary>Владелец (автор) документа</summary>
		DocOwner = 4,
		/// <summary>Второй склад (перемещение: склад-получатель)</summary>
		SecondaryWarehouse = 5,
		/// <summary>Точка продаж</summary>
		SArea = 6,
		/// <summary>Пользователь-получатель (перемещение, задание)</summary>
		TargetUser = 7,
		/// <summary>Комментарий</summary>
		DocComment = 8,
		/// <summary>Уровень цен</summary>
		PrcLevel = 9,
		BillDate = 10,
		BillNum = 11,
		CashOrderAttachment = 12,
		CashOrderByDocument = 13,
		CashOrderLoroAccount = 14,
		CashOrderNum = 15,
		CashOrderTransactionPerson = 16,
		ChairmanFullName = 17,
		CompanyCertificateNum = 18,
		CompanyJuridicalAddress = 19,
		CompanyName = 20,
		CompanyPhones = 21,
		CompanyRegistryNum = 22,
		CompanyTaxIdentNum = 23,
		DeliveryDate = 24,
		DiscountSum = 25,
		ExpenditureDate = 26,
		ExpenditureNum = 27,
		FirstMemberFullName = 28,
		IdPerson = 29,
		InvoiceDate = 30,
		InvoiceNum = 31,
		ParentDocDate = 32,
		ParentDocNum = 33,
		ParentPaymentDocDate = 34,
		ParentPaymentDocNum = 35,
		PaymentAccount = 36,
		PaymentModeType = 37,
		RefundPackageSum = 38,
		SecondMemberFullName = 39,
		SourceUserName = 40,
		SourceWarehouseName = 41,
		SumTotal = 42,
		SumTotalVAT = 43,
		SumTotalWOVAT = 44,
		SumVAT = 45,
		SupplierCertificateNum = 46,
		SupplierDocDate = 47,
		SupplierDocNum = 48,
		SupplierJuridicalAddress = 49,
		SupplierName = 50,
		SupplierPhones = 51,
		SupplierRegistryNum = 52,
		SupplierSName = 53,
		SupplierTaxIdentNum = 54,
		TargetUserName = 55,
		TargetWarehouseName = 56,
		TaxGrpName = 57,
		TaxGrpRate = 58,
		ThirdMemberFullName = 59,
		WarehouseName = 60,
		/// <summary>Состав товаров документа не изменяется (задание)</summary>
		GoodsListLocked = 61,
		/// <summary>Доверенность: номер, дата, на кого</summary>
		WarrantNum = 62,
		WarrantDate = 63,
		WarrantRecipient = 64,
		/// <summary>Налоговая группа (кассовый ордер)</summary>
		TaxGrp = 65,
	}
}
