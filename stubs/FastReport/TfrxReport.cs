// Stand-in for the FastReport COM engine (TfrxReportClass): see FastReport.csproj.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Win32;

namespace FastReport
{
	/// <summary>What the engine does with an error.</summary>
	public enum frxSilentMode
	{
		/// <summary>Shows it in a message box.</summary>
		simMessageBoxes = 0,
		/// <summary>Ignores it.</summary>
		simSilent = 1,
		/// <summary>Throws it to the caller.</summary>
		simReThrow = 2,
	}

	public enum frxZoomMode
	{
		zmDefault = 0,
		zmWholePage = 1,
		zmPageWidth = 2,
		zmManyPages = 3,
	}

	public interface IfrxEngineOptions
	{
		frxSilentMode SilentMode { get; set; }
	}

	public interface IfrxReportOptions
	{
		/// <summary>Name of a connection string kept under HKLM\SOFTWARE\Fast Reports\Connections.</summary>
		string ConnectionName { get; set; }
	}

	public interface IfrxResources
	{
		void LoadLanguageResourcesFromFile(string fileName);
	}

	public class TfrxEngineOptions : IfrxEngineOptions
	{
		private frxSilentMode silentMode = frxSilentMode.simMessageBoxes;

		public frxSilentMode SilentMode
		{
			get { return silentMode; }
			set { silentMode = value; }
		}
	}

	public class TfrxReportOptions : IfrxReportOptions
	{
		private string connectionName = "";

		public string ConnectionName
		{
			get { return connectionName; }
			set { connectionName = value ?? ""; }
		}
	}

	public class TfrxResources : IfrxResources
	{
		private string languageFile;

		/// <summary>The language file is kept (the stand-in's texts are the report's own).</summary>
		public void LoadLanguageResourcesFromFile(string fileName)
		{
			languageFile = fileName;
		}

		public string LanguageFile
		{
			get { return languageFile; }
		}
	}

	/// <summary>The report's file interface (the SA manager's cash profile loads and saves its templates through it).</summary>
	public interface IfrxReport
	{
		void LoadReportFromFile(string fileName);
		void SaveReportToFile(string fileName);
	}

	public interface TfrxReport
	{
		void LoadReportFromFile(string fileName);
		void LoadReportFromStream(Stream stream);
		void SaveReportToFile(string fileName);
		void SaveReportToStream(Stream stream);
		void ClearReport();
		void ClearDatasets();
		void AddVariable(string category, string name, object value);
		void DeleteVariable(string name);
		bool PrepareReport(bool clearLastReport);
		void ShowReport();
		void DesignReport();
		void DesignReportEx(bool modal, bool mdiChild, int parentHandle);
		void SetVariable(string name, object value);
		void ExportToHTML(string fileName, bool pictures, bool fixedWidth, bool multipage, bool navigator, bool picsInSameFolder, bool background);
		int MainWindowHandle { get; set; }
		IfrxEngineOptions EngineOptions { get; }
		IfrxReportOptions ReportOptions { get; }
		IfrxResources Resources { get; }
	}

	/// <summary>
	/// The report: a file of pages and bands (&lt;TfrxReportTitle&gt;, &lt;TfrxMasterData&gt; …, each
	/// with a Name) whose memos (&lt;TfrxMemoView Text="…"/&gt;) hold [name] fields, and queries
	/// (&lt;TfrxADOQuery Name="…" SQL="…"/&gt;) that a band names in its DataSet attribute. A field is a
	/// column of the band's row, or a variable; [Set."COLUMN"] and [&lt;Category."Variable"&gt;] are
	/// read the same way. A data band is printed once per row of its table; other bands once.
	/// ShowReport prepares the report and writes its text to a file of its own in $FASTREPORT_OUT
	/// (by default the FastReport folder in the temp folder).
	/// </summary>
	public partial class TfrxReportClass : TfrxReport, IfrxReport
	{
		public const string ConnectionsKey = "SOFTWARE\\Fast Reports\\Connections";
		private const string OutputVariable = "FASTREPORT_OUT";
		private static int runCounter;

		private XmlDocument document;
		private readonly Dictionary<string, string> variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, DataTable> datasets = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, string> bandTables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly TfrxEngineOptions engineOptions = new TfrxEngineOptions();
		private readonly TfrxReportOptions reportOptions = new TfrxReportOptions();
		private readonly TfrxResources resources = new TfrxResources();
		private string preparedText;
		private string lastOutputFile;
		private int mainWindowHandle;

		public int MainWindowHandle
		{
			get { return mainWindowHandle; }
			set { mainWindowHandle = value; }
		}

		public IfrxEngineOptions EngineOptions
		{
			get { return engineOptions; }
		}

		public IfrxReportOptions ReportOptions
		{
			get { return reportOptions; }
		}

		public IfrxResources Resources
		{
			get { return resources; }
		}

		/// <summary>Text of the last prepared report.</summary>
		public string PreparedText
		{
			get { return preparedText; }
		}

