using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbAccess
{
    public partial class ArticleGateway
    {
        /// <summary>
        /// Returns the group's articles with their packs already loaded, so they travel whole over
        /// remoting; an empty array when there are none.
        /// </summary>
        public Article[] LoadGroupFullArticle(int groupId)
        {
            Article[] articles = ArticleMapper.CreateFromTable(articleDbExecutor.LoadArticleByGroupId(groupId), this);
            foreach (Article article in articles)
            {
                Pack[] packs = article.Packs;
            }
            return articles;
        }
    }
}
