// Stand-in for the FastReport COM engine's designer and report flags: see FastReport.csproj.
using System;
using System.IO;

namespace FastReport
{
	/// <summary>The designer's save notice: the report being saved; Aborted cancels the save.</summary>
	public delegate void IfrxDesignerEvents_OnSaveReportEventHandler(TfrxReport Value, bool SaveAs, out bool Aborted);

	/// <summary>
	/// The report designer. There is no designer here (DesignReportEx returns at once), so it never
	/// raises OnSaveReport.
	/// </summary>
	public class TfrxDesignerClass
	{
		public event IfrxDesignerEvents_OnSaveReportEventHandler OnSaveReport;
	}

	public partial class TfrxReportClass
	{
		private bool disableDialogs;
		private bool showProgress = true;
		private bool terminated;

		/// <summary>No dialog pages are shown (there are none here).</summary>
		public bool DisableDialogs
		{
			get { return disableDialogs; }
			set { disableDialogs = value; }
		}

		public bool ShowProgress
		{
			get { return showProgress; }
			set { showProgress = value; }
		}

		public bool Terminated
		{
			get { return terminated; }
			set { terminated = value; }
		}

		/// <summary>Writes the loaded report's XML to the stream.</summary>
		public void SaveReportToStream(Stream stream)
		{
			Run(delegate
			{
				if (document == null)
					throw new InvalidOperationException("No report is loaded.");
				document.Save(stream);
			});
		}
	}
}
