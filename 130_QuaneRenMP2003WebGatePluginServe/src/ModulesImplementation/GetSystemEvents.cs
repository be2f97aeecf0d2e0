/*
 * Returns system log events from a time window with their area and cashier names, newest first,
 * optionally narrowed by system, cashier, event code and a free-form filter expression.
 * ExecuteMonitorModule first validates the interval, then derives the window, either reaching back
 * from now or starting at a given date. It then builds one SQL command whose fixed WHERE already
 * holds the time and deletion conditions, appends each filter that is present, runs the query and
 * logs the row count. StringDateTimeParam supplies the start date as a parsed DateTime.
 */
using System;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Building;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.DataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
	internal class GetSystemEvents : BaseMonitorModule 
	{
		public GetSystemEvents() : base(GetSystemEventsConstants.functionName, true)
		{}

		/// <summary>
		/// The start date entry is a StringDateTimeParam, so the text it receives is checked and
		/// parsed into a DateTime. The lastHour and interval entries are read below through
		/// AsBoolean and AsInteger.
		/// </summary>
		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new System.Collections.Generic.List<RequestParameter>(
					new RequestParameter [] {
												new RequestParameter(GetSystemEventsConstants.systemIdParameterName,
																	 RequestSet.All,
																	 false,
																	 true),
												new RequestParameter(GetSystemEventsConstants.cashierParameterName,
																	 RequestSet.All,
																	 false,
																	 true),
												new RequestParameter(GetSystemEventsConstants.eventCodeParameterName,
																	 RequestSet.All,
																	 false,
																	 true),
												new BooleanParameter(GetSystemEventsConstants.lastHourParameterName,
																	 RequestSet.All,
																	 true,
																	 true),
												new StringDateTimeParam(GetSystemEventsConstants.startDateTimeCodeParameterName,
																	 RequestSet.All,
																	 false,
																	 true),
												new IntegerParameter(GetSystemEventsConstants.intervalParameterName,
																	 RequestSet.All,
																	 true,
																	 true),
												new RequestParameter(GlobalConstants.filterParameterName,
																	 RequestSet.All,
																	 false,
																	 false),
											}));
		}

		protected override DataSet ExecuteMonitorModule(ParameterSet parameterSet, IDbFacade dbFacade)
		{
			DateTime start;
			DateTime end;
			int interval = parameterSet[GetSystemEventsConstants.intervalParameterName].AsInteger.IntValue;

			// Intervals from 0 to 60 minutes inclusive pass. Any other value throws before any SQL
			// is built.
			if (interval > 60 || interval < 0)
			{
				throw new ArgumentOutOfRangeException("Intrval parameter should have the value less than 60");
			}

			// With the flag set, the window is relative to now. For an interval of 30 at 10:00 it
			// runs from 9:30 to 10:01. An interval of 0 still leaves one minute ahead of now.
			if (parameterSet[GetSystemEventsConstants.lastHourParameterName].AsBoolean.BooleanValue)
			{
				start = DateTime.Now.AddMinutes(-interval);
				end = DateTime.Now.AddMinutes(1);
			}
			else
			{
				// Without the flag a start date is required, and the end is the start plus the
				// interval. An interval of 0 makes start equal end, so the strict comparisons
				// below match no rows.
				if (!parameterSet[GetSystemEventsConstants.startDateTimeCodeParameterName].IsExist)
				{
					throw new Exception("In case of absence LastHour flag StartDate and Interval parameters should exists!");
				}
				start = (parameterSet[GetSystemEventsConstants.startDateTimeCodeParameterName] as StringDateTimeParam).DateTimeValue;
				end = start.AddMinutes(interval);
			}
			// Both bounds are turned into text by ToLogDate and placed directly into the query
			// text.
			string startString = DateTimeHelper.ToLogDate(start);
			string endString = DateTimeHelper.ToLogDate(end);

			IDbCommand command = dbFacade.CreateCommand();
			// Both time bounds are exclusive, and only rows whose deletion flag is 0 are returned.
			// The two inner joins drop log rows whose area id or cashier id has no matching row.
			// This WHERE always holds conditions, so every later filter starts with AND
			// unconditionally.
			command.CommandText = string.Format(
				"SELECT {0}.{5}, {0}.{6}, " + 
				" {0}.{8}, {0}.{9}, {0}.{10}, {0}.{11}, {12}.{13}, {12}.{14}, {16}.{17}, {16}.{18}  " +
				" FROM {0} " +
				" INNER JOIN {12} ON {0}.{15} = {12}.{13} " + 
				" INNER JOIN {16} ON {16}.{17} = {0}.{7} " +
				" WHERE {0}.{1} > {2} " +
				" AND {0}.{1} < {3} " +
				" AND {0}.{4} = 0 ",
				SyncConst.SysLog.TableName,
				SyncConst.SysLog.EventTime,
				startString,
				endString,
				SyncConst.DelFlagField,
				SyncConst.SysLog.SystemID,
				SyncConst.SysLog.Seq,
				SyncConst.SysLog.CashierID,
				SyncConst.SysLog.EventTime,
				SyncConst.SysLog.EventCode,
				SyncConst.SysLog.EventData,
				SyncConst.UpdateNumField,
				SyncConst.SArea.TableName,
				SyncConst.SArea.SAreaID,
				SyncConst.SArea.SAreaName,
				SyncConst.SysLog.SAreaID,
				SyncConst.Cashier.TableName,
				SyncConst.Cashier.CashierID,
				SyncConst.Cashier.CashierName);

			// The system and cashier conditions qualify the column with the log table name; the
			// event code condition does not.
			if (parameterSet[GetSystemEventsConstants.systemIdParameterName].IsExist)
			{
				command.CommandText += " AND ";
				command.CommandText += string.Format(" {3}.{2} = {0}{1} ",
					dbFacade.ParameterPrefix,
					GetSystemEventsConstants.systemIdParameterName,
					SyncConst.SysLog.SystemID,
					SyncConst.SysLog.TableName);

				dbFacade.AddParameterToCommand(command,
				                               GetSystemEventsConstants.systemIdParameterName,
				                               DbType.Int32,
				                               4,
				                               parameterSet[GetSystemEventsConstants.systemIdParameterName].Value);
			}

			if (parameterSet[GetSystemEventsConstants.cashierParameterName].IsExist)
			{
				command.CommandText += " AND ";
				command.CommandText += string.Format(" {3}.{2} = {0}{1} ",
					dbFacade.ParameterPrefix,
					GetSystemEventsConstants.cashierParameterName,
					SyncConst.SysLog.CashierID,
					SyncConst.SysLog.TableName);

				dbFacade.AddParameterToCommand(command,
				                               GetSystemEventsConstants.cashierParameterName,
				                               DbType.Int32,
				                               4,
				                               parameterSet[GetSystemEventsConstants.cashierParameterName].Value);
			}

			if (parameterSet[GetSystemEventsConstants.eventCodeParameterName].IsExist)
			{
				command.CommandText += " AND ";
				command.CommandText += string.Format(" {2} = {0}{1} ",
					dbFacade.ParameterPrefix,
					GetSystemEventsConstants.eventCodeParameterName,
					SyncConst.SysLog.EventCode);

				dbFacade.AddParameterToCommand(command,
				                               GetSystemEventsConstants.eventCodeParameterName,
				                               DbType.Int32,
				                               4,
				                               parameterSet[GetSystemEventsConstants.eventCodeParameterName].Value);
			}

			// The parsed expression is written through a CommandBuilder built on this command,
			// after the fixed and optional conditions.
			if (parameterSet[GlobalConstants.filterParameterName].IsExist)
			{
				command.CommandText += " AND ";

				ConditionalExpressionDrive.EntityUnits.Expression expr =
					Parser.ParseFromText(parameterSet[GlobalConstants.filterParameterName].Value);
				CommandBuilder builder =
					new CommandBuilder(dbFacade, command);

				ExpressionBuilder expressionBuilder = new ExpressionBuilder();

				expressionBuilder.BuildExpression(expr,
				                                  builder);
			}

			// Events with the same time come out in descending Seq order.
			command.CommandText += string.Format(
				" ORDER BY {0} DESC, {1} DESC",
				SyncConst.SysLog.EventTime,
				SyncConst.SysLog.Seq);

			// After the query runs, the row count and the current time are logged as a
			// notification, and then the table is wrapped with the success code.
			DataTable table = dbFacade.SelectSQL(command);

			// over
			Log.Write(string.Format("GetSystemEvents function selected {0} rows, Time = <{1}>",
			           table.Rows.Count,
			           DateTime.Now.ToString()),
			          Log.MessageType.Notification,
			          this);

			return PrepareDataSet(GlobalConstants.successCode, table);
		}
	}
}
