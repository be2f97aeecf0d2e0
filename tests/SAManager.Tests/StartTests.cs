/*
 * Checks the start-up path. The shipped database identifies itself as mp2500sa at version 4.21. A
 * database whose MPDBINFO names another application is told apart. A missing database makes
 * TryToConnect fail with a reason. Login picks users by password alone. The connection target is
 * the dbName in FileSettings, which the whole collection shares, so each test that redirects it
 * puts the fixture's database back in finally.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// What ParentForm checks before its window opens: the database's system and version, the connection, the login.
	/// </summary>
	[Collection("SAManager")]
	public class StartTests
	{
		private readonly SAManagerFixture fixture;

		public StartTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void ShippedDatabaseIsTheSAManagersAtTheProgramsVersion()
		{
			DataBaseInfo info = DomainsManager.GetDataBaseInfo();

			Assert.Equal(SystemType.mp2500sa, info.SystemType);
			Assert.Equal("4.21", info.BaseVersion.Ver);
		}

		/// <summary>Another system's database is told apart (ParentForm warns and reopens the settings).</summary>
		[Fact]
		public void AnotherSystemsDatabaseIsNotTakenForTheSAManagers()
		{
			string other = fixture.DbName + "_ds";
			// A throwaway database holds only an MPDBINFO table, which names another application
			// at version 4.0.
			SAManagerFixture.CreateDatabase(other,
				"CREATE TABLE MPDBINFO (INFOKEY varchar(32) PRIMARY KEY, INFOVAL varchar(255));" +
				"INSERT INTO MPDBINFO VALUES ('APPL', 'MarketPlaceManager'), ('VER', '4.0');");
			try
			{
				// The connection is redirected through the dbName setting. TryToConnect must
				// succeed, so the mismatch comes from the stored info rather than from a failed
				// connection.
				FileSettings.SetParameter(DBConst.dbName, other);
				string error = null;
				Assert.True(DomainsManager.TryToConnect(ref error));

				DataBaseInfo info = DomainsManager.GetDataBaseInfo();

				Assert.NotEqual(SystemType.mp2500sa, info.SystemType);
			}
			finally
			{
				// The setting is restored first and the extra database dropped after, so later
				// tests connect to the fixture's database again.
				FileSettings.SetParameter(DBConst.dbName, fixture.DbName);
				SAManagerFixture.DropDatabase(other);
			}
		}

		[Fact]
		public void MissingDatabaseFailsToConnectWithTheReason()
		{
			try
			{
				FileSettings.SetParameter(DBConst.dbName, fixture.DbName + "_none");
				string error = null;

				Assert.False(DomainsManager.TryToConnect(ref error));
				// On failure, error is filled with a non-empty reason.
				Assert.False(string.IsNullOrEmpty(error));
			}
			finally
			{
				FileSettings.SetParameter(DBConst.dbName, fixture.DbName);
			}
		}

		/// <summary>The SAUSER of the password logs in, with its profile's rights; a wrong password does not.</summary>
		[Fact]
		public void LoginByPasswordGivesTheUserAndTheProfilesRights()
		{
			// Profile 2 grants key 3 with value 1. User 3 shares that profile but is disabled, so
			// its password must not log in.
			fixture.Execute(
				"INSERT INTO SAUSERPROFILE (SAUSERPROFILEID, SAUSERPROFILENAME) VALUES (2, 'Операторы');" +
				"INSERT INTO SAUSERPVG (SAUSERPROFILEID, SAUSERPVGKEY, SAUSERPVGVALUE) VALUES (2, 3, 1);" +
				"INSERT INTO SAUSER (SAUSERID, SAUSERNAME, SAUSERPASSWORD, SAUSERPROFILEID) VALUES (2, 'Оператор', 'op', 2);" +
				"INSERT INTO SAUSER (SAUSERID, SAUSERNAME, SAUSERPASSWORD, SAUSERPROFILEID, SAUSERDISABLED) VALUES (3, 'Уволен', 'gone', 2, 1);");
			DomainsManager manager = fixture.Manager;
			try
			{
				// A wrong password and a disabled user both fail and leave the administrator as
				// the current user.
				Assert.False(manager.Login("wrong"));
				Assert.False(manager.Login("gone"));
				Assert.Equal("Администратор", manager.CurrentSAUserDomain.GetUserName());

				Assert.True(manager.Login("op"));

				ICurrentSAUserDomain user = manager.CurrentSAUserDomain;
				Assert.Equal("Оператор", user.GetUserName());
				Assert.Equal("Операторы", user.GetProfileName());
				// The profile's single grant reads as View on FirmForm. Company gets none, shown
				// as 0, and a firm delete is refused by the server policy.
				Assert.Equal(Permission.View, user.Permissions.GetPermissions(PermissionObject.FirmForm));
				Assert.Equal((Permission)0, user.Permissions.GetPermissions(PermissionObject.Company));
				Assert.Throws<ServerPolicyException>(() => manager.FirmFormDomain.IFirmDomain.IDelete.Delete(1));
			}
			finally
			{
				// Logging back in as admin in finally leaves later tests with full rights.
				Assert.True(manager.Login("admin"));
			}
		}
	}
}
