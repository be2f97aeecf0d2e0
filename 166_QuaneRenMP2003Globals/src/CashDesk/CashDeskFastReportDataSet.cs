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
		}

		public DataTable WarrantyData
		{
			get { return warrantyData; }
		}
	}
}
