using System;
using System.Collections.Generic;

namespace EvnoDor.ReportInfo
{
	/// <summary>
	/// Read and write access to report data; every query takes an explicit start and end time
	/// range.
	/// </summary>
	public interface IDbManagerReoprt
	{
		/// <summary>
		/// Hisobot raqamini qaytaradi
		/// </summary>
		/// <param name="reportId">Hisobot identifikatori</param>
		int GetReportNumber(int reportId);

		/// <summary>
		/// Stores the number later returned by GetReportNumber for the same report id.
		/// </summary>
		void SetReportNumber(int reportId, int reportNumber);

		/// <summary>
		///  barcha tovrlarn qabul qiladi vatashib natijani yuboradi
		/// </summary>
		List<SalesGoods> GetSalesGoods(DateTime startDate, DateTime endDate, int isReturn);


		/// <summary>
		/// Barcha cashier va allawet xizmatchilarni qabul qiladi
		/// </summary>
		List<Cashier> GetCashiers(DateTime startTime, DateTime endTime);

		/// <summary>
		/// Returns all shifts overlapping the range, not filtered by cashier.
		/// </summary>
		List<Session> GetSession(DateTime startTime, DateTime endTime);

		/// <summary>
		/// Session hisobotini chaqiovchi metod
		/// </summary>
		Session GetSessionFromCashIo(int sessionId, int cashierId, DateTime startTime, DateTime endTime);

		/// <summary>
		/// Pul chiqim va kirim hisoboti
		/// </summary>
		List<CashIo> GetCashIo(int sessId, int cashierId, DateTime startTime, DateTime endTime);

		/// <summary>
		/// Bekor  qilingan tovarlar hisoboti
		/// </summary>
		List<CancelGoods> GetCancelGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime);

		/// <summary>
		/// Bitta Cashierning hisobotidagihi cheklar soni
		/// </summary>
		int GetCountCheck(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum);

		/// <summary>
		/// Sessiyadagi cheklardagi tovarlar soni
		/// </summary>
		decimal GetCountGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime);

		/// <summary>
		/// Takes the same filters as GetCountCheck, so a count and a sum built from matching
		/// arguments describe the same set of receipts.
		/// </summary>
		decimal GetSumChecks(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime,
			DateTime endTime, string fRecNum);
		/// <summary>
		/// Has no sales tag or fiscal receipt number filter, unlike the receipt count and sum
		/// queries.
		/// </summary>
		decimal GetSumDiscount(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime);
		/// <summary>
		/// Like GetSumDiscount but limited to one payment type.
		/// </summary>
		decimal GetSumPayment(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime, int paymentType);
		List<DepartmentSale> GetDepartmentSales(DateTime startTime, DateTime endTime);

		/// <summary>
		/// Returns CashIo records rather than DepartmentSale, unlike GetDepartmentSales.
		/// </summary>
		List<CashIo> GetReturnDepartmentSales(DateTime startTime, DateTime endTime);
	}
}
