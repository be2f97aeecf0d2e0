using PrinterDbManager.Entities;
using PrinterDbManager.Enums;
using System;
using System.Collections.Generic;

namespace PrinterDbManager.Interfaces
{
    /// <summary>
    /// Reporting queries over the register store, plus the counters and cancelled-order records
    /// that the reports keep.
    /// </summary>
    public interface IDbManagerReport
    {
        #region Report
        /// <summary>
        /// Метод получения номера отчета
        /// </summary>
        /// <param name="report">тип отчета</param>
        int GetReportNumber(DbReportType report);
        /// <summary>
        /// Метод записи номера отчета
        /// </summary>
        /// <param name="report">тип отчета</param>
        /// <param name="reportNumber">значение</param>
        void SetReportNumber(DbReportType report, int reportNumber);
        /// <summary>
        /// Сохранение данных об отмене заказа
        /// </summary>
        /// <param name="order">информация об отмене заказа</param>
        void SetOrderCancel(OrderCancel order);
        /// <summary>
        /// Получение списка отмененных заказов
        /// </summary>
        List<OrderCancel> GetCancelOrders();
        /// <summary>
        /// Удаление информации о заказе
        /// </summary>
        /// <param name="id">внутренний номер</param>
        void DeleteCancelOrder(int id);
        /// <summary>
        /// Получение данных о продажах в заданный период
        /// </summary>
        /// <param name="startDate">начало периода</param>
        /// <param name="endDate">конец периода</param>
        /// <param name="isReturn">тип продаж: 0 - обычные, 1 - возвраты</param>
        List<SalesGoods> GetSalesGoods(DateTime startDate, DateTime endDate, int isReturn);
        /// <summary>
        /// Получение данных о кассирах в заданный период
        /// </summary>
        /// <param name="startDate">начало периода</param>
        /// <param name="endDate">конец периода</param>
        List<Cashier> GetCashiers(DateTime startDate, DateTime endDate);
        /// <summary>
        /// Получение данных о сменах в заданный период
        /// </summary>
        /// <param name="startTime">время начала</param>
        /// <param name="endTime">время конца</param>
        List<Session> GetSession(DateTime startTime, DateTime endTime);
        /// <summary>
        /// Получение информации о смене
        /// </summary>
        /// <param name="sessionId">номер смены</param>
        /// <param name="cashierId">номер кассира</param>
        /// <param name="startTime">время начала</param>
        /// <param name="endTime">время конца</param>
        Session GetSessionFromCashIo(int sessionId, int cashierId, DateTime startTime, DateTime endTime);
        /// <summary>
        /// Снятие информации о внесениях и выплатах в смене
        /// </summary>
        /// <param name="sessId">номер смены</param>
        /// <param name="cashierId">номер кассира</param>
        /// <param name="startTime">время начала</param>
        /// <param name="endTime">время конца</param>
        List<CashIo> GetCashIo(int sessId, int cashierId, DateTime startTime, DateTime endTime);
        /// <summary>
        /// Снятие информации об отмене товаров в смене
        /// </summary>
        /// <param name="sessId">номер смены</param>
        /// <param name="cashierId">номер кассира</param>
        /// <param name="startTime">время начала</param>
        /// <param name="endTime">время конца</param>
        List<CancelGoods> GetCancelGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime);
        /// <summary>
        /// Количество чеков в смене
        /// </summary>
        /// <param name="sessId">номер смены</param>
        /// <param name="cashierId">номер кассира</param>
        /// <param name="isReturn">вернуть 0 - продажи, 1 - возвраты</param>
        /// <param name="isCancel">отмененные чеки</param>
        /// <param name="salesTag">тип продажи (для обычного кассира - 0, для ЕНВД - 1)</param>
        /// <param name="startTime">время начала</param>
        /// <param name="endTime">время конца</param>
        /// <param name="fRecNum">номер чека с ККМ</param>
        int GetCountCheck(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum);
        /// <summary>
        /// Общее количество проданного
        /// </summary>
        /// <param name="sessId">номер смены</param>
        /// <param name="cashierId">номер кассира</param>
        /// <param name="startTime">время начала</param>
        /// <param name="endTime">время конца</param>
        decimal GetCountGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime);
        /// <summary>
        /// Получение суммы чеков
        /// </summary>
        /// <param name="sessId">номер смены</param>
        /// <param name="cashierId">номер кассира</param>
        /// <param name="isReturn">тип суммы: 0 - продажи, 1 - возвраты</param>
        /// <param name="isCancel">тип: 0 - чек, 1 - отмена чека</param>
        /// <param name="salesTag">тип продажи (для обычного кассира - 0, для ЕНВД - 1)</param>
        /// <param name="startTime">время начала</param>
        /// <param name="endTime">время конца</param>
        /// <param name="fRecNum">номер чека в ККМ</param>
        decimal GetSumChecks(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum);
        /// <summary>
        /// Получение суммы скидок
        /// </summary>
        /// <param name="sessId">номер смены</param>
        /// <param name="cashierId">номер кассира</param>
        /// <param name="isReturn">тип: 0 - продажи, 1 - возвраты</param>
        /// <param name="isCancel">отменен 0/1 да</param>
        /// <param name="startTime">время начала</param>
        /// <param name="endTime">время конца</param>
        decimal GetSumDiscount(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime);
        /// <summary>
        /// Получение сумм видов оплаты: наличные, безналичные, кредит, кредит2, кредит3
        /// </summary>
        /// <param name="sessId">номер смена</param>
        /// <param name="cashierId">номер кассира</param>
        /// <param name="isReturn">тип: 0 - продажи, 1 - возвраты</param>
        /// <param name="isCancel">отменен 0/1 да</param>
        /// <param name="startTime">время начала</param>
        /// <param name="endTime">время конца</param>
        /// <param name="paymentType">тип оплаты: 1 - нал., 2 - безнал., 3 - кредит, 4 - кредит2, 5 - кредит3</param>
        decimal GetSumPayment(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime, int paymentType);
        /// <summary>
        /// Получение данных о продажах по отделам
        /// </summary>
        /// <param name="startTime">время начала</param>
        /// <param name="endTime">время конца</param>
        List<DepartmentSale> GetDepartmentSales(DateTime startTime, DateTime endTime);
        /// <summary>
        /// Получение данных о возвратах по отделам
        /// </summary>
        /// <param name="startTime">время начала</param>
        /// <param name="endTime">время конца</param>
        List<CashIo> GetReturnDepartmentSales(DateTime startTime, DateTime endTime);
        /// <summary>
        /// Получение данных о чеках (кроме отмененных)
        /// </summary>
        /// <param name="startTime">начало</param>
        /// <param name="endTime">конец</param>
        List<Receipt> GetReceipts(DateTime startTime, DateTime endTime);
        /// <summary>
        /// Получение данных о чеках с мультиоплатой
        /// </summary>
        /// <param name="startTime">начало</param>
        /// <param name="endTime">конец</param>
        List<MultiPayment> GetMultiPayments(DateTime startTime, DateTime endTime);
        #endregion Report
    }
}
