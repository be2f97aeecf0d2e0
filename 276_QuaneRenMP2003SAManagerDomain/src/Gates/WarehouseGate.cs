/*
 * Maintains warehouses: lists live or deleted ones, adds them, renames them, and soft-deletes and
 * restores them through DELFLAG. Unlike the other gates it writes no UPDATENUM. A warehouse linked
 * through a live FIRMWAREHOUSE row to a live firm cannot be deleted. Each write demands its
 * permission and reports the table to ModificationManager.
 */
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Склады (WAREHOUSE): списки действующих и удалённых, добавление, изменение, удаление и
	/// восстановление. Склад действующей фирмы не удаляется.
	/// </summary>
	public class WarehouseGate
	{
		private const string Table = "WAREHOUSE";

		public List<Warehouse> GetWarehouseObjects(bool deleted)
		{
			// Sorted by name, with the id deciding between equal names so their order stays fixed.
			DataTable table = SADataBase.Select(
				"SELECT WAREHOUSEID, WAREHOUSENAME, DELFLAG FROM WAREHOUSE WHERE DELFLAG = :DELFLAG ORDER BY WAREHOUSENAME, WAREHOUSEID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			List<Warehouse> result = new List<Warehouse>();
			foreach (DataRow row in table.Rows)
			{
				Warehouse warehouse = new Warehouse();
				warehouse.Id = SADataBase.ToInt(row["WAREHOUSEID"]);
				warehouse.Name = SADataBase.ToStr(row["WAREHOUSENAME"]);
				warehouse.IsDeleted = SADataBase.ToInt(row["DELFLAG"]) != 0;
				result.Add(warehouse);
			}
			return result;
		}

		public void Add(Warehouse warehouse)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.Warehouse, Permission.Create);
			warehouse.Id = SADataBase.NewId(Table, "WAREHOUSEID");
			SADataBase.Execute("INSERT INTO WAREHOUSE (WAREHOUSEID, WAREHOUSENAME, DELFLAG) VALUES (:WAREHOUSEID, :WAREHOUSENAME, 0)",
				SADataBase.P(Table, "WAREHOUSEID", warehouse.Id),
				SADataBase.P(Table, "WAREHOUSENAME", warehouse.Name));
			warehouse.IsDeleted = false;
			ModificationManager.TableModified(Table);
		}

		public void Modify(Warehouse warehouse)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.Warehouse, Permission.Modify);
			// Modify and Restore both pass 0, so each of them saves the name and leaves the
			// warehouse live.
			Update(warehouse, 0);
		}

		public void Delete(Warehouse warehouse)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.Warehouse, Permission.Delete);
			// Only links that are live and point to a live firm are counted, so a link to a
			// deleted firm does not block the delete.
			int firms = SADataBase.ToInt(SADataBase.Scalar(
				"SELECT COUNT(*) FROM FIRMWAREHOUSE fw JOIN FIRM f ON f.FIRMID = fw.FIRMID " +
				"WHERE fw.WAREHOUSEID = :WAREHOUSEID AND fw.DELFLAG = 0 AND f.DELFLAG = 0",
				SADataBase.P("FIRMWAREHOUSE", "WAREHOUSEID", warehouse.Id)));
			if (firms > 0)
				throw new ServerPolicyException("Склад принадлежит действующей фирме и не может быть удален.");
			SADataBase.Execute("UPDATE WAREHOUSE SET DELFLAG = 1 WHERE WAREHOUSEID = :WAREHOUSEID",
				SADataBase.P(Table, "WAREHOUSEID", warehouse.Id));
			warehouse.IsDeleted = true;
			ModificationManager.TableModified(Table);
		}

		public void Restore(Warehouse warehouse)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.Warehouse, Permission.Delete);
			Update(warehouse, 0);
		}

		/// <summary>
		/// delFlag is written as given and mirrored in IsDeleted.
		/// </summary>
		private void Update(Warehouse warehouse, int delFlag)
		{
			SADataBase.Execute(
				"UPDATE WAREHOUSE SET WAREHOUSENAME = :WAREHOUSENAME, DELFLAG = :DELFLAG WHERE WAREHOUSEID = :WAREHOUSEID",
				SADataBase.P(Table, "WAREHOUSENAME", warehouse.Name),
				SADataBase.P(Table, "DELFLAG", delFlag),
				SADataBase.P(Table, "WAREHOUSEID", warehouse.Id));
			warehouse.IsDeleted = delFlag != 0;
			ModificationManager.TableModified(Table);
		}
	}
}
