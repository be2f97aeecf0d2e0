/*
 * Selects client activity rows joined with their area names and returns them newest first, inside
 * a DataSet stamped with the success code. The rows can be narrowed by an area ID, a system ID and
 * a free-form filter expression. The SQL text is built in a fixed order: a base SELECT with an
 * INNER JOIN, an optional WHERE, the filters joined by AND, then ORDER BY on event time. Filter
 * values enter the command as parameters through the IDbFacade. The free-form filter is parsed
 * into an Expression and appended by ExpressionBuilder through a CommandBuilder that wraps the
 * same command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;

using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.Globals;
using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Building;
using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.DataAccess;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
    /// <summary>
    /// Implements abilities and functionality of GetClientEvents Monitor Module.
    /// </summary>
    internal class GetClientEvents : BaseMonitorModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetClientEvents"/> class.
        /// </summary>
        public GetClientEvents()
            : base(GetClientEventsConstants.clientEventFunctionName, true)
        {
        }

        /// <summary>
        /// Returns constructed parameter set of this module.
        /// </summary>
        /// <returns></returns>
        public override ParameterSet GetParameterSet()
        {
            // Declares the three filters this module reads; the area filter is an IntegerParameter
            // so its value can later be read through AsInteger.
            return new ParameterSet(new List<RequestParameter>()
                                        {
                                          new IntegerParameter(GetClientEventsConstants.areaIdFilterParameterName, 
                                                               RequestSet.All, false, true),
                                          new RequestParameter(GetClientEventsConstants.systemFilterParameterName, 
                                                               RequestSet.All, false, true),
                                          new RequestParameter(GlobalConstants.filterParameterName, 
                                                               RequestSet.All, false, false)
                                        }); 
        }

        protected override DataSet ExecuteMonitorModule(ParameterSet parameterSet, IDbFacade dbFacade)
        {
            IDbCommand command = dbFacade.CreateCommand();
            // Returns system ID, event code, event time and update number from the activity table,
            // plus area name and area ID from the area table; activity rows with no matching area
            // are dropped by the INNER JOIN.
            command.CommandText = String.Format("SELECT {0}.{1}, {0}.{2}, {0}.{3}, {0}.{4}, {5}.{6}, {5}.{7} FROM {0} INNER JOIN {5} ON {0}.{8} = {5}.{7}",
                                                SyncConst.ClientActivity.TableName, SyncConst.ClientActivity.SystemID, SyncConst.ClientActivity.EventCode,
                                                SyncConst.ClientActivity.EventTime, SyncConst.UpdateNumField, 
                                                SyncConst.SArea.TableName, SyncConst.SArea.SAreaName, SyncConst.SArea.SAreaID, SyncConst.ClientActivity.SAreaID);
            // Counts filters already written so each later one knows whether it needs a leading
            // AND. For example, with only the system filter present the counter is still 0 there,
            // so WHERE is followed directly by the system ID comparison.
            int filerCounter = 0;
            // WHERE is appended only when at least one filter exists, since a bare WHERE followed
            // by ORDER BY would not be valid SQL.
            if (CheckParameters(parameterSet))
            {
                command.CommandText += " WHERE ";
                if (parameterSet[GetClientEventsConstants.areaIdFilterParameterName].IsExist)
                {
                    // The placeholder is the facade's ParameterPrefix plus the parameter name, and
                    // the same name goes to AddParameterToCommand so the two match.
                    command.CommandText += String.Format(" {2} = {0}{1} ", dbFacade.ParameterPrefix,
                        GetClientEventsConstants.areaIdFilterParameterName, SyncConst.ClientActivity.SAreaID);                   
                    dbFacade.AddParameterToCommand(command, GetClientEventsConstants.areaIdFilterParameterName,
                                                   DbType.Int32, 4, parameterSet[GetClientEventsConstants.areaIdFilterParameterName].AsInteger.IntValue);
                    filerCounter++;
                }

                if (parameterSet[GetClientEventsConstants.systemFilterParameterName].IsExist)
                {
                    if (filerCounter > 0) command.CommandText += " AND ";
                    command.CommandText += String.Format(" {2} = {0}{1} ", dbFacade.ParameterPrefix, 
                        GetClientEventsConstants.systemFilterParameterName, SyncConst.ClientActivity.SystemID);
                    dbFacade.AddParameterToCommand(command, GetClientEventsConstants.systemFilterParameterName, DbType.Int32,
                        4, parameterSet[GetClientEventsConstants.systemFilterParameterName].Value);
                    filerCounter++;
                }

                if (parameterSet[GlobalConstants.filterParameterName].IsExist)
                {
                    if (filerCounter > 0) command.CommandText += " AND ";                    
                    Expression expression = Parser.ParseFromText(parameterSet[GlobalConstants.filterParameterName].Value);                    

                    // The builder writes the parsed condition into the same command, after any AND
                    // and before ORDER BY is added.
                    CommandBuilder builder = new CommandBuilder(dbFacade, command);
                    new ExpressionBuilder().BuildExpression(expression, builder);
                    filerCounter++;
                }
            }
            
            command.CommandText += String.Format(" ORDER BY {0} DESC ", SyncConst.ClientActivity.EventTime);
            DataTable selectedData = dbFacade.SelectSQL(command);

            Log.Write(String.Format("GetClientEvents function selected {0} rows, Time = <{1}>",
                        selectedData.Rows.Count, DateTime.Now.ToString()), Log.MessageType.DeveloperInformation, this);

            // An empty selection is still returned with the success code.
            return PrepareDataSet(GlobalConstants.successCode, selectedData);
        }

        /// <summary>
        /// Must cover exactly the filters handled above; otherwise a present filter would be
        /// skipped, or WHERE would be left with nothing after it.
        /// </summary>
        private bool CheckParameters(ParameterSet parameterSet)
        {
            if (parameterSet[GlobalConstants.filterParameterName].IsExist)
                return true;        

            if (parameterSet[GetClientEventsConstants.areaIdFilterParameterName].IsExist)
                return true;

            if (parameterSet[GetClientEventsConstants.systemFilterParameterName].IsExist)
                return true;

            return false;
        }
    }
}
