/*
 * Checks DBPool's per-role limits. After Init with the test database and pool sizes of 2 for the
 * data server and 1 for the scale manager, locks beyond those counts return null. Releasing a
 * connection closes it and frees its slot for the next lock.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DBManager;
using QuaneRen.MP2003.Globals;
using Xunit;

namespace DBManager.Tests
{
	[Collection("db")]
	public class DBPoolTests
	{
		[Fact]
		public void LocksUpToThePoolSizeOfEachRole()
		{
			DBPool.Init(DBManagerDatabase.ConParam());
			DBPool.SetPoolSize(RoleType.DataServer, 2);
			DBPool.SetPoolSize(RoleType.ScaleManager, 1);

			IMPDataBase a = DBPool.LockConnection(RoleType.DataServer, false);
			IMPDataBase b = DBPool.LockConnection(RoleType.DataServer, false);
			IMPDataBase s = DBPool.LockConnection(RoleType.ScaleManager, false);
			Assert.True(a.IsOpened() && b.IsOpened() && s.IsOpened());
			Assert.Null(DBPool.LockConnection(RoleType.DataServer, false));
			Assert.Null(DBPool.LockConnection(RoleType.ScaleManager, false));
			// a role without a pool size gets no connection
			Assert.Null(DBPool.LockConnection(RoleType.Bank, false));

			// Once a is released it reports closed, and the freed data server slot lets the next
			// lock succeed.
			DBPool.ReleaseConnection(a);
			Assert.False(a.IsOpened());
			IMPDataBase c = DBPool.LockConnection(RoleType.DataServer, false);
			Assert.NotNull(c);

			DBPool.ReleaseConnection(b);
			DBPool.ReleaseConnection(c);
			DBPool.ReleaseConnection(s);
		}
	}
}
