using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.WebSolutions.MobileWebSteward
{
	/// <summary>
	/// The key of an article's pack as the waiter's client knows it (PACK.PACKID).
	/// </summary>
	[Serializable]
	public class PackPrimaryKey
	{
		public PackPrimaryKey(int packId)
		{
			PackId = packId;
		}

		public int PackId { get; private set; }
	}

	/// <summary>
	/// A pack of the menu the waiter picks.
	/// </summary>
	[Serializable]
	public class ArticlePack
	{
		public ArticlePack(int packId)
		{
			PackPrimaryKey = new PackPrimaryKey(packId);
		}

		public PackPrimaryKey PackPrimaryKey { get; private set; }
	}

	/// <summary>
	/// A pack picked for the order with the count the waiter entered (sent as an added pack).
	/// </summary>
	[Serializable]
	public class CapturedArticlePack : ArticlePack
	{
		public CapturedArticlePack(int packId, Quantity count)
			: base(packId)
		{
			Count = count;
		}

		public Quantity Count { get; set; }
	}

	/// <summary>
	/// A pack already in the order: its line (item id) of the order's receipt.
	/// </summary>
	[Serializable]
	public class OrderedArticlePack : ArticlePack
	{
		public OrderedArticlePack(int packId, int itemID)
			: base(packId)
		{
			ItemID = itemID;
		}

		public int ItemID { get; private set; }
	}
}
