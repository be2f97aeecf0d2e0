using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices
{
	/// <summary>
	/// Дополнительные значения операции онлайн-товара.
	/// </summary>
	public enum ExtParameterKey
	{
		Price,
		MaxPrice,
		ItemTotalAmount,
		DefaultValue,
		DefaultMinValue,
		CurrentServiceArticle,
		SyncHandlerManualObject,
		/// <summary>Последний товар чека (товар онлайн-сервиса).</summary>
		LastArticle
	}

	/// <summary>
	/// Операция онлайн-товара: сервис, параметры, которые заполняет кассир, и дополнительные значения (цена ...).
	/// </summary>
	[Serializable]
	public partial class OnlineArticleTransactionInfo
	{
		public OnlineArticleTransactionInfo(string serviceId, List<OnlineArticleTransactionParameter> parameters)
		{
			ServiceId = serviceId;
			Parameters = parameters ?? new List<OnlineArticleTransactionParameter>();
			ExtParameters = new Dictionary<ExtParameterKey, object>();
		}

		public string ServiceId { get; private set; }

		public List<OnlineArticleTransactionParameter> Parameters { get; private set; }

		public Dictionary<ExtParameterKey, object> ExtParameters { get; private set; }
	}

	/// <summary>
	/// Проведённая операция онлайн-товара: её номер (для отмены) и штрихкоды для печати.
	/// </summary>
	[Serializable]
	public class OnlineArticleTransactionResult
	{
		public OnlineArticleTransactionResult(string serviceId, string transactionId, List<string> barcodes)
		{
			ServiceId = serviceId;
			TransactionId = transactionId;
			Barcodes = barcodes ?? new List<string>();
		}

		public string ServiceId { get; private set; }

		public string TransactionId { get; private set; }

		public List<string> Barcodes { get; private set; }
	}

	/// <summary>
	/// Онлайн-сервис товара (сертификаты, пополнения ...): касса находит его в своей папке по идентификатору сервиса
	/// товара, проверяет параметры до продажи, проводит операцию при закрытии чека и отменяет её.
	/// </summary>
	public interface IOnlineArticleService
	{
		string ServiceName { get; }

		OnlineArticleTransactionInfo GetTransactionInfo(string serviceId);

		void CheckTransactionInfo(OnlineArticleTransactionInfo transactionInfo);

		OnlineArticleTransactionResult RunTransaction(OnlineArticleTransactionInfo transactionInfo);

		bool IsServiceSupportCancelTransaction(string serviceId);

		void CancelTransaction(OnlineArticleTransactionResult transactionResult);
	}
}
