/*
 * Builds Article entities from article rows, either one row at a time or a whole table in row
 * order. Every article receives the IArticleLoader it was given. Only the offer ID and the short
 * name tolerate DBNull; the other numeric columns go straight through Convert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbMappers
{
    public static class ArticleMapper
    {
        public static Article CreateFromRow(DataRow row, IArticleLoader articleLoader)
        {
            int artId = Convert.ToInt32(row[SyncConst.ART.ArtID]);
            int artGrpId = Convert.ToInt32(row[SyncConst.ART.GrpID]);
            // A DBNull offer becomes a null int?, so an article without an offer still maps; any
            // other value is converted to int.
            int? artOfferId = row[SyncConst.ART.OfferID] == DBNull.Value
                ? null
                : new int?(Convert.ToInt32(row[SyncConst.ART.OfferID]));
            int artTaxGrpId = Convert.ToInt32(row[SyncConst.ART.TaxGrpID]);
            string artName = row[SyncConst.ART.ArtName].ToString();
            string artShortName = row[SyncConst.ART.ArtSName] == DBNull.Value
                ? string.Empty
                : row[SyncConst.ART.ArtSName].ToString();
            int artCode = Convert.ToInt32(row[SyncConst.ART.ArtCode]);
            // Any nonzero delete flag counts as deleted: 0 gives false, while 1 or 2 both give
            // true.
            bool artDelFlag = (Convert.ToInt32(row[SyncConst.DelFlagField]) == 0) ? false : true;
            int artUpdateNum = Convert.ToInt32(row[SyncConst.UpdateNumField]);
            return new Article(articleLoader, artId, artGrpId, artOfferId, artTaxGrpId, artName, artShortName,
                artCode, artDelFlag, artUpdateNum);
        }

        public static Article[] CreateFromTable(DataTable table, IArticleLoader articleLoader)
        {
            List<Article> articles = new List<Article>();
            // An empty table yields an empty array, not null.
            foreach (DataRow r in table.Rows)
            {
                articles.Add(CreateFromRow(r, articleLoader));
            }
            return articles.ToArray();
        }
    }
}
