/*
 * Builds prepared queries that read currency and link columns from sales area, firm and loyalty
 * club rows by id. Each text filters on the id through a parameter named prefix + id column and
 * adds DelFlagField=0, so rows marked deleted are not returned. The selected columns line up as a
 * chain: a sales area yields a FirmID, a firm yields a LoyaltyClubID, and each level also yields a
 * CurrencyID.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.Service
{
    internal class LoyaltyQueryBuilder
    {
        public static PrepQuery GetSAreaByID()
        {
            QueryParamCollection queryParams = new QueryParamCollection();

            // The first piece ends with a space, so the joined text reads "... where
            // SAreaID=<prefix>SAreaID and <flag>=0".
            string textQuery = 
                string.Format("select {2}, {3} from {1} where {4}={0}{4} " + 
                    "and {5}=0"
                    , QueryParam.ParamsPref
                    , SyncConst.SArea.TableName
                    , SyncConst.SArea.FirmID
                    , SyncConst.SArea.CurrencyID
                    , SyncConst.SArea.SAreaID
                    , SyncConst.DelFlagField);

            // The only parameter names the SArea id column; the deletion flag is a literal and
            // needs none.
            queryParams.Add(
                new QueryParam(SyncConst.SArea.TableName, SyncConst.SArea.SAreaID, SyncConst.SArea.SAreaID));

            PrepQuery query = new PrepQuery(textQuery, queryParams);
            return query;
        }

        //  возвращает фирму по идентификатору
        public static PrepQuery GetFirmByID()
        {
            QueryParamCollection queryParams = new QueryParamCollection();

            string textQuery = 
                string.Format(
                    "select {2}, {3} from {1} where {4}={0}{4} and {5}=0"
                    , QueryParam.ParamsPref
                    , SyncConst.Firm.TableName
                    , SyncConst.Firm.LoyaltyClubID
                    , SyncConst.Firm.CurrencyID
                    , SyncConst.Firm.FirmID
                    , SyncConst.DelFlagField);

            queryParams.Add(
                new QueryParam(SyncConst.Firm.TableName, SyncConst.Firm.FirmID, SyncConst.Firm.FirmID));

            PrepQuery query = new PrepQuery(textQuery, queryParams);
            return query;
        }

        public static PrepQuery GetLoyaltyClubByID()
        {
            QueryParamCollection queryParams = new QueryParamCollection();

            // Only the club's currency column is selected, ending the chain.
            string textQuery = string.Format(
                "select {2} from {1} where {3}={0}{3} and {4}=0"
                , QueryParam.ParamsPref
                , SyncConst.LoyaltyClub.TableName
                , SyncConst.LoyaltyClub.CurrencyID
                , SyncConst.LoyaltyClub.LoyaltyClubID
                , SyncConst.DelFlagField);

            queryParams.Add(
                new QueryParam(SyncConst.LoyaltyClub.TableName, SyncConst.LoyaltyClub.LoyaltyClubID
                    , SyncConst.LoyaltyClub.LoyaltyClubID));

            PrepQuery query = new PrepQuery(textQuery, queryParams);
            return query;
        }
    }
}
