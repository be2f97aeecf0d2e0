/*
 * Returns client directory synchronization events with their area names, newest first, optionally
 * narrowed by area, system, directory, direction and a free-form filter expression.
 * ExecuteMonitorModule reads the request parameters by the same constant names GetParameterSet
 * declares. It builds one SQL command in three parts: a fixed SELECT with an inner join, a WHERE
 * clause added only when CheckParameters finds a filter, and the ORDER BY. Each filter that is
 * present appends its condition to the text and binds its value to the same command, so the text
 * and the bound parameters stay in step.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Building;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.DataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
	internal class GetClientDirectoryEvents : BaseMonitorModule 
	{
		public GetClientDirectoryEvents() : base(GetClientDirectoryEventsConstants.functionName, true)
		{}

		/// <summary>
		/// Five entries, all with RequestSet.All. Only the free-form filter entry passes false as
		/// its last argument.
		/// </summary>
		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new List<RequestParameter>(
					new RequestParameter [] {
						new IntegerParameter(
							GetClientEventsConstants.areaIdFilterParameterName,
							RequestSet.All,
							false,
							true),
						new RequestParameter(GetClientDirectoryEventsConstants.systemFilterParameterName,
											 RequestSet.All,
											 false,
											 true),
						new RequestParameter(GetClientDirectoryEventsConstants.directoryFilterParameterName,
											 RequestSet.All,
											 false,
											 true),
						new IntegerParameter(
							GetClientDirectoryEventsConstants.directionFilterParameterName,
							RequestSet.All,
							false,
							true),
						new RequestParameter(GlobalConstants.filterParameterName,
											 RequestSet.All,
											 false,
											 false),
					}
				));
		}

		protected override DataSet ExecuteMonitorModule(ParameterSet parameterSet, IDbFacade dbFacade)
		{
			IDbCommand command = dbFacade.CreateCommand();
			// Selects six activity columns plus the area name and id. The inner join drops
			// activity rows whose area id has no row in the area table. Conditions are appended
			// after this text, so it must not already contain a WHERE.
			command.CommandText = string.Format(
				"SELECT {0}.{1}, {0}.{2}, {0}.{3}, {0}.{4}, {0}.{5}, {0}.{6}, " + 
				" {7}.{8}, {7}.{9} " +
				" FROM {0} " +
				" INNER JOIN {7} ON {0}.{10} = {7}.{9} ",
				SyncConst.ClntSyncActivity.TableName,
				SyncConst.ClntSyncActivity.SystemID,
				SyncConst.ClntSyncActivity.EventCode,
				SyncConst.ClntSyncActivity.DirName,
				SyncConst.ClntSyncActivity.Direction,
				SyncConst.ClntSyncActivity.EventTime,
				SyncConst.UpdateNumField,
				SyncConst.SArea.TableName,
				SyncConst.SArea.SAreaName,
				SyncConst.SArea.SAreaID,
				SyncConst.ClntSyncActivity.SAreaID
				);
			// Counts the conditions already written, so each later one knows whether it needs a
			// leading AND. Example: with only system and direction given, system follows WHERE
			// directly at count 0, and direction sees 1 and is preceded by AND.
			int paramCount = 0;

			// WHERE is emitted only when at least one condition will follow. Without this guard a
			// request with no filters would end in a bare WHERE.
			if (CheckParameters(parameterSet))
			{
				command.CommandText += " WHERE ";
				if (parameterSet[GetClientDirectoryEventsConstants.areaIdFilterParameterName].IsExist)
				{
					command.CommandText += string.Format(
						" {2} = {0}{1} ",
						dbFacade.ParameterPrefix,
						GetClientDirectoryEventsConstants.areaIdFilterParameterName,
						SyncConst.ClntSyncActivity.SAreaID);
					// The area value is converted to an integer before binding. The later filters
					// pass the raw parameter value together with a declared database type.
					dbFacade.AddParameterToCommand(command,
								   GetClientDirectoryEventsConstants.areaIdFilterParameterName,
								   DbType.Int32,
								   4,
								   parameterSet[GetClientDirectoryEventsConstants.areaIdFilterParameterName].AsInteger.IntValue);
					++paramCount;
				}
				if (parameterSet[GetClientDirectoryEventsConstants.systemFilterParameterName].IsExist)
				{
					if (paramCount > 0)
					{
						command.CommandText += " AND ";
					}

					command.CommandText += string.Format(
						" {2} = {0}{1} ",
						dbFacade.ParameterPrefix,
						GetClientDirectoryEventsConstants.systemFilterParameterName,
						SyncConst.ClntSyncActivity.SystemID);
					dbFacade.AddParameterToCommand(command,
								   GetClientDirectoryEventsConstants.systemFilterParameterName,
								   DbType.Int32,
								   4,
								   parameterSet[GetClientDirectoryEventsConstants.systemFilterParameterName].Value);
					++paramCount;
				}
				if (parameterSet[GetClientDirectoryEventsConstants.directoryFilterParameterName].IsExist)
				{
					if (paramCount > 0)
					{
						command.CommandText += " AND ";
					}

					command.CommandText += string.Format(
						" {2} = {0}{1} ",
						dbFacade.ParameterPrefix,
						GetClientDirectoryEventsConstants.directoryFilterParameterName,
						SyncConst.ClntSyncActivity.DirName);
					// Directory names are bound as strings with a declared size of 30.
					dbFacade.AddParameterToCommand(command,
								   GetClientDirectoryEventsConstants.directoryFilterParameterName,
								   DbType.String,
								   30,
								   parameterSet[GetClientDirectoryEventsConstants.directoryFilterParameterName].Value);
					++paramCount;
				}
				if (parameterSet[GetClientDirectoryEventsConstants.directionFilterParameterName].IsExist)
				{
					if (paramCount > 0)
					{
						command.CommandText += " AND ";
					}

					command.CommandText += string.Format(
						" {2} = {0}{1} ",
						dbFacade.ParameterPrefix,
						GetClientDirectoryEventsConstants.directionFilterParameterName,
						SyncConst.ClntSyncActivity.Direction);
					dbFacade.AddParameterToCommand(command,
								   GetClientDirectoryEventsConstants.directionFilterParameterName,
								   DbType.Int16,
								   2,
								   parameterSet[GetClientDirectoryEventsConstants.directionFilterParameterName].Value);
					++paramCount;
				}

				// The free-form filter is written last, after any fixed conditions.
				if (parameterSet[GlobalConstants.filterParameterName].IsExist)
				{
					if (paramCount > 0)
					{
						command.CommandText += " AND ";
					}

					// The filter text is parsed into an expression, and the expression builder is
					// handed a CommandBuilder built on this same command and facade.
					ConditionalExpressionDrive.EntityUnits.Expression expr =
						Parser.ParseFromText(parameterSet[GlobalConstants.filterParameterName].Value);
					CommandBuilder builder =
						new CommandBuilder(dbFacade, command);

					ExpressionBuilder expressionBuilder = new ExpressionBuilder();

					expressionBuilder.BuildExpression(expr,
													  builder);

					++paramCount;
				}
			}
			// Ordering
			command.CommandText += string.Format(
				" ORDER BY {0} DESC ",
				SyncConst.ClntSyncActivity.EventTime);

			DataTable table = dbFacade.SelectSQL(command);

			// over
			return PrepareDataSet(GlobalConstants.successCode, table);
		}

		/// <summary>
		/// Mirrors the checks in ExecuteMonitorModule: it returns true as soon as any of the five
		/// parameters exists, and false only when none does. A filter added there must also be
		/// added here, or a request carrying only that filter would get no WHERE.
		/// </summary>
		private bool CheckParameters(ParameterSet parameterSet)
		{
			if (parameterSet[GlobalConstants.filterParameterName].IsExist)
			{
				return true;
			}

 			if (parameterSet[GetClientDirectoryEventsConstants.areaIdFilterParameterName].IsExist)
			{
				return true;
			}
 			if (parameterSet[GetClientDirectoryEventsConstants.systemFilterParameterName].IsExist)
			{
				return true;
			}
 			if (parameterSet[GetClientDirectoryEventsConstants.directoryFilterParameterName].IsExist)
			{
				return true;
			}
 			if (parameterSet[GetClientDirectoryEventsConstants.directionFilterParameterName].IsExist)
			{
				return true;
			}

			return false;
		}
	}
}
