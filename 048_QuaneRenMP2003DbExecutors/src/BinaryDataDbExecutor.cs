/*
 * Loads the binary properties of one property group together with their binary data. It runs a
 * single joined query on a context created and disposed within the call.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using static QuaneRen.MP2003.Globals.SyncConst;

namespace QuaneRen.MP2003.DbExecutors
{
    public class BinaryDataDbExecutor : DbExecutor
    {
        public BinaryDataDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
        {
        }

        public DataTable Load(int propertyGrpID)
        {
            // The data table's deletion test sits in the ON clause of the outer join, not in
            // WHERE. A live property whose data row is missing or deleted is therefore still
            // returned, with NULL data columns. Only the property's own deletion flag removes
            // rows.
            string sqlCommand = string.Format
            (
            @"SELECT {2}.*, {3}.* FROM {2} 
            LEFT OUTER JOIN {3} 
            ON {2}.{4} = {3}.{5} AND {3}.{1} = 0 
            WHERE {2}.{6} = {0}{6} AND {2}.{1} = 0 ",
            QueryParam.ParamsPref,
            DataMapperHelper.DelFlag, //{1}
            BinaryProperty.TableName, //{2}
            BinaryData.TableName,     //{3}
            BinaryProperty.BinaryID,  //{4}
            BinaryData.BinaryDataId,  //{5}
            BinaryProperty.PropertyGrpID //{6}
            );

            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(BinaryProperty.TableName, BinaryProperty.PropertyGrpID, BinaryProperty.PropertyGrpID, propertyGrpID));

            PrepQuery query = new PrepQuery(sqlCommand, parameters);

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(query);
            }
        }
    }
}
