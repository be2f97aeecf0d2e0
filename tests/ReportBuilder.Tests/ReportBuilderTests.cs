using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.CSharp;
using Npgsql;
using QuaneRen.ReportBuilder;
using Xunit;

// The program's static edition flag and its forms are process-wide: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReportBuilder.Tests
{
	/// <summary>
	/// The program finds its settings and Reports/ beside its executable (Application.StartupPath), which
	/// in a test run is the test host's: the printing test runs it in a folder of its own, from a small
	/// driver that does what the user does (select the report in the tree, print it).
	/// </summary>
	public class ReportBuilderTests
	{
		const string DbName = "qr_reportbuilder_reports";
		const string Connection = "Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Pooling=false;Database=";

		const string Driver = @"
using System;
using System.Reflection;
using System.Windows.Forms;
using QuaneRen.ReportBuilder;
static class Driver
{
	[STAThread]
	static void Main()
	{
		typeof(MainForm).GetField(""smallEdition"", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		using (MainForm form = new MainForm())
		{
			TreeView tree = (TreeView)typeof(MainForm).GetField(""reportsTreeView"", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
			tree.SelectedNode = tree.Nodes[0].Nodes[0];
			Console.WriteLine(tree.Nodes[0].Text + ""/"" + tree.SelectedNode.Text);
			typeof(MainForm).GetMethod(""ShowReport"", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
		}
	}
}";

		[Fact]
		public void ViewOnlyEditionLoadsTheTreeAndPrintsTheRowsOfTheReportQuery()
		{
			CreateDatabase();
			string folder = Path.Combine(Path.GetTempPath(), "qr_reportbuilder_reportbuilder");
			string output = Path.Combine(folder, "out");
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			Directory.CreateDirectory(Path.Combine(folder, "Reports"));
			string testFolder = AppDomain.CurrentDomain.BaseDirectory;
			foreach (string file in Directory.GetFiles(testFolder))
				if (file.EndsWith(".dll") || file.EndsWith(".exe"))
					File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			foreach (string file in Directory.GetFiles(Path.Combine(testFolder, "Reports")))
				File.Copy(file, Path.Combine(folder, "Reports", Path.GetFileName(file)));
			File.WriteAllText(Path.Combine(folder, "ReportBuilder.xml"),
				"<Settings><Parameter Name=\"DBConnection\" Value=\"" + Connection + DbName + "\" Crypted=\"true\" /></Settings>");

			CompilerParameters parameters = new CompilerParameters(new string[] {
				"System.dll", "System.Windows.Forms.dll", Path.Combine(folder, "QuaneRen.ReportBuilder.exe") });
			parameters.GenerateExecutable = true;
			parameters.OutputAssembly = Path.Combine(folder, "Driver.exe");
			CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, Driver);
			Assert.Empty(compiled.Errors);

			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + parameters.OutputAssembly + "\"");
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.WorkingDirectory = folder;
			start.EnvironmentVariables["FASTREPORT_OUT"] = output;
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			using (Process driver = Process.Start(start))
			{
				string shown = driver.StandardOutput.ReadToEnd();
				Assert.True(driver.WaitForExit(60000));
				Assert.Equal("Справочники/Фирмы", shown.Trim());
			}
			string[] files = Directory.GetFiles(output);
			Assert.Single(files);
			Assert.Equal("Фирмы" + Environment.NewLine + "1 Shop Ltd" + Environment.NewLine + "2 Store Inc" + Environment.NewLine,
				File.ReadAllText(files[0]));

			// A user without administrator rights (nobody, who may read the machine-wide registry but not write it)
			// prints it too, now that the connection is registered
			string userOutput = folder + "_user";
			if (Directory.Exists(userOutput))
				Directory.Delete(userOutput, true);
			// an error shows a modal message: the run ends after 60 s
			start.FileName = "xvfb-run";
			start.Arguments = "-a -s -ac timeout 60 setpriv --reuid=65534 --regid=65534 --clear-groups mono \"" + parameters.OutputAssembly + "\"";
			start.EnvironmentVariables["FASTREPORT_OUT"] = userOutput;
			using (Process driver = Process.Start(start))
			{
				driver.StandardOutput.ReadToEnd();
				Assert.True(driver.WaitForExit(60000));
			}
			Assert.True(Directory.Exists(userOutput), "no report printed");
			Assert.Single(Directory.GetFiles(userOutput));
		}

		[Fact]
		public void FullEditionWithoutALicenceEndsWhenTheUserWillNotInstallOne()
		{
			typeof(MainForm).GetField("smallEdition", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			// The licence question is answered No as soon as it is shown.
			Timer answer = new Timer();
			answer.Interval = 200;
			answer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
					if (open.Modal)
					{
						open.DialogResult = DialogResult.No;
						return;
					}
			};
			answer.Start();
			try
			{
				Exception ended = Assert.ThrowsAny<Exception>(() => new MainForm());
				Assert.Equal("MPReportBuilderAbortException", ended.GetType().Name);
			}
			finally
			{
				answer.Stop();
			}
		}

		static void CreateDatabase()
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(Connection + "postgres"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
				new NpgsqlCommand("CREATE DATABASE " + DbName, conn).ExecuteNonQuery();
			}
			using (NpgsqlConnection conn = new NpgsqlConnection(Connection + DbName))
			{
				conn.Open();
				new NpgsqlCommand("CREATE TABLE FIRM (FIRMID integer PRIMARY KEY, FIRMNAME varchar(255), DELFLAG integer NOT NULL DEFAULT 0);" +
					"INSERT INTO FIRM (FIRMID, FIRMNAME, DELFLAG) VALUES (1, 'Shop Ltd', 0), (2, 'Store Inc', 0), (3, 'Closed Co', 1);", conn).ExecuteNonQuery();
			}
		}
	}
}
