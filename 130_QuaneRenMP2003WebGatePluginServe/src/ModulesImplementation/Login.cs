/*
 * Logs a user in by password. It looks up the ID of a non-deleted user whose stored password
 * equals the supplied one, then ties the current session to that user, registering a new session
 * when CheckUserSession reports none. It overrides ExecuteModule directly instead of going through
 * ExecuteMonitorModule. Each result is a DataSet carrying only a code: success, 2 when no user
 * matches, or the execution-error code when the ID cannot be read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using QuaneRen.Globals;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;

using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.DataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ModulesImplementation
{
    /// <summary>
    /// Implements abilities and functionality of Login Monitor Module.
    /// </summary>
    internal class Login : BaseMonitorModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Login"/> class.
        /// </summary>
        public Login() :
            base(global::QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants.LoginConstants.loginFunctionName, false)
        {
        }

        /// <summary>
        /// Returns constructed parameter set of this module.
        /// </summary>
        /// <returns></returns>
        public override ParameterSet GetParameterSet()
        {
            return new ParameterSet(new List<RequestParameter>()
                                        {
                                            new RequestParameter(LoginConstants.passwordParameterName, 
                                                RequestSet.All, true, true)
                                        });
        }

        public override DataSet ExecuteModule(ParameterSet parameterSet, 
                                              QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess.IDbFacade dbFacade)
        {            
            string userPassword = parameterSet[LoginConstants.passwordParameterName].Value;

            IDbCommand command = dbFacade.CreateCommand();
            // The placeholder name passwordParameter must stay identical to the name given to
            // AddParameterToCommand below, and a row only matches when its delete flag is 0.
            command.CommandText = String.Format(
                                    "SELECT {2} FROM {1} WHERE {3} = {0}passwordParameter AND {4} = 0",
                                    dbFacade.ParameterPrefix, global::QuaneRen.MP2003.Globals.SyncConst.SAUser.TableName,
                                    global::QuaneRen.MP2003.Globals.SyncConst.SAUser.SAUserID, global::QuaneRen.MP2003.Globals.SyncConst.SAUser.SAUserPassword,
                                    global::QuaneRen.MP2003.Globals.SyncConst.DelFlagField);
            dbFacade.AddParameterToCommand(command, "passwordParameter", DbType.String, 30, userPassword);
            DataTable selectedDate = dbFacade.SelectSQL(command);

            if (selectedDate.Rows.Count < 1)
                return PrepareDataSet(2);

            int userId = 0;
            try
            {
                // The (int) unboxing succeeds only if the column value is exactly an Int32; DBNull
                // or another numeric type throws and is reported as an execution error. When
                // several users match, only the first row is used.
                userId = (int)selectedDate.Rows[0][0];
            }
            catch (Exception e)
            {
                Log.Write(e, this); 
                return PrepareDataSet(LoginConstants.resultCodeExecutionError);
            }

            // Both branches return the success code; they differ only in reusing this user's
            // existing session or registering a new one.
            if (CheckUserSession(userId))
            {                
                SetCurrentSession(userId);
                return PrepareDataSet(GlobalConstants.successCode);
            }
            else
            {
                RegisterSession(userId);
                return PrepareDataSet(GlobalConstants.successCode);
            }
        }

        protected override DataSet ExecuteMonitorModule(ParameterSet parameterSet, IDbFacade dbFacade)
        {
            throw new Exception("This method should not be called");
        }
    }
}
