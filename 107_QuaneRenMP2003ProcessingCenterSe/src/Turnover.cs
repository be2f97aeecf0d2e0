/*
 * Pairs the credit and debit amounts of a turnover as Money values.
 */
using QuaneRen.Globals;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	internal struct Turnover
	{
		public Money Credit;

		public Money Debet;
	}
}
