using System;

namespace TitanPOS_V2.Dto.Response
{
	/// <summary>
	/// ПКС снятия фискального отчета с гашением и отчета без гашения.
	/// </summary>
	[Serializable]
	public class ReportCounterDto
	{
		/// <summary>
		/// Идентификатор валюты
		/// </summary>
		[Newtonsoft.Json.JsonProperty("CurrencyName")]
		public string CurrencyName { get; set; }

		/// <summary>
		/// Индекс валюты в массиве CurrencyCounters
		/// </summary>
		[Newtonsoft.Json.JsonProperty("Index")]
		public int CurrencyIndex { get; set; }

		/// <summary>
		/// Количество отмен за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("CancelCount")]
		public int CancelCount { get; set; }

		/// <summary>
		/// Сумма отмен за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("CancelSum")]
		public decimal CancelSum { get; set; }

		/// <summary>
		/// Количество коррекций за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("CorrectionCount")]
		public int CorrectionCount { get; set; }

		/// <summary>
		/// Сумма коррекций за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("CorrectionSum")]
		public decimal CorrectionSum { get; set; }

		/// <summary>
		/// Количество внесений за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("DepositCount")]
		public int DepositCount { get; set; }

		/// <summary>
		/// Сумма внесений за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("DepositSum")]
		public decimal DepositSum { get; set; }

		/// <summary>
		/// Количество Выдачи наличных (Выплат) за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("IssuingCashCount")]
		public int IssuingCashCount { get; set; }

		/// <summary>
		/// Сумма Выдачи наличных (Выплат) за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("IssuingCashSum")]
		public decimal IssuingCashSum { get; set; }

		/// <summary>
		/// Количество инкассаций за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("WithdrawCount")]
		public int WithdrawCount { get; set; }

		/// <summary>
		/// Сумма инкассаций за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("WithdrawSum")]
		public decimal WithdrawSum { get; set; }

		/// <summary>
		/// Количество возвратов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("MoneyBackCount")]
		public int MoneyBackCount { get; set; }

		/// <summary>
		/// Сумма возвратов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("MoneyBackSum")]
		public decimal MoneyBackSum { get; set; }

		/// <summary>
		/// Количество возвратов чека по ошибке за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("RollbackCount")]
		public int RollbackCount { get; set; }

		/// <summary>
		/// Сумма возвратов чека по ошибке за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("RollbackSum")]
		public decimal RollbackSum { get; set; }

		/// <summary>
		/// Количество продаж за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("SaleCount")]
		public int SaleCount { get; set; }

		/// <summary>
		/// Сумма продаж за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("SaleSum")]
		public decimal SaleSum { get; set; }

		/// <summary>
		/// Сумма продаж за смену наличными
		/// </summary>
		[Newtonsoft.Json.JsonProperty("SaleCashSum")]
		public decimal SaleCashSum { get; set; }

		/// <summary>
		/// Сумма продаж за смену безналичными
		/// </summary>
		[Newtonsoft.Json.JsonProperty("SaleCashlessSum")]
		public decimal SaleCashlessSum { get; set; }

		/// <summary>
		/// Сумма продаж за смену чеками
		/// </summary>
		[Newtonsoft.Json.JsonProperty("SaleOtherSum")]
		public decimal SaleOtherSum { get; set; }

		/// <summary>
		/// Количество продаж за смену с указанием кодов ИС МРК
		/// </summary>
		[Newtonsoft.Json.JsonProperty("MarkSISaleCount")]
		public int MarkSiSaleCount { get; set; }

		/// <summary>
		/// Сумма продаж за смену с указанием кодов ИС МРК
		/// </summary>
		[Newtonsoft.Json.JsonProperty("MarkSISaleSum")]
		public decimal MarkSiSaleSum { get; set; }

		/// <summary>
		/// Количество продаж за смену с указанием кодов УКЗ
		/// </summary>
		[Newtonsoft.Json.JsonProperty("MarkUKZSaleCount")]
		public int MarkUkzSaleCount { get; set; }

		/// <summary>
		/// Сумма продаж за смену с указанием кодов УКЗ
		/// </summary>
		[Newtonsoft.Json.JsonProperty("MarkUKZSaleSum")]
		public decimal MarkUkzSaleSum { get; set; }

		/// <summary>
		/// Количество возвратов за смену с указанием кодов ИС МРК
		/// </summary>
		[Newtonsoft.Json.JsonProperty("MarkSIMoneyBackCount")]
		public int MarkSiMoneyBackCount { get; set; }

		/// <summary>
		/// Количество возвратов чека по ошибке за смену с указанием кодов ИС МРК
		/// </summary>
		[Newtonsoft.Json.JsonProperty("MarkSIRolbackCount")]
		public int MarkSiRollbackCount { get; set; }

		/// <summary>
		/// Количество возвратов за смену с указанием кодов УКЗ
		/// </summary>
		[Newtonsoft.Json.JsonProperty("MarkUKZMoneyBackCount")]
		public int MarkUkzMoneyBackCount { get; set; }

