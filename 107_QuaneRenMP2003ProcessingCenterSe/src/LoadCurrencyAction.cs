/*
 * Loads one currency by its ID and exposes it through Result. The query runs while holding a lock
 * on the database object. If no row matches, it throws a ProcessingException with the
 * CurrencyNotFound code; otherwise CreateCurrency turns the first row into a Currency.
 */
using System.Data;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	internal sealed class LoadCurrencyAction : AccountLoader
	{
		private int currencyID;

		/// <summary>
		/// Stays null until ProcessAccountAction has found a row.
		/// </summary>
		private Currency result = null;

		public LoadCurrencyAction(int currencyID, bool isRootServer)
			: base(isRootServer)
		{
			this.currencyID = currencyID;
		}

		public Currency Result
		{
			get { return result; }
		}

		protected override void ProcessAccountAction(IMPDataBase dataBase)
		{
			lock (dataBase)
			{
				DataTable dt = dataBase.GetDir(BuildCurrencyQuery(), false);

				if (dt.Rows.Count == 0)
				{
					throw new ProcessingException(string.Format(CultureStrings.CurrencyNotFound, currencyID), (int)ProcessingMessageCode.CurrencyNotFound);
				}

				result = CreateCurrency(dt.Rows[0]);
			}
		}

		private PrepQuery BuildCurrencyQuery()
		{
			PrepQuery query = AccountQueryBuilder.GetAllCurrencyDataQuery();

			query.Parameters[SyncConst.Currency.CurrencyID].ParamValue = currencyID;

			return query;
		}

	}
}
