using System;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Товар справочника кратко: код, название, группа и упаковка (модификаторы строки ресторана).
	/// </summary>
	[Serializable]
	public class ArtInfo
	{
		public ArtInfo(int artCode, string articleName, int grpId, int packId)
		{
			ArtCode = artCode;
			ArticleName = articleName ?? string.Empty;
			GrpId = grpId;
			PackId = packId;
		}

		public int ArtCode { get; private set; }

		public string ArticleName { get; private set; }

		public int GrpId { get; private set; }

		public int PackId { get; private set; }
	}
}
