using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class Article
	{
		public partial class Package
		{
			/// <summary>Ключ строкового свойства: онлайн-сервис, через который продаётся товар (его ServiceName; пусто - обычный товар).</summary>
			internal const int OnlineServiceNameKey = 41;

			/// <summary>Ключ строкового свойства: идентификатор операции онлайн-сервиса (GetTransactionInfo).</summary>
			internal const int OnlineServiceIdKey = 42;
		}
	}

	/// <summary>
	/// Онлайн-товары (сертификаты, подарочные карты: IOnlineArticleService 044, 047, 070): упаковка со строковым свойством
	/// OnlineServiceNameKey продаётся через сервис с этим именем. Строка получает операцию сервиса, параметры которой вводит
	/// кассир (интерфейс - по OnlineArticleParameter, обёртки 113 - через DomainCommon) и проверяет сервис, и цену от
	/// сервиса; закрытие чека проводит операции, сторно строки и отмена чека отменяют проведённые.
	/// </summary>
	public partial class Receipt
	{
		[NonSerialized]
		private OnlineArticleTransactionInfo onlineInfo;

		/// <summary>Параметр онлайн-товара, который ждёт ввода кассира (null - не ждёт): введённый, товар добавляется снова.</summary>
		public OnlineArticleTransactionParameter OnlineArticleParameter { get; private set; }

		public partial class ReceiptItem
		{
			/// <summary>Проведённая операция онлайн-товара строки (null - не проведена).</summary>
			public OnlineArticleTransactionResult OnlineArticleTransactionResult { get; internal set; }

			/// <summary>Онлайн-сервис проведённой операции строки (нет - null).</summary>
			public string OnlineArticleServiceId
			{
				get { return OnlineArticleTransactionResult != null ? OnlineArticleTransactionResult.ServiceId : null; }
			}

			/// <summary>Номер проведённой операции строки (нет - null).</summary>
			public string OnlineArticleTransactionId
			{
				get { return OnlineArticleTransactionResult != null ? OnlineArticleTransactionResult.TransactionId : null; }
			}

			internal void SetOnlinePrice(Money price)
			{
				Price = price;
			}
		}

		private static IOnlineArticleService OnlineService(ReceiptItem item)
		{
			return CashDeskDomainService.GetOnlineArticleService(item.CurrentPackage.GetStringProperty((SyncConst.StrProperty.PropertyKey)Article.Package.OnlineServiceNameKey));
		}

		private static bool IsEmpty(OnlineArticleTransactionParameter parameter)
		{
			return parameter == null || string.IsNullOrEmpty(Convert.ToString(parameter.Value));
		}

		/// <summary>
		/// Операция онлайн-товара строки: новая (товар - в ExtParameters) или та, параметр которой кассир ввёл; её параметры,
		/// проверка сервисом, цена строки от сервиса. Обычный товар - true; параметр ждёт ввода (OnlineArticleParameter, обёртке -
		/// DomainCommon.OnlineArticleTransactionParameters) или сервис отказал (сообщение) - false.
		/// </summary>
		private bool InitOnlineArticle(ReceiptItem item, bool showMessage)
		{
			OnlineArticleTransactionInfo info = onlineInfo;
			OnlineArticleTransactionParameter asked = OnlineArticleParameter;
			onlineInfo = null;
			OnlineArticleParameter = null;
			if (item.CurrentPackage.GetStringProperty((SyncConst.StrProperty.PropertyKey)Article.Package.OnlineServiceNameKey).Length == 0)
			{
				return true;
			}
			try
			{
				IOnlineArticleService service = OnlineService(item);
				if (info == null || IsEmpty(asked) || ((Article)info.ExtParameters[ExtParameterKey.LastArticle]).Pack.PackId != item.CurrentPackage.PackId)
				{
					info = service.GetTransactionInfo(item.CurrentPackage.GetStringProperty((SyncConst.StrProperty.PropertyKey)Article.Package.OnlineServiceIdKey));
					info.ExtParameters[ExtParameterKey.LastArticle] = item.GetArticle();
					info.ExtParameters[ExtParameterKey.CurrentServiceArticle] = item.GetArticle();
				}
				DomainCommon common = domainCommon as DomainCommon;
				if (common != null)
				{
					// обёртка 113: сначала получает параметры, затем отправляет их заполненными
					if (!common.IsOnlineArticleTransactionParametersForSend)
					{
						common.SetOnlineArticleTransactionParameters(info.Parameters);
						return false;
					}
					foreach (OnlineArticleTransactionParameter sent in common.OnlineArticleTransactionParameters)
					{
						OnlineArticleTransactionParameter parameter = info.Parameters.Find(p => p.Id == sent.Id);
						if (parameter != null)
						{
							parameter.Value = sent.Value;
						}
					}
					common.ResetOnlineArticleTransactionParameters();
				}
				else if (AskOnlineParameter(info))
				{
					return false;
				}
				try
				{
					service.CheckTransactionInfo(info);
				}
				catch (OnlineArticleContinueException)
				{
					// сервис добавил параметры (код подтверждения ...): их вводит кассир
					if (common == null && AskOnlineParameter(info))
					{
						return false;
					}
					throw;
				}
				object price;
				if (info.ExtParameters.TryGetValue(ExtParameterKey.Price, out price) || info.ExtParameters.TryGetValue(ExtParameterKey.DefaultValue, out price)
					|| info.ExtParameters.TryGetValue(ExtParameterKey.ItemTotalAmount, out price))
				{
					if (price is Money)
					{
						item.SetOnlinePrice((Money)price);
					}
				}
				item.OnlineArticleTransactionInfo = info;
				return true;
			}
			catch (Exception ex)
			{
				return Error(ex.Message, showMessage);
			}
		}

		/// <summary>Первый незаполненный параметр, который вводит кассир, ждёт ввода (true); все заполнены - false.</summary>
		private bool AskOnlineParameter(OnlineArticleTransactionInfo info)
		{
			OnlineArticleParameter = info.Parameters.Find(p => (p.NeedFill || p.FormOut) && IsEmpty(p));
			onlineInfo = OnlineArticleParameter != null ? info : null;
			return OnlineArticleParameter != null;
		}

		/// <summary>Закрытие чека: операции его онлайн-товаров, ещё не проведённые, проводятся (ошибка - исключение).</summary>
		private void RunOnlineTransactions()
		{
			foreach (ReceiptItem item in receiptItems)
			{
				if (item.IsOnlineArticle && !item.IsCancel && item.OnlineArticleTransactionResult == null)
				{
					item.OnlineArticleTransactionResult = OnlineService(item).RunTransaction(item.OnlineArticleTransactionInfo);
				}
			}
		}

		/// <summary>
		/// Сторно строк items (отмена чека - всех): проведённые операции онлайн-товаров отменяются, если сервис это умеет.
		/// Ошибка сервиса - сообщение и false.
		/// </summary>
		private bool CancelOnlineTransactions(params ReceiptItem[] items)
		{
			foreach (ReceiptItem item in items)
			{
				OnlineArticleTransactionResult result = item.OnlineArticleTransactionResult;
				if (result == null || item.IsCancel)
				{
					continue;
				}
				try
				{
					IOnlineArticleService service = OnlineService(item);
					if (service.IsServiceSupportCancelTransaction(item.OnlineArticleTransactionInfo.ServiceId))
					{
						service.CancelTransaction(result);
					}
				}
				catch (Exception ex)
				{
					return Error(ex.Message, true);
				}
				item.OnlineArticleTransactionResult = null;
			}
			return true;
		}
	}
}
