/*
 * Immutable pair of a report file path, used to load the report, and the display name shown in the
 * report grid.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientDistributeManagement
{
	public class FastReportInfo
	{
		private string reportName;

		private string fullName;

		public string FullName
		{
			get { return fullName; }
		}

		public string ReportName
		{
			get { return reportName; }
		}
		
		public FastReportInfo(string fullName, string reportName)
		{
			this.reportName = reportName;
			this.fullName = fullName;
		}
	}
}
