/*
 * Builds executable functions from database records: GetFunctions loads every function and group
 * through the gateway factory, pairs each function with the group whose DbId equals its GroupId,
 * and logs and rethrows any failure. GetGroupById reads the groups field, so that field must be
 * loaded first.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Execution;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSql {

	/// <summary>
	/// Workflow functions profile based on Data Base
	/// </summary>
	internal class DbPluginProfile : PluginProfile {
		protected Function[] functions;
		protected Group[] groups;
		
		public DbPluginProfile(){}

		protected override ExecutableFunction[] GetFunctions() {
			try {
				functions = DBInterfacesFactory.Instance.FunctionGateway.GetFunctions();
				groups = DBInterfacesFactory.Instance.GroupGateway.GetGroups();
				// Holds one entry per loaded function, in the order the gateway returned them.
				ExecutableFunction[] execFunc = new ExecutableFunction[functions.Length];
				for ( int i = 0; i < functions.Length; i++ ) {
					Group group = GetGroupById( functions[i].GroupId );
					execFunc[i] = new ExecutableFunction( functions[i], group );
				}
				return execFunc;
			} catch (Exception ex) {
				Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.PluginInitFailed));
				throw;
			}
		}

        public override string PluginIdValue { get { return SqlPlugin.PluginIdValue; } }

		private Group GetGroupById(int groupId) {
			// Searches linearly, so if two groups share a DbId the first one found is used.
			for ( int i = 0; i < groups.Length; i++ ) {
				if ( groups[i].DbId == groupId )
					return groups[i];
			}
			// A function whose group is missing stops the whole load; the catch in GetFunctions
			// logs it and rethrows it.
			throw new ArgumentException(CultureStrings.GroupIdDoesNotExist );
		}

	}
}
