using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	/// <summary>
	/// Синхронизируемая транзакция
	/// </summary>
	[Serializable]
	public struct AccountTransSync
	{
		/// <summary>
		/// Первый идентификатор документа
		/// </summary>
		public long AccountDocID1;
		/// <summary>
		/// Второй идентификатор документа
		/// </summary>
		public long AccountDocID2;
		/// <summary>
		/// Номер проводки в документе
		/// </summary>
		public int ItemOrder;
		/// <summary>
		/// Первый идентификатор счета
		/// </summary>
		public long AccountID1;
		/// <summary>
		/// Второй идентификатор счета
		/// </summary>
		public long AccountID2;
		/// <summary>
		/// Признак локального счета
		/// </summary>
		public int IsLocal;
		/// <summary>
		/// Сумма проводки
		/// </summary>
		public decimal TransSum;
		/// <summary>
		/// Сумма документа
		/// </summary>
		public decimal DocTransSum;
		/// <summary>
		/// Курс валюты
		/// </summary>
		public decimal CurrencyRate;
		/// <summary>
		/// Тип коррекции
		/// </summary>
		public int ActionType;
		/// <summary>
		/// Номер операции обновления
		/// </summary>
		public long UpdateNum;
	}
}
