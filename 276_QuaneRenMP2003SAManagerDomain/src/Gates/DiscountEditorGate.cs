using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Справочные данные редактора скидки: наименования товаров, групп, групп клиентов и скидок,
	/// на которые ссылаются условия, и список точек продаж.
	/// Ключ, которого нет в базе, просто не попадает в ответ.
	/// </summary>
	public class DiscountEditorGate
	{
		/// <summary>Действующие точки продаж (SAREA).</summary>
		public SareaInformation[] GetSareaList()
		{
			DataTable table = SADataBase.Select("SELECT SAREAID, SAREANAME FROM SAREA WHERE DELFLAG = 0 ORDER BY SAREANAME, SAREAID");
			List<SareaInformation> result = new List<SareaInformation>();
			foreach (DataRow row in table.Rows)
			{
				SareaInformation sarea = new SareaInformation();
				sarea.SareaId = SADataBase.ToInt(row["SAREAID"]);
				sarea.SareaName = SADataBase.ToStr(row["SAREANAME"]);
				result.Add(sarea);
			}
			return result.ToArray();
		}

		/// <summary>Товары (ART) по кодам ARTCODE, в порядке кодов.</summary>
		public ArticleInformation[] GetArticleInformation(int[] artCodes)
		{
			List<ArticleInformation> result = new List<ArticleInformation>();
			foreach (DataRow row in SelectEach("SELECT ARTID, ARTCODE, ARTNAME FROM ART WHERE ARTCODE = :ARTCODE ORDER BY DELFLAG, ARTID",
				"ART", "ARTCODE", artCodes))
			{
				result.Add(new ArticleInformation(SADataBase.ToInt(row["ARTID"]), SADataBase.ToInt(row["ARTCODE"]), SADataBase.ToStr(row["ARTNAME"])));
			}
			return result.ToArray();
		}

		/// <summary>Группы товаров (GRP) по ключам.</summary>
		public ArticleGroupInformation[] GetArticleGroupInformation(int[] artGroupCodes)
		{
			List<ArticleGroupInformation> result = new List<ArticleGroupInformation>();
			foreach (DataRow row in SelectEach("SELECT GRPID, GRPNAME FROM GRP WHERE GRPID = :GRPID", "GRP", "GRPID", artGroupCodes))
			{
				result.Add(new ArticleGroupInformation(SADataBase.ToInt(row["GRPID"]), SADataBase.ToStr(row["GRPNAME"])));
			}
			return result.ToArray();
		}

		/// <summary>Действующие группы товаров (GRP) по наименованию.</summary>
		public ArticleGroupInformation[] GetArticleGroupList()
		{
			DataTable table = SADataBase.Select("SELECT GRPID, GRPNAME FROM GRP WHERE DELFLAG = 0 ORDER BY GRPNAME, GRPID");
			List<ArticleGroupInformation> result = new List<ArticleGroupInformation>();
			foreach (DataRow row in table.Rows)
			{
				result.Add(new ArticleGroupInformation(SADataBase.ToInt(row["GRPID"]), SADataBase.ToStr(row["GRPNAME"])));
			}
			return result.ToArray();
		}

		/// <summary>Группы клиентов (CLNTGRP) по ключам.</summary>
		public ClientGroupInformation[] GetClientGroupInformation(int[] clntGroupsId)
		{
			List<ClientGroupInformation> result = new List<ClientGroupInformation>();
			foreach (DataRow row in SelectEach("SELECT CLNTGRPID, CLNTGRPNAME FROM CLNTGRP WHERE CLNTGRPID = :CLNTGRPID", "CLNTGRP", "CLNTGRPID", clntGroupsId))
			{
				result.Add(new ClientGroupInformation(SADataBase.ToInt(row["CLNTGRPID"]), SADataBase.ToStr(row["CLNTGRPNAME"])));
			}
			return result.ToArray();
		}

		/// <summary>Скидки клиента (DISC) по ключам.</summary>
		public DiscViewInfo[] GetDiscInformation(int[] discountsId)
		{
			List<DiscViewInfo> result = new List<DiscViewInfo>();
			foreach (DataRow row in SelectEach("SELECT DISCID, DISCNAME FROM DISC WHERE DISCID = :DISCID", "DISC", "DISCID", discountsId))
			{
				result.Add(new DiscViewInfo(SADataBase.ToInt(row["DISCID"]), SADataBase.ToStr(row["DISCNAME"])));
			}
			return result.ToArray();
		}

		/// <summary>Скидки товара (DISCOFFER) по ключам.</summary>
		public DiscViewInfo[] GetDiscOfferInformation(int[] discountsId)
		{
			List<DiscViewInfo> result = new List<DiscViewInfo>();
			foreach (DataRow row in SelectEach("SELECT DISCOFFERID, DISCOFFERNAME FROM DISCOFFER WHERE DISCOFFERID = :DISCOFFERID",
				"DISCOFFER", "DISCOFFERID", discountsId))
			{
				result.Add(new DiscViewInfo(SADataBase.ToInt(row["DISCOFFERID"]), SADataBase.ToStr(row["DISCOFFERNAME"])));
			}
			return result.ToArray();
		}

		// Один запрос на ключ (списки в условиях короткие); из нескольких строк на ключ берётся первая.
		private static IEnumerable<DataRow> SelectEach(string sql, string table, string field, int[] keys)
		{
			if (keys == null)
			{
				yield break;
			}
			foreach (int key in keys)
			{
				DataTable rows = SADataBase.Select(sql, SADataBase.P(table, field, key));
				if (rows.Rows.Count > 0)
				{
					yield return rows.Rows[0];
				}
			}
		}
	}
}
