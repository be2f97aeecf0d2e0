using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbAccess
{
    /// <summary>
    /// Loads articles; their packs are loaded on demand through the IArticleLoader member below.
    /// </summary>
    public partial class ArticleGateway : BaseDbGateway, IArticleLoader
    {
        private ArticleDbExecutor articleDbExecutor;
        private PackGateway packGateway;

        public ArticleGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            articleDbExecutor = new ArticleDbExecutor(contextManager, false);
            packGateway = new PackGateway(contextManager, permissionChecker);
        }

        /// <summary>
        /// Returns the articles linked to the extra group; an empty array when there are none.
        /// </summary>
        public Article[] LoadByExtGroupID(int extGroupID)
        {
            return ArticleMapper.CreateFromTable(articleDbExecutor.LoadByExtGroupID(extGroupID), this);
        }

        #region IArticleLoader members

        public Pack[] GetPacks(Article article)
        {
            return packGateway.LoadByArtId(article.DbId);
        }

        #endregion
    }
}
