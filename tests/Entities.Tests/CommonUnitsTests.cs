/*
 * Creates a fresh CenterServer database, then checks through DbContextManager that a nested
 * context asking for rollback undoes the outer context's insert, while a primary key reserved
 * inside the outer context stays used.
 */
using System.Collections;
using System.Data;
using Npgsql;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using Xunit;

namespace Entities.Tests
{
	/// <summary>
	/// The CommonUnits contexts on a database of their own (098's shipped DataServer schema: UNIT, PKHOLDER).
	/// </summary>
	public class CommonUnitsTests
	{
		[Fact]
		public void KeysAreReservedInsideAnOpenTransactionAndANestedRollbackUndoesTheWholeContext()
		{
			DBParam param = new DBParam();
			param.DBType = DBType.PostgreSQL;
			param.ServerLocation = EntityDatabase.Server;
			param.DBName = "qr_commonunits";
			param.Login = EntityDatabase.Login;
			param.Password = EntityDatabase.Password;
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(param) + "Database = postgres;"))
			{
				conn.Open();
				// The database is dropped first, so each run starts with no UNIT rows and no
				// reserved keys.
				new NpgsqlCommand("DROP DATABASE IF EXISTS qr_commonunits WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(param, SystemType.CenterServer);
			Hashtable parameters = ConnectionParametersHelper.CreateConnectionParameters(param);
			DbContextManager manager = new DbContextManager(new DbDataProvider(parameters), new DbPrimaryKeyHolder(parameters));

			int firstKey;
			using (IDbAccessContext context = manager.CreateContext())
			{
				// The provider refuses ReservePK on a connection inside a transaction; the holder has its own.
				firstKey = context.ReservePK(SyncConst.Unit.TableName, SyncConst.Unit.UnitID);
				DataTable units = context.ExecSql(new PrepQuery("select * from UNIT", null));
				units.TableName = SyncConst.Unit.TableName;
				units.Rows.Add(firstKey, "kg", "kilogram", 0, 0);
				context.UpdateDir(units);
				// Setting NeedToRollback here rolls back the outer context's insert too, as the
				// empty UNIT table below shows.
				using (IDbAccessContext nested = manager.CreateContext())
				{
					nested.NeedToRollback = true;
				}
			}

			using (IDbAccessContext context = manager.CreateContext())
			{
				Assert.Equal(0, context.ExecSql(new PrepQuery("select * from UNIT", null)).Rows.Count);
				// The reservation was not undone, so the next key is one higher.
				Assert.Equal(firstKey + 1, context.ReservePK(SyncConst.Unit.TableName, SyncConst.Unit.UnitID));
			}
			// Once every context is disposed, the manager holds no open connection.
			Assert.False(manager.ConnectionManager.IsConnected);
		}
	}
}
