using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using FastReport;
using QuaneRen.Globals;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientDistributeManagement;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// The mail-out presenter as ParentForm opens it, with a view that does what ClientDistributeView does
	/// (the chosen list loaded into the report the presenter makes), the shipped client list (Reports/SAManager/
	/// Distribute/Клиенты.fr3 of the FastReport stand-in) and a netDumbster SMTP server on 127.0.0.1, on the port
	/// App.config gives SmtpClient.
	/// </summary>
	[Collection("SAManager")]
	public class MailOutTests
	{
		private readonly SAManagerFixture fixture;

		public MailOutTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void EveryClientWithAnAddressGetsOneLetter()
		{
			fixture.Execute(
				"DELETE FROM CLNT;" +
				"INSERT INTO CLNT (CLNTID, CLNTNAME, PRIMARYEMAIL) VALUES (1, 'Анна', 'anna@shop.local'), (2, 'Борис', 'boris@shop.local'), (3, 'Вера', NULL);");
			FileSettings.SetParameter("DistributeServer", "127.0.0.1");
			FileSettings.SetParameter("DistributeEmail", "shop@shop.local");
			FileSettings.SetParameter("DistributeSenderName", "Магазин");

			MailOutView view = new MailOutView(ReportFile());
			new ClientDistributePresenter(view);
			view.Start();
			view.WaitFor(() => view.Stops >= 1);

			// SmtpClient(host) takes the port of the test assembly's configuration (App.config).
			using (netDumbster.smtp.SimpleSmtpServer smtp = netDumbster.smtp.SimpleSmtpServer.Start(SmtpPort))
			{
				view.RaiseShowReport();
				Assert.NotNull(view.Report);
				view.RaiseSendEMail("Акция для {Client}", "Здравствуйте, {Client}!");
				view.WaitFor(() => view.SentCount.HasValue);

				Assert.Equal(2, view.SentCount.Value);
				Assert.Empty(view.Errors);
				// the SMTP server takes the letters in on its own threads
				view.WaitFor(() => smtp.ReceivedEmailCount >= 2);
				Assert.Equal(2, smtp.ReceivedEmailCount);
				List<string> bodies = new List<string>();
				foreach (netDumbster.smtp.SmtpMessage message in smtp.ReceivedEmail)
					bodies.Add(message.ToAddresses[0].Address + " " + message.MessageParts[0].BodyData);
				bodies.Sort();
				Assert.StartsWith("anna@shop.local", bodies[0]);
				Assert.Contains("Анна", bodies[0]);
				Assert.StartsWith("boris@shop.local", bodies[1]);
				Assert.Contains("Борис", bodies[1]);
			}
		}

		private const int SmtpPort = 25325;

		private static string ReportFile()
		{
			string script = SAManagerFixture.Script("x");
			string root = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(script))));
			return Path.Combine(root, "116_QuaneRenMP2003SAManagerGUI", "Reports", "SAManager", "Distribute", "Клиенты.fr3");
		}

		/// <summary>The mail-out window without its controls: the chosen list is the shipped one.</summary>
		private class MailOutView : IClientDistributeView
		{
			private readonly string reportFile;
			private TfrxReportClass report;
			public int Stops;
			public int? SentCount;
			public List<SendingErrorInfo> Errors;

			public MailOutView(string reportFile)
			{
				this.reportFile = reportFile;
			}

			public event EventHandler Sart;
			public event EventHandler ShowReport;
			public event EventHandler<SendEMailEventArgs> SendEMail;
			public event EventHandler<SetClntGroupEventArgs> SetClntGroup;
			public event EventHandler SendPhone;
			public event EventHandler<BlockClientsEventArgs> BlockClients;

			public void Start() { Sart(this, EventArgs.Empty); }
			public void RaiseShowReport() { ShowReport(this, EventArgs.Empty); }
			public void RaiseSendEMail(string theme, string text) { SendEMail(this, new SendEMailEventArgs(theme, text)); }

			public void StartProgress() { }
			public void StopProgress() { Interlocked.Increment(ref Stops); }
			public void SetText(string text) { }
			public void DoOperationTheViewThread(MethodInvoker method) { method(); }

			public FastReportInfo[] Reports { set { } }

			public FastReportInfo CurrentReportInfo
			{
				get { return new FastReportInfo(reportFile, "Клиенты"); }
			}

			/// <summary>As ClientDistributeView: the chosen list is loaded into the report and prepared.</summary>
			public TfrxReportClass Report
			{
				get { return report; }
				set
				{
					report = value;
					report.LoadReportFromFile(CurrentReportInfo.FullName);
					report.PrepareReport(true);
				}
			}

			public void ShowEMailReport(int emailSendedCount, List<SendingErrorInfo> emailErrors)
			{
				Errors = new List<SendingErrorInfo>(emailErrors);
				SentCount = emailSendedCount;
			}

			public void WaitFor(Func<bool> condition)
			{
				DateTime until = DateTime.Now.AddSeconds(60);
				while (!condition())
				{
					Assert.True(DateTime.Now < until, "timed out");
					Thread.Sleep(100);
				}
			}
		}
	}
}
