// Stand-in for the data set bridge of the FastReport COM engine: see FastReport.csproj.
using System;
using System.Data;
using FastReport;

namespace QuaneRen.MP2003
{
	/// <summary>
	/// A DataSet whose tables a report can print: BindToReport gives the report the tables,
	/// BindTableToBand makes a band print the rows of one of them.
	/// </summary>
	[Serializable]
	public class FrxDataSet : DataSet
	{
		public void BindToReport(TfrxReport report)
		{
			TfrxReportClass engine = Engine(report);
			foreach (DataTable table in Tables)
				engine.AddDataset(table);
		}

		public void UnbindFromReport(TfrxReport report)
		{
			TfrxReportClass engine = Engine(report);
			foreach (DataTable table in Tables)
				engine.RemoveDataset(table);
		}

		public void BindTableToBand(string tableName, TfrxReport report, string bandName)
		{
			if (!Tables.Contains(tableName))
				throw new ArgumentException("No table " + tableName, "tableName");
			TfrxReportClass engine = Engine(report);
			engine.AddDataset(Tables[tableName]);
			engine.BindBand(bandName, tableName);
		}

		private static TfrxReportClass Engine(TfrxReport report)
		{
			TfrxReportClass engine = report as TfrxReportClass;
			if (engine == null)
				throw new ArgumentException("Not a report of this engine", "report");
			return engine;
		}
	}
}
