/*
 * Runs the data server as a separate mono-service process against the fixture's database and
 * checks that two shop requests written to LOCALREQUEST are picked up. One request creates a
 * client; the other, for an absent client, ends up in IMPORTREQUESTLOG. The test first fills a
 * temp folder with copies of the test's assemblies and the server's own settings file. It then
 * seeds the sync directories and the requests, starts the process and polls the database.
 * Afterwards it stops the process and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using Xunit;

namespace SAMRequestService.Tests
{
	/// <summary>
	/// The data server (230, run by mono-service from a copy of the test's folder, SyncPort free, the SAM
	/// loop every second) on the SAM request service's database. A shop's LOCALREQUEST goes through the SAM loop into
	/// SAMREQUESTSYNC (stamped with the directory's next update number) and the service applies it.
	/// </summary>
	[Collection("service")]
	public class DataServerLoopTests
	{
		/// <summary>
		/// Gets an unused loopback port by binding to port 0, reads the port the OS assigned and
		/// releases it for the data server to bind.
		/// </summary>
		static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// Formats one settings element; string.Format uses ToString, so an enum such as
		/// DBType.PostgreSQL is written by its name.
		/// </summary>
		static string Parameter(string name, object value)
		{
			return string.Format("  <Parameter Name=\"{0}\" Value=\"{1}\" />\n", name, value);
		}

		[Fact]
		public void ALocalCreateClientRequestBecomesAClientAndOneForAMissingClientIsLogged()
		{
			int syncPort = FreePort();
			// A unique folder per run, so the server's lock file and settings never meet those of
			// another run.
			string folder = Path.Combine(Path.GetTempPath(), "qr-samloop-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				string extension = Path.GetExtension(file);
				// Only assemblies and config files are copied, since mono-service runs the server
				// exe from this folder.
				if (extension == ".dll" || extension == ".exe" || extension == ".config")
					File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			}
			// The sync port comes from FreePort, the SAM processing period is 1000, and the
			// database is the same one the in-process fixture uses.
			File.WriteAllText(Path.Combine(folder, "DataServer.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Settings>\n" +
				Parameter(DBConst.SyncPort, syncPort) + Parameter(DBConst.SAMRequestDataProcessPeriod, 1000) +
				Parameter(DBConst.dbType, DBType.PostgreSQL) + Parameter(DBConst.srvLocation, SAMServiceFixture.Server) +
				Parameter(DBConst.dbName, SAMServiceFixture.DbName) + Parameter(DBConst.login, SAMServiceFixture.Login) +
				Parameter(DBConst.psw, SAMServiceFixture.Password) + "</Settings>\n");
			// ON CONFLICT DO NOTHING keeps the directory rows if the database already has them.
			// Request 61 is a create-client request with three items. Request 62 is a lock request
			// whose one item names client 999, which the fixture does not seed. Both start with
			// UPDATENUM 0.
			SAMServiceFixture.Execute(
				"INSERT INTO DATASYNCDIRS (DIRNAME, SYNCDIR, SYNCPRIORITY, UPDATENUM) VALUES ('SAMREQUESTSYNC', 1, 2, 0), ('SAMREQUESTITEMSSYNC', 1, 3, 0) ON CONFLICT DO NOTHING;" +
				string.Format("INSERT INTO LOCALREQUEST (SAREAID, SYSTEMID, REQUESTID, REQUESTTIME, REQUESTTYPE, ITEMSCOUNT, TARGETSYSTEM, UPDATENUM) VALUES " +
				"(2, 5, 61, '20261213120000', {0}, 3, {2}, 0), (2, 5, 62, '20261213120001', {1}, 1, {2}, 0);",
				(int)RequestType.CreateClient, (int)RequestType.LockClient, (int)SystemType.SAM) +
				"INSERT INTO LOCALREQUESTITEMS (SAREAID, SYSTEMID, REQUESTID, REQUESTKEY, REQUESTVAL) VALUES " +
				"(2, 5, 61, 2, '1'), (2, 5, 61, 3, 'Orlov'), (2, 5, 61, 5, '0'), (2, 5, 62, 1, '999');");

			ProcessStartInfo start = new ProcessStartInfo("mono-service",
				"--debug -l:" + Path.Combine(folder, "DataServer.lock") + " -d:" + folder + " " + Path.Combine(folder, "QuaneRen.MP2003.DataServer.exe"));
			start.UseShellExecute = false;
			// MONO_IOMAP=all makes Mono match file paths regardless of case and separator.
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			Process dataServer = Process.Start(start);
			try
			{
				Assert.True(SAMServiceFixture.WaitFor("SELECT COUNT(*) FROM CLNT WHERE CLNTNAME = 'Orlov' AND CLNTGRPID = 1"));
				// The loop gives the local row an update number above the 0 it was inserted with.
				Assert.True(Convert.ToInt32(SAMServiceFixture.Scalar("SELECT UPDATENUM FROM LOCALREQUEST WHERE SAREAID = 2 AND REQUESTID = 61")) > 0);
				Assert.True(SAMServiceFixture.WaitFor("SELECT COUNT(*) FROM IMPORTREQUESTLOG WHERE SAREAID = 2 AND SYSTEMID = 5 AND REQUESTID = 62"));
				// Once applied, request 61 is gone from SAMREQUESTSYNC; COUNT(*) is a bigint,
				// hence 0L.
				Assert.Equal(0L, SAMServiceFixture.Scalar("SELECT COUNT(*) FROM SAMREQUESTSYNC WHERE SAREAID = 2 AND REQUESTID = 61"));
			}
			finally
			{
				if (!dataServer.HasExited)
				{
					// SIGTERM lets mono-service stop the service in order; Kill follows only if
					// the process has not exited within 30 s. The folder is deleted after that,
					// because the process runs from it.
					Process.Start("kill", "-TERM " + dataServer.Id).WaitForExit();
					if (!dataServer.WaitForExit(30000))
						dataServer.Kill();
				}
				dataServer.Dispose();
				Directory.Delete(folder, true);
			}
		}
	}
}
