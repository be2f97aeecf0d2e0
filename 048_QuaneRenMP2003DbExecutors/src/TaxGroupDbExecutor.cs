/*
 * Reads tax group rows as DataTables: one query returns the rows whose delete flag is zero, and
 * the other fetches rows for one tax group id through a parameterized filter.
 */
using System.Data;

using QuaneRen.MP2003.CommonUnits;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors {
	public class TaxGroupDbExecutor: DbExecutor {
		#region Constructors/destructor
		public TaxGroupDbExecutor( IDbContextManager contextManager, bool loadDeletedRecords ) : base( contextManager, loadDeletedRecords ) { }
		#endregion

		#region Methods
		public DataTable LoadAll() {
			// The format indices are swapped: {1} takes the table name and {0} takes the
			// delete-flag column.
			string sqlCommand = string.Format( "SELECT * FROM {1} WHERE {0} = 0 ", DataMapperHelper.DelFlag, SyncConst.TaxGrp.TableName );

			QueryParamCollection sqlParams = new QueryParamCollection();

			PrepQuery prepQuery = new PrepQuery( sqlCommand, sqlParams );

			// The context is disposed when the using block ends, after the result is returned.
			using ( IDbAccessContext dbAccessContext = base.ContextManager.CreateContext() ) {
				// A context that does not implement ISqlExecutor makes this cast throw
				// InvalidCastException.
				return ( (ISqlExecutor)dbAccessContext ).ExecSql( prepQuery );
			}
		} // LoadAll
		
		public DataTable LoadById( int taxGroupId ) {
			string sqlCommand = string.Format( "select * from {0}", SyncConst.TaxGrp.TableName );
				
			// Gives "column=prefixcolumn", so the parameter is named after the id column with the
			// query-parameter prefix.
			string sqlConstr = string.Format( "{1}={0}{1}", QueryParam.ParamsPref, SyncConst.TaxGrp.TaxGrpID ); // filter

			QueryParamCollection pars = new QueryParamCollection();
			pars.Add( new QueryParam( SyncConst.TaxGrp.TableName, SyncConst.TaxGrp.TaxGrpID, SyncConst.TaxGrp.TaxGrpID, taxGroupId ) );
			
			// The base ExecSql gets the statement, filter and parameters as separate arguments.
			return base.ExecSql( sqlCommand, sqlConstr, pars );
		}
		#endregion
	} // TaxGroupDbExecutor
} // QuaneRen.MP2003.DbExecutors
