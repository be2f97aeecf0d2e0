/*
 * Loads one loyalty-club row by ID into an OfferDataSet table, using a select prepared once per
 * instance whose ID parameter is set under a lock on the shared provider.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
	/// <summary>
	/// Шлюз данных для LoyaltyClub.
	/// </summary>
	public sealed class LoyaltyClubGateway : Gateway
	{
		private PrepQuery loadLoyaltyQuery = GetLoyaltyQuery();

		public LoyaltyClubGateway(DataProvider dataProvider) : base(dataProvider)
		{
		}

		#region Public Methods
		/// <summary>
		/// Clears the table first, so it ends up empty when no non-deleted row has this ID.
		/// </summary>
		public void Load(int loyaltyClubID, OfferDataSet.LOYALTYCLUBDataTable table)
		{
			lock(this.dataProvider)
			{
				table.Clear();

				this.loadLoyaltyQuery.Parameters.SetValue(SyncConst.LoyaltyClub.LoyaltyClubID, loyaltyClubID);
				dataProvider.LoadData(table, this.loadLoyaltyQuery);
			}
		}

		#endregion

		private static PrepQuery GetLoyaltyQuery()
		{
			QueryParamCollection allParams = new QueryParamCollection();
			string query = "";
			#region Составление строки запроса
			// The parameter is named by the prefix plus the ID column name, matching the
			// QueryParam below and the SetValue key in Load.
			query = string.Format("select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,
				SyncConst.LoyaltyClub.TableName,
				SyncConst.LoyaltyClub.LoyaltyClubID,
				SyncConst.DelFlagField);
			#endregion
			QueryParam qpLoyaltyClubID = new QueryParam(
				SyncConst.LoyaltyClub.TableName,
				SyncConst.LoyaltyClub.LoyaltyClubID,
				SyncConst.LoyaltyClub.LoyaltyClubID);
			allParams.Add(qpLoyaltyClubID);
			return new PrepQuery(query, allParams);			
		}
	}
}
