/*
 * Loads hall and table (place) data for the current session as DataTables. Each method builds a
 * parameterized query with string.Format over column-name constants and runs it on the caller's
 * IDbAccessContext, returning only rows whose delete flag is 0. Hall lists are limited to the
 * session's sales area, and table queries are limited to one hall id. LoadTables and
 * LoadTableStates then append a computed state column from the restaurant service's live place
 * statuses, while the picture queries return raw layout data. ProceedDispose is empty because the
 * state holds no resources of its own.
 */
using System;
using System.Collections.Generic;
using System.Data;

using QuaneRen.Globals;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SessionSupport;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.States
{
	internal class CommonState : BaseState
	{
		public CommonState( UserSessionImplementation userSession )
			: base( userSession )
		{
		}

		public DataTable LoadHalls( IDbAccessContext context )
		{
			if ( context == null )
				throw new ArgumentNullException( "context" );

			// Placeholders: {0} is the table, {1} to {5} are the selected columns, {6} is the
			// parameter prefix and {7} is SAreaId, used both as column and parameter name; the
			// delete flag {4} appears in both the select list and the filter.
			string	sql = string.Format(
					"SELECT {1}, {2}, {3}, {4}, {5} FROM {0} " +
					"WHERE {7}={6}{7} AND {4}=0",
					SyncConst.Hall.TableName, SyncConst.Hall.HallId, SyncConst.Hall.SAreaId, 
					SyncConst.Hall.HallName, SyncConst.DelFlagField, SyncConst.UpdateNumField, QueryParam.ParamsPref,
					SyncConst.Hall.SAreaId );
			QueryParamCollection	coll = new QueryParamCollection();
			// The parameter is named after the SAreaId column to match {6}{7}, and its value is
			// the session's SAreaId property.
			coll.Add( new QueryParam( SyncConst.Hall.TableName, SyncConst.Hall.SAreaId, SyncConst.Hall.SAreaId, SAreaId ) );
			PrepQuery				qry = new PrepQuery( sql, coll );

			return context.ExecSql( qry );
		}


		public DataTable LoadHallPicture( int hallId, IDbAccessContext context )
		{
			if ( context == null )
				throw new ArgumentNullException( "context" );

			// Filters only by hall id, not by sales area; HALLPICTURE is a literal column name
			// rather than a constant.
			string	sql = string.Format(
					"SELECT {1}, {2}, {3} FROM {0} " +
					"WHERE {1}={5}{1} AND {4}=0",
					SyncConst.Hall.TableName, SyncConst.Hall.HallId, SyncConst.Hall.SAreaId, 
					"HALLPICTURE", SyncConst.DelFlagField, QueryParam.ParamsPref );
			QueryParamCollection	coll = new QueryParamCollection();
			coll.Add( new QueryParam( SyncConst.Hall.TableName, SyncConst.Hall.HallId, SyncConst.Hall.HallId, hallId ) );
			PrepQuery				qry = new PrepQuery( sql, coll );

			return context.ExecSql( qry );
		}

		public DataTable LoadTables( int hallId, IDbAccessContext context )
		{
			if ( context == null )
				throw new ArgumentNullException( "context" );

			string	sql = string.Format(
					"SELECT {3}, {2}, {4}, {5}, {6}, {7} FROM {0} " +
					"WHERE {2}={1}{2} AND {6} = 0",
					SyncConst.Place.TableName, QueryParam.ParamsPref, SyncConst.Place.HallId, SyncConst.Place.PlaceId, 
					SyncConst.Place.PlaceName, SyncConst.UpdateNumField, SyncConst.DelFlagField, SyncConst.Place.PlaceTariff );
			QueryParamCollection	coll = new QueryParamCollection();
			coll.Add( new QueryParam( SyncConst.Place.TableName, SyncConst.Place.HallId, SyncConst.Place.HallId, hallId ) );
			PrepQuery				qry = new PrepQuery( sql, coll );

			DataTable	resultTable = context.ExecSql( qry );

			// The query selects PlaceId, which AddStateColumn reads from every row to look up its
			// status.
			return AddStateColumn( resultTable, hallId );
		}

		public DataTable LoadTableStates( int hallId, IDbAccessContext context )
		{
			if ( context == null )
				throw new ArgumentNullException( "context" );

			string	sql = string.Format(
					"SELECT {3} FROM {0} " +
					"WHERE {2}={1}{2} AND {4} = 0",
					SyncConst.Place.TableName, QueryParam.ParamsPref, SyncConst.Place.HallId, 
					SyncConst.Place.PlaceId, SyncConst.DelFlagField );
			QueryParamCollection	coll = new QueryParamCollection();
			coll.Add( new QueryParam( SyncConst.Place.TableName, SyncConst.Place.HallId, SyncConst.Place.HallId, hallId ) );
			PrepQuery				qry = new PrepQuery( sql, coll );

			DataTable	resultTable = context.ExecSql( qry );

			return AddStateColumn( resultTable, hallId );
		}

		public DataTable LoadTablePictures( int hallId, IDbAccessContext context )
		{
			if ( context == null )
				throw new ArgumentNullException( "context" );

			// No state column is added here, so each row carries only the place id, position, size
			// and picture.
			string	sql = string.Format(
					"SELECT {3}, {5}, {6}, {7}, {8}, {9} FROM {0} " +
					"WHERE {2}={1}{2} AND {4} = 0",
					SyncConst.Place.TableName, QueryParam.ParamsPref, SyncConst.Place.HallId, 
					SyncConst.Place.PlaceId, SyncConst.DelFlagField, "PLACEX", "PLACEY", "PLACESIZEX", "PLACESIZEY", "PLACEPICTURE" );
			QueryParamCollection	coll = new QueryParamCollection();
			coll.Add( new QueryParam( SyncConst.Place.TableName, SyncConst.Place.HallId, SyncConst.Place.HallId, hallId ) );
			PrepQuery				qry = new PrepQuery( sql, coll );

			return context.ExecSql( qry );
		}

		protected override void ProceedDispose()
		{
		}

		/// <summary>
		/// Mutates and returns the same table it receives. Every row starts as FreeState; Locked
		/// maps to BlockState and Ordered to OrderedState, while a place missing from the map or
		/// with any other status stays FreeState. For example, if the map holds place 7 as Locked
		/// and has no entry for place 8, those rows get BlockState and FreeState.
		/// </summary>
		private DataTable AddStateColumn(DataTable resultTable, int hallId)
		{
			DataColumn	stateColumn = new DataColumn( LoadTablesConstants.TableStateColumnName, typeof( int ) );
			// Calling this twice on the same table would throw, because a column with this name
			// would already exist.
			resultTable.Columns.Add( stateColumn );

			// Statuses are fetched once per call for this cash desk and hall, not once per row.
			Dictionary<int, PlaceStatus> placesStatus = RestaurantServiceExecutor.GetPlacesStatus( CashDeskId, hallId );
			foreach ( DataRow row in resultTable.Rows )
			{
				int	placeId = Convert.ToInt32( row[SyncConst.Place.PlaceId] );
				PlaceStatus	status;
				int	newState = LoadTablesConstants.FreeState;
				if ( placesStatus.TryGetValue( placeId, out status ) )
				{
					if ( status == PlaceStatus.Locked )
						newState = LoadTablesConstants.BlockState;
					else
						if ( status == PlaceStatus.Ordered )
							newState = LoadTablesConstants.OrderedState;
				}

				row[LoadTablesConstants.TableStateColumnName] = newState;
			}

			return resultTable;
		}
	}
}
