/*
 * Base for the plugin's modules, building the DataSet every module returns: a one-row table
 * holding an integer result code, optionally followed by a copy of a result table. Subclasses
 * supply ExecuteModule and usually override GetParameterSet, which here declares no parameters.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ResponseParsing;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
    internal abstract class BaseModule : ModuleExecutorBase
    {
        public BaseModule(string eName, bool eIsPostModule)
            : base(eName, eIsPostModule)
        {
        }

        public abstract DataSet ExecuteModule(ParameterSet parameterSet, IDbContextManager dbContextManager);

        public override ParameterSet GetParameterSet()
        {
            return new ParameterSet(new List<RequestParameter>());
        }

        protected DataSet PrepareDataSet(int resultCode, DataTable table)
        {
            DataSet set = PrepareDataSet(resultCode);

            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            // A copy is added, so the caller's table keeps its own name and stays free of this
            // DataSet; ADO.NET lets a table belong to only one DataSet at a time.
            DataTable t = table.Copy();
            t.TableName = ResponseConstants.resultTableName;
            set.Tables.Add(t);

            return set;
        }

        protected DataSet PrepareDataSet(int resultCode)
        {
            // For example, PrepareDataSet(5) gives a set with one table, one int column and one
            // row whose value is 5.
            DataSet set = new DataSet();
            DataTable t = new DataTable(ResponseConstants.resultCodeSectionName);
            t.Columns.Add(new DataColumn(ResponseConstants.resultCodeNodeName, typeof(int)));
            DataRow row = t.NewRow();
            row[0] = resultCode;
            t.Rows.Add(row);

            set.Tables.Add(t);

            return set;
        }

        /// <summary>
        /// The error flag on Obsolete turns any call into a compile error, and the body only
        /// throws.
        /// </summary>
        [Obsolete("Do not use this method in Server Monitor", true)]
        protected DataSet PrepareResultCode(int resultCode)
        {
            throw new InvalidOperationException();
        }
    }
}
