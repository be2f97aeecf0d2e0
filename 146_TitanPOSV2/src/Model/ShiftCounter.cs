using System;
using System.Collections.Generic;

namespace TitanPOS_V2.Model
{
    /// <summary>
    /// Counters for one currency in one shift, the model counterpart of ReportCounterDto.
    /// </summary>
    [Serializable]
    public class ShiftCounter
    {
        // Идентификатор валюты
        public string CurrencyName { get; set; }
        // Индекс валюты в массиве CurrencyCounters
        public int CurrencyIndex { get; set; }

        // Количество отмен за смену
        public int CancelCount { get; set; }
        // Сумма отмен за смену
        public decimal CancelSum { get; set; }

        // Количество коррекций за смену
        public int CorrectionCount { get; set; }
        // Сумма коррекций за смену
        public decimal CorrectionSum { get; set; }

        // Количество внесений за смену
        public int DepositCount { get; set; }
        // Сумма внесений за смену
        public decimal DepositSum { get; set; }

        // Количество Выдачи наличных (Выплат) за смену
        public int IssuingCashCount { get; set; }
        // Сумма Выдачи наличных (Выплат) за смену
        public decimal IssuingCashSum { get; set; }

        // Количество инкассаций за смену
        public int WithdrawCount { get; set; }
        // Сумма инкассаций за смену
        public decimal WithdrawSum { get; set; }

        // Количество возвратов за смену
        public int MoneyBackCount { get; set; }
        // Сумма возвратов за смену
        public decimal MoneyBackSum { get; set; }

        // Количество возвратов чека по ошибке за смену
        public int RollbackCount { get; set; }
        // Сумма возвратов чека по ошибке за смену
        public decimal RollbackSum { get; set; }

        // Количество продаж за смену
        public int SaleCount { get; set; }
        // Сумма продаж за смену
        public decimal SaleSum { get; set; }
        // Сумма продаж за смену наличными
        public decimal SaleCashSum { get; set; }
        // Сумма продаж за смену безналичными
        public decimal SaleCashlessSum { get; set; }
        // Сумма продаж за смену чеками
        public decimal SaleOtherSum { get; set; }

        // Количество продаж за смену с указанием кодов ИС МРК
        public int MarkSiSaleCount { get; set; }
        // Сумма продаж за смену с указанием кодов ИС МРК
        public decimal MarkSiSaleSum { get; set; }
        // Количество продаж за смену с указанием кодов УКЗ
        public int MarkUkzSaleCount { get; set; }
        // Сумма продаж за смену с указанием кодов УКЗ
        public decimal MarkUkzSaleSum { get; set; }

        // Количество возвратов за смену с указанием кодов ИС МРК
        public int MarkSiMoneyBackCount { get; set; }
        // Количество возвратов чека по ошибке за смену с указанием кодов ИС МРК
        public int MarkSiRollbackCount { get; set; }
        // Количество возвратов за смену с указанием кодов УКЗ
        public int MarkUkzMoneyBackCount { get; set; }
        // Количество возвратов чека по ошибке за смену с указанием кодов УКЗ
        public int MarkUkzRollbackCount { get; set; }

        // Количество заказов за смену
        public int OrdersCount { get; set; }
        // Сумма заказов за смену
        public decimal OrdersSum { get; set; }

        // Количество отмен заказов за смену
        public int OrdersCancelCount { get; set; }
        // Сумма отмен заказов за смену
        public decimal OrdersCancelSum { get; set; }

        // Количество закрытых заказов за смену
        public int OrdersClosedCount { get; set; }
        // Сумма закрытых заказов за смену
        public decimal OrdersClosedSum { get; set; }

        // Количество коррекций заказов за смену
        public int OrdersCorrectionCount { get; set; }
        // Сумма коррекций заказов за смену
        public decimal OrdersCorrectionSum { get; set; }

        // Количество перенесенных заказов за смену
        public int OrdersMovedCount { get; set; }
        // Сумма перенесенных заказов за смену
        public decimal OrdersMovedSum { get; set; }

        // Количество сторонних продаж за смену
        public int ThirdPartyCount { get; set; }
        // Сумма сторонних продаж за смену
        public decimal ThirdPartySum { get; set; }

        // Количество сторонних возвратов за смену
        public int ThirdPartyCancelCount { get; set; }
        // Сумма сторонних возвратов за смену
        public decimal ThirdPartyCancelSum { get; set; }

        // Суммы валют за смену по типам.
        // Упорядочены следующим образом: 
        // [чеки] [чеки на возврат] [отмены чеков] [возвраты чеков по ошибке]
        // Длина массива задается параметром AuxTypeCount в PKS.ini
        public List<PaymentCounter> AuxTotals { get; set; }
        // Суммы валют за смену по типам по продажам
        // Длина массива задается параметром AuxTypeCount в PKS.ini
        public List<PaymentCounter> AuxTotalsCheck { get; set; }
        // Суммы валют за смену по типам по возвратам продаж
        // Длина массива задается параметром AuxTypeCount в PKS.ini
        public List<PaymentCounter> AuxTotalsRefund { get; set; }
        // Суммы валют за смену по типам по отменам продаж
        // Длина массива задается параметром AuxTypeCount в PKS.ini
        public List<PaymentCounter> AuxTotalsRollback { get; set; }

        // Сумма авансов за смену
        public decimal AdvanceSum { get; set; }

        // Сумма скидок за смену
        public decimal DiscountSum { get; set; }

        // Суммы продаж за смену по отделам
        // Длина массива задается параметром SectionDepCount в PKS.ini
        public Dictionary<string, decimal> DepartmentsTotals { get; set; }

        // Суммы возвратов продаж за смену по отделам
        // Длина массива задается параметром SectionDepCount в PKS.ini
        public Dictionary<string, decimal> DepartmentsRefunds { get; set; }
    }
}
