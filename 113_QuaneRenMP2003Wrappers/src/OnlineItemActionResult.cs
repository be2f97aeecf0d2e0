using System;

namespace QuaneRen.MP2003.Wrappers {
	///<summary>Результат ввода онлайн-товара: есть ли параметры для обмена со службой товара, сами параметры и ошибка добавления строки.</summary>
	[Serializable]
	public class OnlineItemActionResult {
		///<summary>Конструктор</summary>
		///<param name="isSuccess">обмен параметрами состоялся</param>
		///<param name="parameters">параметры, которые нужно заполнить и прислать снова</param>
		public OnlineItemActionResult ( bool isSuccess, SimpleOnlineArticleTransactionParameter[] parameters ) {
			IsSuccess = isSuccess;
			Parameters = parameters;
		}

		///<summary>Обмен параметрами состоялся</summary>
		public bool IsSuccess { get; private set; }

		///<summary>Параметры онлайн-службы товара</summary>
		public SimpleOnlineArticleTransactionParameter[] Parameters { get; private set; }

		///<summary>Строка в чек не добавлена</summary>
		public bool IsAddItemError { get; set; }
	}
}
