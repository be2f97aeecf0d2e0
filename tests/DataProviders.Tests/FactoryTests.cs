using System;
using System.Reflection;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.OleDb;
using QuaneRen.MP2003.DataProviders.OleDbProviders.DBFProvider;
using QuaneRen.MP2003.DataProviders.OracleDataProvider;
using QuaneRen.MP2003.Globals;
using Xunit;

namespace DataProviders.Tests
{
	/// <summary>
	/// The providers that can't run here (no Oracle server, no Jet/ACE OLE DB driver under Mono) are still
	/// found by 055's DatabaseFactory in the folder's DLLs and created without a connection.
	/// </summary>
	public class FactoryTests
	{
		[Theory]
		[InlineData(DBType.Oracle, typeof(OracleDB))]
		[InlineData(DBType.OleDB, typeof(OleDbProvider))]
		[InlineData(DBType.DBF, typeof(DbfOleDBProvider))]
		public void FactoryFindsTheProviderOfTheEngineInTheDllScan(DBType dbType, Type provider)
		{
			MethodInfo create = typeof(MPBaseMediator).Assembly.GetType("QuaneRen.MP2003.DataProviders.DatabaseFactory")
				.GetMethod("CreateComponent", BindingFlags.Public | BindingFlags.Static);

			IMPDataBase db = (IMPDataBase)create.Invoke(null, new object[] { dbType });

			Assert.Equal(provider.FullName, db.GetType().FullName);
			Assert.Equal(dbType, db.GetEngineType());
			Assert.False(db.IsOpened());
		}
	}
}
