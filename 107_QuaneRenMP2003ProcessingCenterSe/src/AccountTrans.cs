using System;

using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// One posting between two accounts, linked to two bank documents and to a position within
	/// them.
	/// </summary>
	internal struct AccountTrans
	{
		/// <summary>
		/// Идентификатор первого банковского документа в проводке
		/// </summary>
		public Int64 AccountDocID1;
		/// <summary>
		/// Идентификатор второго банковского документа в проводке
		/// </summary>
		public Int64 AccountDocID2;
		/// <summary>
		/// Позиция в документах
		/// </summary>
		public Int32 ItemOrder;
		/// <summary>
		/// Идентификатор первого счета
		/// </summary>
		public Int64 AccountID1;
		/// <summary>
		/// Идентификатор второго счета
		/// </summary>
		public Int64 AccountID2;
		/// <summary>
		/// Сумма
		/// </summary>
		public Decimal TransSum;
		/// <summary>
		/// Сумма документа
		/// </summary>
		public Decimal DocTransSum;
		/// <summary>
		/// Курс валюты
		/// </summary>
		public Decimal CurrencyRate;
		/// <summary>
		/// Тип действия по счету
		/// </summary>
		public AccountActionType ActionType;
		/// <summary>
		/// Номер обновления данных
		/// </summary>
		public Int64 UpdateNum;
	}
}
