/*
 * Builds result tables that describe orders on restaurant tables. A static template with four int
 * columns (table id, hall id, order number, item count) is built once, and each caller gets its
 * own empty copy to fill. Rows come either from an in-memory Order or from an order row loaded
 * from the database. The target table must already have the template's columns, so it is normally
 * one returned by CreateResultTable.
 */
using System;
using System.Data;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.TableHelpers
{
	/// <summary>
	/// Óíčâĺđńŕëüíű é ęëŕńń äë˙ đŕáîňű ń âîçâđŕůŕĺěűěč ňŕáëčöŕěč
	/// </summary>
	internal class TableOrderHelper
	{
		/// <summary>
		/// Shared by all instances and never handed out directly; only copies leave the class, so
		/// its schema stays unchanged.
		/// </summary>
		static private readonly DataTable resultTable;

		static TableOrderHelper()
		{
			resultTable = new DataTable();
			DataColumn tableIdColumn = new DataColumn( LoadTableOrderInfoConstants.TableIdField, typeof( int ) );
			DataColumn hallIdColumn = new DataColumn( LoadTableOrderInfoConstants.HallIdField, typeof( int ) );
			DataColumn orderNumberColumn = new DataColumn( LoadTableOrderInfoConstants.OrderNumberField, typeof( int ) );
			DataColumn orderItemsCount = new DataColumn( LoadTableOrderInfoConstants.OrderItemsCountField, typeof( int ) );

			resultTable.Columns.Add( tableIdColumn );
			resultTable.Columns.Add( hallIdColumn );
			resultTable.Columns.Add( orderNumberColumn );
			resultTable.Columns.Add( orderItemsCount );
		}

		public TableOrderHelper()
		{
		}

		/// <summary>
		/// Ńîçäŕíčĺ ďóńňîé ňŕáëčöű
		/// </summary>
		public DataTable CreateResultTable()
		{
			// Copy duplicates both schema and rows; the template never gets rows, so the result is
			// always empty.
			return resultTable.Copy();
		}

		public void AddOrderRow( DataTable table, Order order )
		{
			if ( table == null )
				throw new ArgumentNullException( "table" );
			if ( order == null )
				throw new ArgumentNullException( "order" );

			DataRow newRow = table.NewRow();

			newRow[LoadTableOrderInfoConstants.TableIdField] = order.Place;
			newRow[LoadTableOrderInfoConstants.HallIdField] = order.Hall;
			newRow[LoadTableOrderInfoConstants.OrderNumberField] = order.OrderNum;
			// The item count is the length of the order's data array, so OrderData must not be
			// null.
			newRow[LoadTableOrderInfoConstants.OrderItemsCountField] = order.OrderData.Length;

			table.Rows.Add( newRow );
		}


		/// <summary>
		/// Äîáŕâčňü ńňđîęó, ęîňîđŕ˙ ńîäĺđćčň číôîđěŕöčţ î çŕęŕçĺ, çŕăđóćĺíîĺ čç áŕçű äŕííűő
		/// </summary>
		public void AddOrderRow( DataTable table, DataRow orderRow )
		{
			if ( table == null )
				throw new ArgumentNullException( "table" );
			if ( orderRow == null )
				throw new ArgumentNullException( "orderRow" );

			DataRow newRow = table.NewRow();

			// The item count column is not filled from a database row and stays DBNull in the new
			// row.
			newRow[LoadTableOrderInfoConstants.TableIdField] = orderRow[SyncConst.RSOrder.RSPlaceId];
			newRow[LoadTableOrderInfoConstants.HallIdField] = orderRow[SyncConst.RSOrder.RSHallId];
			newRow[LoadTableOrderInfoConstants.OrderNumberField] = orderRow[SyncConst.RSOrder.RSOrderNum];

			table.Rows.Add( newRow );
		}
	}
}
