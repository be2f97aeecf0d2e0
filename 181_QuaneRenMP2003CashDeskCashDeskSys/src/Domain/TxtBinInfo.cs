using System;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Запись текстового справочника (TXTBIN), выбранная кассиром: причина отмены чека или строки,
	/// основание внесения/выдачи.
	/// </summary>
	[Serializable]
	public class TxtBinInfo
	{
		public TxtBinInfo(int txtBinId, TxtBinCls txtBinCls, int txtBinKey, string txtBinText)
		{
			TxtBinId = txtBinId;
			TxtBinCls = txtBinCls;
			TxtBinKey = txtBinKey;
			TxtBinText = txtBinText ?? string.Empty;
		}

		public int TxtBinId { get; private set; }

		public TxtBinCls TxtBinCls { get; private set; }

		public int TxtBinKey { get; private set; }

		public string TxtBinText { get; private set; }
	}
}
