/*
 * Declares the data access behind reporting: per-ReportType numbers read and written in pairs,
 * storing, listing and deleting cancelled orders, and date-range queries for sales, cashiers,
 * sessions and CashIo rows. Most aggregate methods share one filter of session id, cashier id and
 * a start/end time window.
 */
using System;
using System.Collections.Generic;

namespace AlveTix.ReportInfo
{
    public interface IDbManagerReoprt
    {
        int GetReportNumber(ReportType report); 
        void SetReportNumber(ReportType report,int reportNumber);
        void SetOrderCancel(OrderCancel order);
        List<OrderCancel> GetCancelOrders();
        void DeleteCancelOrder(int id);
        List<SalesGoods> GetSalesGoods(DateTime startDate,DateTime endDate,int isReturn);
        List<Cashier> GetCashiers(DateTime startDate, DateTime endDate);
        List<Session> GetSession(DateTime startTime, DateTime endTime);
        Session GetSessionFromCashIo(int sessionId, int cashierId, DateTime startTime, DateTime endTime);
        List<CashIo> GetCashIo(int sessId, int cashierId, DateTime startTime, DateTime endTime);
        List<CancelGoods> GetCancelGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime);
        /// <summary>
        /// GetCountCheck and GetSumChecks take the same filter parameters, including salesTag and
        /// fRecNum, so a count and a sum can be requested for one selection; isReturn is an int
        /// while isCancel is a bool.
        /// </summary>
        int GetCountCheck(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum);
        /// <summary>
        /// Returns decimal rather than int, so fractional quantities can be returned.
        /// </summary>
        decimal GetCountGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime);
        decimal GetSumChecks(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum);
        decimal GetSumDiscount(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime);
        decimal GetSumPayment(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime, int paymentType);
        List<DepartmentSale> GetDepartmentSales(DateTime startTime, DateTime endTime);
        /// <summary>
        /// Returns CashIo rows, unlike GetDepartmentSales, which returns DepartmentSale.
        /// </summary>
        List<CashIo> GetReturnDepartmentSales(DateTime startTime, DateTime endTime);
    }
}
