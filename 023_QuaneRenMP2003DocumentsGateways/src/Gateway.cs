/*
 * Base for the gateways: holds the shared data provider they lock on.
 */
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public abstract class Gateway
	{
		protected DataProvider dataProvider;
		public Gateway(DataProvider dataProvider)
		{
			this.dataProvider = dataProvider;
		}
	}
}
