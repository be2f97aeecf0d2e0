using System;

namespace QuaneRen.MP2003.CashDesk.CashDeskGUI
{
	/// <summary>
	/// Онлайн-товар (сертификат, подарочная карта): параметр, который ждёт его сервис (номер ...), строка ввода спрашивает,
	/// как номер сертификата после Ctrl+F4; Enter добавляет товар снова с введённым значением, Esc (пустой ввод) - ничего.
	/// </summary>
	public partial class SaleForm
	{
		private string onlineCode;
		private decimal onlineQuantity;

		/// <summary>Товар с кодом code не добавлен, потому что ждёт параметра: код и количество запоминаются.</summary>
		private void AskOnlineParameter(string code)
		{
			onlineCode = receipt.OnlineArticleParameter != null ? code : null;
			onlineQuantity = quantity;
		}

		/// <summary>Значение параметра онлайн-товара: товар добавляется снова (пусто - не добавляется).</summary>
		private bool AddOnlineArticle(string value)
		{
			string code = onlineCode;
			onlineCode = null;
			if (value.Length == 0 || receipt == null || receipt.OnlineArticleParameter == null)
			{
				RefreshState();
				return false;
			}
			receipt.OnlineArticleParameter.Value = value;
			quantity = onlineQuantity;
			return AddArticle(code);
		}

		private void ShowOnlineParameter()
		{
			if (onlineCode != null && receipt != null && receipt.OnlineArticleParameter != null)
			{
				promptLabel.Text = receipt.OnlineArticleParameter.Description + ":";
			}
		}
	}
}
