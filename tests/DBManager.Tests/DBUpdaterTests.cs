/*
 * Checks how DBUpdater reads a base's version and system type from MPDBINFO, which the constructor
 * empties before each test.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.Globals;
using Xunit;

namespace DBManager.Tests
{
	[Collection("db")]
	public class DBUpdaterTests : IDisposable
	{
		readonly MPBaseMediator db = DBManagerDatabase.Open();

		public DBUpdaterTests()
		{
			db.ClearDir(SyncConst.MPDbInfo.TableName, true);
		}

		public void Dispose()
		{
			db.Close();
		}

		[Fact]
		public void ReadsVersionAndSystemTypeOfTheBase()
		{
			Assert.Equal(SystemType.None, DBUpdater.GetBaseSystemType(db));
			// With no VER row the type falls back to SystemType.None, but the version read throws
			// MPDbException.
			Assert.Throws<MPDbException>(() => DBUpdater.GetBaseVersion(db));

			db.ExecuteNonQuery("insert into MPDBINFO (INFOKEY, INFOVAL) values ('VER', '3.12'), ('APPL', 'dataserver')");

			// The VER text '3.12' splits at the dot into HiVer 3 and LowVer 12, and APPL
			// 'dataserver' maps to SystemType.DataServer.
			BaseVersion v = DBUpdater.GetBaseVersion(db);
			Assert.Equal(3, v.HiVer);
			Assert.Equal(12, v.LowVer);
			Assert.Equal(SystemType.DataServer, DBUpdater.GetBaseSystemType(db));
		}
	}
}
