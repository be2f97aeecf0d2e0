/*
 * Loads one article by its code from the ART table, skipping rows whose delete flag is set, and
 * builds the entity through the article mapper. The mapper receives a shared article gateway, and
 * the article's packs are read at once so that the returned article is complete.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;

namespace QuaneRen.MP2003.ProcessingCashDesk.DBAccess
{
	/// <summary>
	/// Артикулы по коду: строка ART через преобразователь 019, упаковки — шлюзом артикулов 056.
	/// </summary>
	public class PCashArticleGateway : PCashDbGateway, IArticleGateway
	{
		/// <summary>
		/// Created once per gateway from the same context manager and permission checker, and
		/// handed to the mapper on every load.
		/// </summary>
		private readonly QuaneRen.MP2003.DbAccess.ArticleGateway articleGateway;

		public PCashArticleGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
			articleGateway = new QuaneRen.MP2003.DbAccess.ArticleGateway(contextManager, permissionChecker);
		}

		public Article LoadFullArticle(int artCode)
		{
			DataTable table = Select(String.Format("select * from {0} where {1}=:{1} and {2}=0",
				SyncConst.ART.TableName, SyncConst.ART.ArtCode, SyncConst.DelFlagField),
				Params(SyncConst.ART.TableName, SyncConst.ART.ArtCode, artCode));
			// An unknown or deleted code returns null rather than throwing.
			if (table.Rows.Count == 0)
			{
				return null;
			}
			Article article = ArticleMapper.CreateFromRow(table.Rows[0], articleGateway);
			// Упаковки загружаются сразу: артикул нужен целиком (цены, штрихкоды) вне контекста базы.
			Pack[] packs = article.Packs;
			return article;
		}
	}
}
