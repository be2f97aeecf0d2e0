/*
 * Tests the static logging and database-constant helpers. The first test builds a log record from
 * the shared program log parameters. The second checks that event codes are unique across the
 * nested enums of LogEventCodes and the common per-role codes. The others check the per-area
 * directory queries and the parsing of DBType and code-page names. The first test swaps the
 * process-wide MPLogInfoHolder.LogParam and restores it in finally, so later readers see the old
 * value even when an assertion fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using Xunit;

namespace QuaneRen.Globals.Tests
{
	public class MPGlobalsTests
	{
		/// <summary>
		/// Код события журнала пишется в копию параметров программы; сами параметры не меняются.
		/// </summary>
		[Fact]
		public void GetLogInfo_CarriesProgramLogParamAndEventCode()
		{
			MPLogInfo param = new MPLogInfo();
			param.SystemID = 12;
			param.SAreaID = 3;
			param.CashierID = 7;
			param.SysType = SystemType.CashDesk;
			// LogParam is static and shared, so the previous value is kept here for the finally
			// block to put back.
			MPLogInfo old = MPLogInfoHolder.LogParam;
			MPLogInfoHolder.LogParam = param;
			try
			{
				DBLogData data = MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.AccountService_Start);
				Assert.Equal(DBLogType.System, data.LogType);
				MPLogInfo info = Assert.IsType<MPLogInfo>(data.LogData);
				Assert.Equal((int)LogEventCodes.ProcessingServer.AccountService_Start, info.EventCode);
				Assert.Equal(12, info.SystemID);
				Assert.Equal(3, info.SAreaID);
				Assert.Equal(7, info.CashierID);
				Assert.Equal(SystemType.CashDesk, info.SysType);
				// The original object still has EventCode 0, which shows that GetLogInfo writes
				// the code into a copy and not into the shared parameters.
				Assert.Equal(0, param.EventCode);

				DBLogData common = MPLogInfoHolder.GetLogInfo(LogEventCodes.ErrCommon(RoleType.Terminal));
				Assert.Equal(LogEventCodes.ErrCommon(RoleType.Terminal), ((MPLogInfo)common.LogData).EventCode);
			}
			finally
			{
				MPLogInfoHolder.LogParam = old;
			}
		}

		/// <summary>
		/// Коды событий разных серверов и общие коды ролей не пересекаются.
		/// </summary>
		[Fact]
		public void EventCodes_AreDistinctBetweenGroupsAndRoles()
		{
			Dictionary<int, string> owner = new Dictionary<int, string>();
			// Every nested enum of LogEventCodes is scanned. A code seen before must belong to the
			// same enum, so aliases inside one enum pass but a clash between two enums fails.
			foreach (Type nested in typeof(LogEventCodes).GetNestedTypes())
			{
				if (!nested.IsEnum)
					continue;
				foreach (object value in Enum.GetValues(nested))
				{
					int code = Convert.ToInt32(value);
					string prev;
					if (owner.TryGetValue(code, out prev))
						Assert.Equal(prev, nested.Name);
					owner[code] = nested.Name;
				}
			}
			// The count guards against reflection finding no enums at all, which would make the
			// distinctness check pass with nothing checked.
			Assert.True(owner.Count > 100);
			HashSet<int> roleCodes = new HashSet<int>();
			foreach (RoleType role in Enum.GetValues(typeof(RoleType)))
			{
				foreach (int code in new int[] { LogEventCodes.ErrCommon(role), LogEventCodes.WrnCommon(role), LogEventCodes.MsgCommon(role) })
				{
					// The common error, warning and message codes computed for each role must not
					// fall on any code of the nested enums.
					Assert.False(owner.ContainsKey(code));
					roleCodes.Add(code);
				}
			}
			Assert.NotEqual(LogEventCodes.ErrCommon(RoleType.Terminal), LogEventCodes.ErrCommon(RoleType.Client));
			Assert.NotEqual(LogEventCodes.ErrCommon(RoleType.Terminal), LogEventCodes.WrnCommon(RoleType.Terminal));
		}

		/// <summary>
		/// Запросы справочников точки продаж подставляют код точки, справочники из таблиц разделения
		/// все имеют запрос.
		/// </summary>
		[Fact]
		public void SAreaQueries_FilterEveryDividedDirByArea()
		{
			Hashtable queries = DBConst.GetSAreaQueries();
			foreach (Hashtable dirs in new Hashtable[] { DBConst.SAreaDirs(), DBConst.PrcLevelDirs(), DBConst.SDeptDirs() })
				foreach (string dir in dirs.Keys)
					Assert.True(queries.ContainsKey(dir), dir);
			// The SAREACASHIER query is a format string with one placeholder for the area ID, so
			// formatting it with 5 must give exactly the SQL below.
			string query = String.Format((string)queries["SAREACASHIER"], "5");
			Assert.Equal("select * from SAREACASHIER where SAREAID = 5", query);
			// After formatting, no brace may remain in the PACKPRC query, so every placeholder in
			// it is filled by the area ID.
			Assert.DoesNotContain("{", String.Format((string)queries["PACKPRC"], "5"));
		}

		/// <summary>
		/// Тип базы, записанный в настройки именем, читается обратно тем же значением, в том числе по синониму.
		/// </summary>
		[Fact]
		public void DBType_NameRoundTripAndSynonyms()
		{
			foreach (DBType type in Enum.GetValues(typeof(DBType)))
				Assert.Equal(type, (DBType)Enum.Parse(typeof(DBType), type.ToString(), true));
			// SqlServer is parsed as a DBType name and must give the value of MSSQL.
			Assert.Equal(DBType.MSSQL, (DBType)Enum.Parse(typeof(DBType), "SqlServer", true));
			Assert.Equal(DBType.Firebird, DBType.FB);
			Assert.NotEqual(DBType.kMSSQL, DBType.kMSSQLx509);
			Assert.Equal(DBConst.CodePages.Cp1251, (DBConst.CodePages)Enum.Parse(typeof(DBConst.CodePages), "cp1251", true));
		}
	}
}