		/// <summary>
		/// Количество возвратов чека по ошибке за смену с указанием кодов УКЗ
		/// </summary>
		[Newtonsoft.Json.JsonProperty("MarkUKZRollbackCount")]
		public int MarkUkzRollbackCount { get; set; }

		/// <summary>
		/// Количество заказов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("OrdersCount")]
		public int OrdersCount { get; set; }

		/// <summary>
		/// Сумма заказов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("OrdersSum")]
		public decimal OrdersSum { get; set; }

		/// <summary>
		/// Количество отмен заказов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("OrdersCancelCount")]
		public int OrdersCancelCount { get; set; }

		/// <summary>
		/// Сумма отмен заказов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("OrdersCancelSum")]
		public decimal OrdersCancelSum { get; set; }

		/// <summary>
		/// Количество закрытых заказов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("OrdersClosedCount")]
		public int OrdersClosedCount { get; set; }

		/// <summary>
		/// Сумма закрытых заказов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("OrdersClosedSum")]
		public decimal OrdersClosedSum { get; set; }

		/// <summary>
		/// Количество коррекций заказов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("OrdersCorrectionCount")]
		public int OrdersCorrectionCount { get; set; }

		/// <summary>
		/// Сумма коррекций заказов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("OrdersCorrectionSum")]
		public decimal OrdersCorrectionSum { get; set; }

		/// <summary>
		/// Количество перенесенных заказов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("OrdersMovedCount")]
		public int OrdersMovedCount { get; set; }

		/// <summary>
		/// Сумма перенесенных заказов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("OrdersMovedSum")]
		public decimal OrdersMovedSum { get; set; }

		/// <summary>
		/// Количество сторонних продаж за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("ThirdPartyCount")]
		public int ThirdPartyCount { get; set; }

		/// <summary>
		/// Сумма сторонних продаж за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("ThirdPartySum")]
		public decimal ThirdPartySum { get; set; }

		/// <summary>
		/// Количество сторонних возвратов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("ThirdPartyCancelCount")]
		public int ThirdPartyCancelCount { get; set; }

		/// <summary>
		/// Сумма сторонних возвратов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("ThirdPartyCancelSum")]
		public decimal ThirdPartyCancelSum { get; set; }

		/// <summary>
		/// Суммы валют за смену по типам.
		/// Упорядочены следующим образом: [чеки] [чеки на возврат] [отмены чеков] [возвраты чеков по ошибке]
		/// Длина массива задается параметром AuxTypeCount в PKS.ini
		/// </summary>
		[Newtonsoft.Json.JsonProperty("AuxTotals")]
		public System.Collections.Generic.List<PaymentTypeReportDto> AuxTotals { get; set; }

		/// <summary>
		/// Суммы валют за смену по типам по продажам
		/// Длина массива задается параметром AuxTypeCount в PKS.ini
		/// </summary>
		[Newtonsoft.Json.JsonProperty("AuxTotalsCheck")]
		public System.Collections.Generic.List<PaymentTypeReportDto> AuxTotalsCheck { get; set; }

		/// <summary>
		/// Суммы валют за смену по типам по возвратам продаж
		/// Длина массива задается параметром AuxTypeCount в PKS.ini
		/// </summary>
		[Newtonsoft.Json.JsonProperty("AuxTotalsRefund")]
		public System.Collections.Generic.List<PaymentTypeReportDto> AuxTotalsRefund { get; set; }

		/// <summary>
		/// Суммы валют за смену по типам по отменам продаж
		/// Длина массива задается параметром AuxTypeCount в PKS.ini
		/// </summary>
		[Newtonsoft.Json.JsonProperty("AuxTotalsRollback")]
		public System.Collections.Generic.List<PaymentTypeReportDto> AuxTotalsRollback { get; set; }

		/// <summary>
		/// Сумма авансов за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("AdvanceSum")]
		public decimal AdvanceSum { get; set; }

		/// <summary>
		/// Сумма скидок за смену
		/// </summary>
		[Newtonsoft.Json.JsonProperty("DiscountSum")]
		public decimal DiscountSum { get; set; }

		/// <summary>
		/// Суммы продаж за смену по отделам
		/// Длина массива задается параметром SectionDepCount в PKS.ini
		/// </summary>
		[Newtonsoft.Json.JsonProperty("DepartamentsTotals")]
		public System.Collections.Generic.Dictionary<string, decimal> DepartmentsTotals { get; set; }

		/// <summary>
		/// Суммы возвратов продаж за смену по отделам
		/// Длина массива задается параметром SectionDepCount в PKS.ini
		/// </summary>
		[Newtonsoft.Json.JsonProperty("DepartamentsRefunds")]
		public System.Collections.Generic.Dictionary<string, decimal> DepartmentsRefunds { get; set; }
	}
}
