using System;
using QuaneRen.Globals;
using Xunit;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// 029's Firebird manager on a till's database made by the till script keeps its parameters there
	/// (REPORTINFO_STR, made with the script's domains MP_ID and MP_STRINGCFG).
	/// </summary>
	public class OplatiTillDatabaseTests
	{
		[Fact]
		public void OplatisParametersAreKeptInTheTillsFirebirdDatabase()
		{
			TillDatabase till = new TillDatabase("oplati" + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX"));
			// The manager reads the settings file once, when it is made; the file other tests use is put back after.
			string saved = FileSettings.SettingsPath;
			string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "qr_pcd_oplati.xml");
			System.IO.File.Delete(file);
			OplatiBank.DataBase.FbDbManager manager;
			try
			{
				FileSettings.Init(file);
				foreach (System.Collections.DictionaryEntry e in till.ConParam())
				{
					FileSettings.SetParameter((string)e.Key, (string)e.Value);
				}
				manager = new OplatiBank.DataBase.FbDbManager();
			}
			finally
			{
				if (saved != null)
				{
					FileSettings.Init(saved);
				}
			}
			manager.Token = "token-1";
			manager.OrderNumber = "42";
			manager.Shift = "7";
			manager.DeleteOrderNumber();

			Assert.Equal("token-1", manager.Token);
			Assert.Null(manager.OrderNumber);
			Assert.Equal(new object[] { "token-1", "7" }, till.Column("SELECT VALUE_STR FROM REPORTINFO_STR ORDER BY REPORTID").ToArray());
		}
	}
}
