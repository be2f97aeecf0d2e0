// Stand-in for the FastReport COM engine's report objects and its ActiveX preview (AxFastReport.AxTfrxPreviewX):
// see FastReport.csproj. FindObject gives a band of the loaded report; a data band's DataSet walks the rows the band
// prints (its query run on the report's connection, or its bound table).
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace FastReport
{
	/// <summary>An object of a report (band, memo …) found by its name.</summary>
	public interface IfrxComponent
	{
		string Name { get; }
		IfrxComponent FindObject(string name);
	}

	/// <summary>A data band: prints one row of its data set per pass.</summary>
	public interface IfrxDataBand : IfrxComponent
	{
		IfrxDataSet DataSet { get; }
	}

	/// <summary>The rows of a band: a cursor over them.</summary>
	public interface IfrxDataSet
	{
		void GoFirst();
		void GoNext();
		int CurrentRecordNo { get; }
		int RecordsCount { get; }
		object ValueOfField(string fieldName);
	}

	public partial class TfrxReportClass : IfrxComponent
	{
		public string Name
		{
			get { return document == null ? "" : document.DocumentElement.GetAttribute("Name"); }
		}

		/// <summary>The band or memo of that name in the loaded report, or null.</summary>
		public IfrxComponent FindObject(string name)
		{
			if (document == null)
				return null;
			foreach (XmlNode node in document.DocumentElement.GetElementsByTagName("*"))
			{
				XmlElement element = node as XmlElement;
				if (element == null || element.GetAttribute("Name") != name)
					continue;
				if (element.HasAttribute("DataSet") || element.HasAttribute("DataSetName") || bandTables.ContainsKey(name))
					return new TfrxDataBandObject(this, element);
				return new TfrxObject(this, element);
			}
			return null;
		}

		/// <summary>The rows a data band prints (its query is run now).</summary>
		internal DataTable BandRows(XmlElement band)
		{
			DataTable table = null;
			Run(delegate { table = BandTable(band, RunQueries()); });
			return table ?? new DataTable();
		}
	}

	internal class TfrxObject : IfrxComponent
	{
		protected readonly TfrxReportClass report;
		protected readonly XmlElement element;

		public TfrxObject(TfrxReportClass report, XmlElement element)
		{
			this.report = report;
			this.element = element;
		}

		public string Name
		{
			get { return element.GetAttribute("Name"); }
		}

		public IfrxComponent FindObject(string name)
		{
			return report.FindObject(name);
		}
	}

	internal class TfrxDataBandObject : TfrxObject, IfrxDataBand
	{
		public TfrxDataBandObject(TfrxReportClass report, XmlElement element)
			: base(report, element)
		{
		}

		public IfrxDataSet DataSet
		{
			get { return new TfrxRowsDataSet(report.BandRows(element)); }
		}
	}

	internal class TfrxRowsDataSet : IfrxDataSet
	{
		private readonly DataTable table;
		private int current;

		public TfrxRowsDataSet(DataTable table)
		{
			this.table = table;
		}

		public void GoFirst()
		{
			current = 0;
		}

		public void GoNext()
		{
			current++;
		}

		public int CurrentRecordNo
		{
			get { return current; }
		}

		public int RecordsCount
		{
			get { return table.Rows.Count; }
		}

		/// <summary>The field of the current row; a database null is DBNull.</summary>
		public object ValueOfField(string fieldName)
		{
			if (current < 0 || current >= table.Rows.Count)
				throw new InvalidOperationException("No current record.");
			return table.Rows[current][fieldName];
		}
	}
}

namespace AxFastReport
{
	/// <summary>
	/// The report preview: shows the text of the prepared report (TfrxReportClass.PreparedText).
	/// </summary>
	public class AxTfrxPreviewX : UserControl, ISupportInitialize
	{
		private readonly TextBox text;
		private FastReport.TfrxReport report;
		private int lockCount;

		public AxTfrxPreviewX()
		{
			text = new TextBox();
			text.Multiline = true;
			text.ReadOnly = true;
			text.ScrollBars = ScrollBars.Both;
			text.WordWrap = false;
			text.Dock = DockStyle.Fill;
			text.Font = new Font(FontFamily.GenericMonospace, 9f);
			Controls.Add(text);
		}

		/// <summary>The ActiveX state of the designer: nothing to keep here.</summary>
		public AxHost.State OcxState { get; set; }

		public FastReport.frxZoomMode ZoomMode { get; set; }

		public FastReport.TfrxReport Report
		{
			get { return report; }
			set { report = value; }
		}

		public void Init()
		{
			text.Text = "";
		}

		public void Lock()
		{
			lockCount++;
		}

		/// <summary>Shows the prepared report once the last lock is released.</summary>
		public void Unlock()
		{
			if (lockCount > 0)
				lockCount--;
			if (lockCount == 0)
			{
				FastReport.TfrxReportClass prepared = report as FastReport.TfrxReportClass;
				text.Text = prepared == null || prepared.PreparedText == null ? "" : prepared.PreparedText;
			}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}
