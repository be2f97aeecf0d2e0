/*
 * Holds a report's fixed id together with its alias, file name, description and parameter list,
 * and is marked serializable. The id and the list reference are set once. The string fields start
 * empty rather than null, and the list has no setter, so it is edited in place through
 * ReportParams.
 */
using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport.Entities
{
	/// <summary>
	/// Отчет: псевдоним (ресурс в адресе запроса), файл отчета, описание и параметры.
	/// </summary>
	[Serializable]
	public class ReportInfo
	{
		private readonly Guid reportID;
		private string alias = string.Empty;
		private string fileName = string.Empty;
		private string description = string.Empty;
		private readonly List<ReportParam> reportParams = new List<ReportParam>();

		public ReportInfo(Guid reportID)
		{
			this.reportID = reportID;
		}

		public Guid ReportID
		{
			get { return reportID; }
		}

		public string Alias
		{
			get { return alias; }
			set { alias = value; }
		}

		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public List<ReportParam> ReportParams
		{
			get { return reportParams; }
		}
	}
}
