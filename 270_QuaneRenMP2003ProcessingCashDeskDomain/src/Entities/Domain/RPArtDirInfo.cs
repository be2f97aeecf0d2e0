using System;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain
{
	/// <summary>
	/// Системный артикул чека (таблица RPARTDIR): ключ услуги и номер артикула, под которым она печатается.
	/// </summary>
	[Serializable]
	public class RPArtDirInfo
	{
		private string artKey;
		private int artNum;

		public RPArtDirInfo(string artKey, int artNum)
		{
			this.artKey = artKey;
			this.artNum = artNum;
		}

		public string ArtKey
		{
			get { return artKey; }
		}

		public int ArtNum
		{
			get { return artNum; }
		}
	}
}
