using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices
{
	public partial class OnlineArticleTransactionParameter
	{
		private bool isSelected;
		private Dictionary<int, string> values = new Dictionary<int, string>();

		/// <summary>Поле, на котором стоит ввод кассира (одно на операцию).</summary>
		public bool IsSelected
		{
			get { return isSelected; }
			set { isSelected = value; }
		}

		/// <summary>Варианты значения поля-списка (ComboBox): идентификатор варианта - его текст.</summary>
		public Dictionary<int, string> Values
		{
			get { return values; }
		}
	}
}
