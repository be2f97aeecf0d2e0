/*
 * Lists live price levels ordered by name: either all of them, or only those a given sales area
 * may use.
 */
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Уровни цен (PRCLEVEL) для выбора.
	/// </summary>
	public class PriceLevelGate
	{
		/// <summary>
		/// Уровни цен точки продаж (SAREAPRC и её основной уровень); без точки — все действующие.
		/// </summary>
		public PriceLevel[] GetPriceLevelList(int? sareaId)
		{
			DataTable table;
			// With an area, a level qualifies if it has a live SAREAPRC link to the area or is the
			// area's own PRCLEVELID. The second parameter is named SAREA_ID so that the same area
			// id can be bound twice under different names.
			if (sareaId.HasValue)
			{
				table = SADataBase.Select(
					"SELECT p.PRCLEVELID, p.PRCLEVELNAME FROM PRCLEVEL p WHERE p.DELFLAG = 0 AND (" +
					"p.PRCLEVELID IN (SELECT PRCLEVELID FROM SAREAPRC WHERE SAREAID = :SAREAID AND DELFLAG = 0) OR " +
					"p.PRCLEVELID IN (SELECT PRCLEVELID FROM SAREA WHERE SAREAID = :SAREA_ID)) ORDER BY p.PRCLEVELNAME",
					SADataBase.P("SAREAPRC", "SAREAID", sareaId.Value),
					SADataBase.P("SAREA", "SAREAID", "SAREA_ID", sareaId.Value));
			}
			else
			{
				table = SADataBase.Select("SELECT PRCLEVELID, PRCLEVELNAME FROM PRCLEVEL WHERE DELFLAG = 0 ORDER BY PRCLEVELNAME");
			}

			List<PriceLevel> result = new List<PriceLevel>();
			foreach (DataRow row in table.Rows)
			{
				PriceLevel level = new PriceLevel();
				level.Id = SADataBase.ToInt(row["PRCLEVELID"]);
				level.Name = SADataBase.ToStr(row["PRCLEVELNAME"]);
				result.Add(level);
			}
			return result.ToArray();
		}
	}
}
