/*
 * Loads warehouse rows into a CompanyDataSet table in four ways: one warehouse by id, with or
 * without deleted rows; all non-deleted warehouses; and the non-deleted warehouses linked to a
 * firm. Each way has a query prepared when the gateway is built. Every load clears the target
 * table, sets the query parameter if there is one and runs the query under a lock on the provider.
 */
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public class WarehouseGateway : Gateway
	{
		private PrepQuery loadAliveWarehouseQuery = GetAliveWarehouseQuery();
		private PrepQuery loadWarehouseQuery = GetWarehouseQuery();
		private PrepQuery loadAllAliveWarehousesQuery = GetAllAliveWarehousesQuery();
		private PrepQuery loadAliveWarehouseByFirmIDQuery = GetAliveWarehouseByFirmIDQuery();

		public WarehouseGateway( DataProvider dataProvider ) : base( dataProvider )
		{
		}

		/// <summary>
		/// Returns nothing for a deleted warehouse, since the query also requires a zero deleted
		/// flag.
		/// </summary>
		public void LoadAliveWarehouse( int warehouseID, CompanyDataSet.WAREHOUSEDataTable table )
		{
			lock ( dataProvider )
			{
				table.Clear();

				loadAliveWarehouseQuery.Parameters.SetValue( SyncConst.Warehouse.WarehouseID, warehouseID );
				dataProvider.LoadData( table, loadAliveWarehouseQuery );
			}
		}

		/// <summary>
		/// Unlike LoadAliveWarehouse, this query has no deleted-flag filter, so a deleted warehouse
		/// is loaded as well.
		/// </summary>
		public void LoadWarehouse( int warehouseID, CompanyDataSet.WAREHOUSEDataTable table )
		{
			lock ( dataProvider )
			{
				table.Clear();

				loadWarehouseQuery.Parameters.SetValue( SyncConst.Warehouse.WarehouseID, warehouseID );
				dataProvider.LoadData( table, loadWarehouseQuery );
			}
		}

		public void LoadAllAliveWarehouses( CompanyDataSet.WAREHOUSEDataTable table )
		{
			lock ( dataProvider )
			{
				table.Clear();
				dataProvider.LoadData( table, loadAllAliveWarehousesQuery );
			}
		}

		/// <summary>
		/// The parameter key is the firm id column of the link table, matching the parameter
		/// registered in GetAliveWarehouseByFirmIDQuery.
		/// </summary>
		public void LoadAliveWarehouseByFirmID( int firmID, CompanyDataSet.WAREHOUSEDataTable table )
		{
			lock ( dataProvider )
			{
				table.Clear();

				loadAliveWarehouseByFirmIDQuery.Parameters.SetValue( SyncConst.FirmWarehouse.FirmID, firmID );
				dataProvider.LoadData( table, loadAliveWarehouseByFirmIDQuery );
			}
		}


		/// <summary>
		/// возвращает запрос на получение не удаленного склада по id
		/// </summary>
		/// <returns></returns>
		private static PrepQuery GetAliveWarehouseQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			sql = string.Format(
				"select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,
				SyncConst.Warehouse.TableName,
				SyncConst.Warehouse.WarehouseID,
				SyncConst.DelFlagField );

			paramList.Add( new QueryParam(
				SyncConst.Warehouse.TableName,
				SyncConst.Warehouse.WarehouseID,
				SyncConst.Warehouse.WarehouseID ) );

			return new PrepQuery( sql, paramList );
		}

		private static PrepQuery GetAliveWarehouseByFirmIDQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			// Joins the link table to warehouses on warehouse id and filters links by the firm id
			// parameter. It keeps only rows where both the link and the warehouse have a zero
			// deleted flag, and selects only warehouse columns. There is no distinct, so a
			// warehouse with two non-deleted links to the same firm yields two identical rows.
			sql = string.Format(
				"select {1}.* from {1},{2} where {5}={0}{5} and {2}.{4}={1}.{3} and {2}.{6}=0 and {1}.{6}=0",
				QueryParam.ParamsPref,
				SyncConst.Warehouse.TableName,
				SyncConst.FirmWarehouse.TableName,
				SyncConst.Warehouse.WarehouseID,
				SyncConst.FirmWarehouse.WarehouseID,
				SyncConst.FirmWarehouse.FirmID,
				SyncConst.DelFlagField );

			paramList.Add( new QueryParam(
				SyncConst.FirmWarehouse.TableName,
				SyncConst.FirmWarehouse.FirmID,
				SyncConst.FirmWarehouse.FirmID ) );

			return new PrepQuery( sql, paramList );
		}

		
		/// <summary>
		/// возвращает запрос на получение склада по id
		/// </summary>
		/// <returns></returns>
		private static PrepQuery GetWarehouseQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			// Differs from GetAliveWarehouseQuery only in lacking the deleted-flag condition.
			sql = string.Format(
				"select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,
				SyncConst.Warehouse.TableName,
				SyncConst.Warehouse.WarehouseID );

			paramList.Add( new QueryParam(
				SyncConst.Warehouse.TableName,
				SyncConst.Warehouse.WarehouseID,
				SyncConst.Warehouse.WarehouseID ) );

			return new PrepQuery( sql, paramList );
		}

		/// <summary>
		/// возвращает запрос на получение всех не удаленных складов
		/// </summary>
		/// <returns></returns>
		private static PrepQuery GetAllAliveWarehousesQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			// Takes no parameters, so the collection stays empty. {0} is passed but not used by
			// this format.
			sql = string.Format(
				"select * from {1} where {2}=0",
				QueryParam.ParamsPref,
				SyncConst.Warehouse.TableName,
				SyncConst.DelFlagField );

			return new PrepQuery( sql, paramList );
		}
	}
}
