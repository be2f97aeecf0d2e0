using System;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
	/// <summary>
	/// Синхронизируемый документ
	/// </summary>
	[Serializable]
	public struct AccountDocSync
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
		/// Идентификатор валюты документа
		/// </summary>
		public int CurrencyID;
		/// <summary>
		/// Курс валюты
		/// </summary>
		public decimal CurrencyRate;
		/// <summary>
		/// Сумма документа
		/// </summary>
		public decimal DocSum;
		/// <summary>
		/// Код ДК
		/// </summary>
		public string DCardID;
		/// <summary>
		/// Идентификатор зоны
		/// </summary>
		public int? SAreaID;
		/// <summary>
		/// Идентификатор СУ
		/// </summary>
		public int? SystemID;
		/// <summary>
		/// Дата документа
		/// </summary>
		public string AccountDocTime;
		/// <summary>
		/// Источник документа
		/// </summary>
		public int AccountDocSource;
		/// <summary>
		/// Тип документа
		/// </summary>
		public int AccountDocType;
		/// <summary>
		/// Первый идентификатор родительского документа
		/// </summary>
		public long? ParentDocID1;
		/// <summary>
		/// Второй идентификатор родительского документа
		/// </summary>
		public long? ParentDocID2;
		/// <summary>
		/// Количество проводок
		/// </summary>
		public int TransItemsCount;
		/// <summary>
		/// Номер операции обновления
		/// </summary>
		public long UpdateNum;
	}
}
