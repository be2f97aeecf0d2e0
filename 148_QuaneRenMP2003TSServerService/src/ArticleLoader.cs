/*
 * Looks up an article's name and price through a receipt made in the constructor. LoadGoodItem
 * opens the receipt, adds the pack and reads back the items. A failure at any step returns false
 * with an empty name and a default price.
 */
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Wrappers;

namespace QuaneRen.MP2003.TSServer.Service
{
	internal class ArticleLoader
	{
		#region Constructors

		public ArticleLoader(int sessID, int sareaID, int systemID, int cashierID, int workdayID, int cashDeskProfileID)
		{
			receipt = new SafeReceipt(sessID, sareaID, systemID, cashierID, workdayID, cashDeskProfileID, null);
		}

		#endregion

		#region Public methods

		public bool LoadGoodItem(int packID, out string artName, out Money price)
		{
			artName = "";
			price = new Money();

			if(!receipt.Open())
			{
				return false;
			}

			if(!receipt.AddReceiptItem(packID))
			{
				return false;
			}

			SimpleReceiptItem[] items = receipt.GetReceiptItems();

			// Any count other than exactly one item on the held receipt counts as failure, and the
			// outputs keep their empty defaults.
			if(1 != items.Length)
			{
				return false;
			}

			artName = items[0].ArticleName;
			price = items[0].Price;

			return true;
		}

		#endregion

		#region Private data

		private SafeReceipt receipt;

		#endregion
	}
}
