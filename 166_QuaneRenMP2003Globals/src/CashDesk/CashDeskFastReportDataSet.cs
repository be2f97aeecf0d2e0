using System;
using System.Data;

namespace QuaneRen.MP2003.Globals.CashDesk
{
	/// <summary>
	/// Данные, которые касса даёт отчётам FastReport: таблица WarrantyData — строки гарантийного
	/// талона (товар проданного чека). Менеджер отдаёт её схему дизайнеру отчётов.
	/// </summary>
	[Serializable]
	public class CashDeskFastReportDataSet : DataSet
	{
		private readonly DataTable warrantyData;
		private readonly DataTable avansData;

		public CashDeskFastReportDataSet()
		{
			DataSetName = "CashDeskFastReportDataSet";
			warrantyData = new DataTable("WarrantyData");
			warrantyData.Columns.Add("ARTCODE", typeof(int));
			warrantyData.Columns.Add("ARTNAME", typeof(string));
			warrantyData.Columns.Add("BARCODE", typeof(string));
			warrantyData.Columns.Add("SERIALNUMBER", typeof(string));
			warrantyData.Columns.Add("QUANTITY", typeof(decimal));
			warrantyData.Columns.Add("PRICE", typeof(decimal));
			warrantyData.Columns.Add("SALEDATE", typeof(DateTime));
			warrantyData.Columns.Add("RECEIPTNUMBER", typeof(string));
			Tables.Add(warrantyData);
			// Аванс, выданный по чеку (отчёт FastReport профиля кассы).
			avansData = new DataTable("AvansData");
			avansData.Columns.Add("RECEIPTNUMBER", typeof(string));
			avansData.Columns.Add("SUMMA", typeof(decimal));
			avansData.Columns.Add("OPERATIONDATE", typeof(DateTime));
			avansData.Columns.Add("CASHIERNAME", typeof(string));
			Tables.Add(avansData);
		}

		public DataTable AvansData
		{
			get { return avansData; }
		}

		public DataTable WarrantyData
		{
			get { return warrantyData; }
		}
	}
}