		/// <summary>File the last ShowReport wrote.</summary>
		public string LastOutputFile
		{
			get { return lastOutputFile; }
		}

		public void LoadReportFromFile(string fileName)
		{
			Run(delegate
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(fileName);
				document = doc;
			});
		}

		public void LoadReportFromStream(Stream stream)
		{
			Run(delegate
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(stream);
				document = doc;
			});
		}

		public void SaveReportToFile(string fileName)
		{
			Run(delegate
			{
				if (document == null)
					throw new InvalidOperationException("No report is loaded.");
				document.Save(fileName);
			});
		}

		public void ClearReport()
		{
			document = null;
			preparedText = null;
			bandTables.Clear();
		}

		public void ClearDatasets()
		{
			datasets.Clear();
			bandTables.Clear();
		}

		public void AddVariable(string category, string name, object value)
		{
			string text = value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
			variables[name] = text.TrimEnd('\r', '\n');
		}

		public void DeleteVariable(string name)
		{
			variables.Remove(name);
		}

		/// <summary>A table the report's bands may print (FrxDataSet.BindToReport).</summary>
		internal void AddDataset(DataTable table)
		{
			datasets[table.TableName] = table;
		}

		internal void RemoveDataset(DataTable table)
		{
			datasets.Remove(table.TableName);
		}

		/// <summary>The band prints the rows of the table (FrxDataSet.BindTableToBand).</summary>
		internal void BindBand(string bandName, string tableName)
		{
			bandTables[bandName] = tableName;
		}

		/// <summary>Fills the bands: data bands row by row.</summary>
		public bool PrepareReport(bool clearLastReport)
		{
			bool prepared = false;
			Run(delegate
			{
				if (document == null)
					throw new InvalidOperationException("No report is loaded.");
				Dictionary<string, DataTable> queries = RunQueries();
				StringBuilder text = new StringBuilder();
				foreach (XmlElement page in Elements(document.DocumentElement, "TfrxReportPage"))
					foreach (XmlElement band in ChildElements(page))
						PrintBand(band, queries, text);
				preparedText = text.ToString();
				prepared = true;
			});
			return prepared;
		}

		/// <summary>Prepares the report and writes its text to a new file in $FASTREPORT_OUT.</summary>
		public void ShowReport()
		{
			if (!PrepareReport(true))
				return;
			Run(delegate
			{
				string folder = Environment.GetEnvironmentVariable(OutputVariable);
				if (string.IsNullOrEmpty(folder))
					folder = Path.Combine(Path.GetTempPath(), "FastReport");
				Directory.CreateDirectory(folder);
				int run = System.Threading.Interlocked.Increment(ref runCounter);
				string file = Path.Combine(folder, string.Format(CultureInfo.InvariantCulture,
					"report-{0:yyyyMMdd-HHmmss-fff}-{1}-{2}.txt", DateTime.Now, System.Diagnostics.Process.GetCurrentProcess().Id, run));
				File.WriteAllText(file, preparedText, Encoding.UTF8);
				lastOutputFile = file;
			});
		}

		/// <summary>There is no designer here: returns at once.</summary>
		public void DesignReport()
		{
		}

		public void DesignReportEx(bool modal, bool mdiChild, int parentHandle)
		{
		}

		/// <summary>A variable given as an expression: a string literal ('text', '' for a quote) is its text.</summary>
		public void SetVariable(string name, object value)
		{
			string text = value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
			if (text.Length >= 2 && text[0] == '\'' && text[text.Length - 1] == '\'')
				text = text.Substring(1, text.Length - 2).Replace("''", "'");
			AddVariable("", name, text);
		}

		/// <summary>Writes the prepared report as an HTML page: the report's name as its title, its text line by line.</summary>
		public void ExportToHTML(string fileName, bool pictures, bool fixedWidth, bool multipage, bool navigator, bool picsInSameFolder, bool background)
		{
			Run(delegate
			{
				if (preparedText == null)
					throw new InvalidOperationException("The report is not prepared.");
				string name = document.DocumentElement.GetAttribute("Name");
				StringBuilder html = new StringBuilder();
				html.Append("<html><head><meta charset=\"utf-8\"><title>").Append(System.Security.SecurityElement.Escape(name)).Append("</title></head><body>");
				foreach (string line in preparedText.Split(new string[] { Environment.NewLine }, StringSplitOptions.None))
					html.Append("<p>").Append(System.Security.SecurityElement.Escape(line)).Append("</p>");
				html.Append("</body></html>");
				File.WriteAllText(fileName, html.ToString(), Encoding.UTF8);
			});
		}

		private void PrintBand(XmlElement band, Dictionary<string, DataTable> queries, StringBuilder text)
		{
			DataTable table = BandTable(band, queries);
			if (table == null)
			{
				PrintBandOnce(band, null, text);
				return;
			}
			foreach (DataRow row in table.Rows)
				if (row.RowState != DataRowState.Deleted)
					PrintBandOnce(band, row, text);
		}

		private void PrintBandOnce(XmlElement band, DataRow row, StringBuilder text)
		{
			foreach (XmlElement memo in Elements(band, "TfrxMemoView"))
				text.AppendLine(Fill(memo.GetAttribute("Text"), row));
		}

		/// <summary>The band's table: bound by FrxDataSet, or the query or table its DataSet attribute names.</summary>
		private DataTable BandTable(XmlElement band, Dictionary<string, DataTable> queries)
		{
			string tableName;
			if (bandTables.TryGetValue(band.GetAttribute("Name"), out tableName))
			{
				DataTable bound;
				if (datasets.TryGetValue(tableName, out bound))
					return bound;
			}
			string dataSet = band.GetAttribute("DataSet");
			if (dataSet.Length == 0)
				dataSet = band.GetAttribute("DataSetName");
			if (dataSet.Length == 0)
				return null;
			DataTable result;
			if (queries.TryGetValue(dataSet, out result) || datasets.TryGetValue(dataSet, out result))
				return result;
			throw new InvalidOperationException(string.Format("Band {0}: no data set {1}.", band.GetAttribute("Name"), dataSet));
		}

		private static readonly Regex FieldPattern = new Regex(@"\[([^\[\]]+)\]");

		private string Fill(string template, DataRow row)
		{
			return FieldPattern.Replace(template, delegate(Match match)
			{
				string name = match.Groups[1].Value.Trim().Trim('<', '>');
				int dot = name.LastIndexOf('.');
				if (dot >= 0)
					name = name.Substring(dot + 1);
				name = name.Trim('"', ' ');
				if (row != null && row.Table.Columns.Contains(name))
				{
					object value = row[name];
					return value is DBNull ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
				}
				string variable;
				if (variables.TryGetValue(name, out variable))
					return variable;
				throw new InvalidOperationException(string.Format("Unknown field [{0}].", match.Groups[1].Value));
			});
		}

		/// <summary>Runs the report's queries on the connection ReportOptions.ConnectionName names.</summary>
		private Dictionary<string, DataTable> RunQueries()
		{
			Dictionary<string, DataTable> result = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
			List<XmlElement> queries = new List<XmlElement>(Descendants(document.DocumentElement, "TfrxADOQuery"));
			if (queries.Count == 0)
				return result;
			string connectionString = ConnectionString();
			using (Npgsql.NpgsqlConnection connection = new Npgsql.NpgsqlConnection(connectionString))
			{
				connection.Open();
				foreach (XmlElement query in queries)
				{
					string sql = query.GetAttribute("SQL");
					if (sql.Length == 0)
						sql = query.GetAttribute("SQL.Text");
					DataTable table = new DataTable(query.GetAttribute("Name"));
					using (Npgsql.NpgsqlCommand command = new Npgsql.NpgsqlCommand(sql, connection))
					using (Npgsql.NpgsqlDataAdapter adapter = new Npgsql.NpgsqlDataAdapter(command))
						adapter.Fill(table);
					result[table.TableName] = table;
				}
			}
			return result;
		}

		private string ConnectionString()
		{
			string name = reportOptions.ConnectionName;
			if (name.Length == 0)
				throw new InvalidOperationException("The report has no connection (ReportOptions.ConnectionName).");
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ConnectionsKey))
			{
				object value = key == null ? null : key.GetValue(name);
				if (value == null)
					throw new InvalidOperationException(string.Format("No connection {0} under HKLM\\{1}.", name, ConnectionsKey));
				return (string)value;
			}
		}

		private static IEnumerable<XmlElement> ChildElements(XmlElement parent)
		{
			foreach (XmlNode node in parent.ChildNodes)
				if (node is XmlElement)
					yield return (XmlElement)node;
		}

		private static IEnumerable<XmlElement> Elements(XmlElement parent, string name)
		{
			foreach (XmlElement element in ChildElements(parent))
				if (element.Name == name)
					yield return element;
		}

		private static IEnumerable<XmlElement> Descendants(XmlElement parent, string name)
		{
			foreach (XmlNode node in parent.GetElementsByTagName(name))
				yield return (XmlElement)node;
		}

		/// <summary>Runs an engine step as SilentMode says: rethrown, shown, or ignored.</summary>
		private void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				switch (engineOptions.SilentMode)
				{
					case frxSilentMode.simReThrow:
						throw;
					case frxSilentMode.simMessageBoxes:
						System.Windows.Forms.MessageBox.Show(ex.Message, "FastReport");
						break;
				}
			}
		}
	}

	/// <summary>Data set, ADO table, query and database objects of a report (declared by the callers only).</summary>
	public class TfrxUserDataSetClass
	{
	}

	public class TfrxADOTableClass
	{
	}

	public class TfrxADOQuery
	{
	}

	public class TfrxADODatabaseClass
	{
	}
}
