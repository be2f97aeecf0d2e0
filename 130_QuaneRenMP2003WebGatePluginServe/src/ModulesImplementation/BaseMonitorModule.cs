using System;
using System.Data;

using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ResponseParsing;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
    /// <summary>
    /// Base of the monitor modules: a module runs only for a logged-in session (otherwise the
    /// result is the authentication-needed code) and answers a result code with an optional table.
    /// </summary>
    internal abstract class BaseMonitorModule : ModuleExecutor
    {
        protected BaseMonitorModule(string eName, bool eIsPostModule)
            : base(eName, eIsPostModule)
        {
        }

        public override DataSet ExecuteModule(ParameterSet parameterSet, IDbFacade dbFacade)
        {
            if (!IsSessionRegistered)
                return PrepareDataSet(GlobalConstants.authenticationIsNeeded);

            return ExecuteMonitorModule(parameterSet, dbFacade);
        }

        /// <summary>
        /// Runs the module for a logged-in session.
        /// </summary>
        protected abstract DataSet ExecuteMonitorModule(ParameterSet parameterSet, IDbFacade dbFacade);

        /// <summary>
        /// A data set of the result code and a copy of the table under the result table name.
        /// </summary>
        protected DataSet PrepareDataSet(int resultCode, DataTable table)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            DataSet set = PrepareDataSet(resultCode);
            DataTable t = table.Copy();
            t.TableName = ResponseConstants.resultTableName;
            set.Tables.Add(t);
            return set;
        }

        /// <summary>
        /// A data set of the result code alone.
        /// </summary>
        protected DataSet PrepareDataSet(int resultCode)
        {
            DataSet set = new DataSet();
            DataTable t = new DataTable(ResponseConstants.resultCodeSectionName);
            t.Columns.Add(new DataColumn(ResponseConstants.resultCodeNodeName, typeof(int)));
            DataRow row = t.NewRow();
            row[0] = resultCode;
            t.Rows.Add(row);
            set.Tables.Add(t);
            return set;
        }
    }
}
