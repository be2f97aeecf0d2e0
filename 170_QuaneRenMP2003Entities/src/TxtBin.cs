using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Текстовый справочник (причины, комментарии) торговой точки.
	/// </summary>
	[Serializable]
	public class TxtBin
	{
		public TxtBin(int txtBinID)
		{
			TxtBinID = txtBinID;
		}

		public int TxtBinID { get; private set; }

		public TxtBinCls TxtBinCls { get; set; }

		public string TxtBinText { get; set; }

		public int TxtBinKey { get; set; }
	}
}
