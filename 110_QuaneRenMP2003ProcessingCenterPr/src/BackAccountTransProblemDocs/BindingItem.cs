namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.BackAccountTransProblemDocs
{
	using System;

	using QuaneRen.Globals.Units;
	using AccountManagement;

	/// <summary>
	/// Объект привязки
	/// </summary>
	internal class BindingItem : ProblemBackAccountTransDoc
	{
		#region .ctor

		/// <summary>
		/// Инициализирует объект
		/// </summary>
		/// <param name="transDoc">документ транзакции</param>
		public BindingItem(ProblemBackAccountTransDoc transDoc) :
			base(transDoc.Id, transDoc.SAreId, transDoc.SystemId, transDoc.ClientId,
			transDoc.CurrencyId, transDoc.AccountActionType, transDoc.TransactionTime,
			transDoc.AccountTypeId, transDoc.Money, transDoc.AutocreateAccount,
			transDoc.AccountDocSource, transDoc.Delflag, transDoc.UpdateNumber,
			transDoc.ErrorCode, transDoc.Message, transDoc.ParseTime)
		{
		}

		#endregion .ctor

		#region public properties

		/// <summary>
		/// Тип транзакции
		/// </summary>
		public string AccountActionTypeString
		{
			get
			{
				// Only Add and Sub get their own text; any other value, including ones added to
				// the enum later, falls through to the unknown text.
				switch (base.AccountActionType)
				{
					case AccountActionType.Add:
						return CultureStrings.AccountActionTypeAdd;
					case AccountActionType.Sub:
						return CultureStrings.AccountActionTypeSub;
					default:
						return CultureStrings.AccountActionTypeUnknown;
				}
			}
		}

		/// <summary>
		/// Строковое представление суммы
		/// </summary>
		public string MoneyString
		{
			get
			{
				// A new Money is wrapped around the raw amount on every read, so the display
				// format comes from Money rather than from this item.
				return new Money(base.Money).ToString();
			}
		}

		/// <summary>
		/// Строковое представление даты создания документа проводки
		/// </summary>
		public string CreationTimeString
		{
			get
			{
				// The "G" format is the general date plus long time pattern of the current
				// culture, so the text changes with the user's regional settings.
				return base.TransactionTime.ToString("G");
			}
		}

		/// <summary>
		/// Строковое представление даты и времени разбора системного документа
		/// </summary>
		public string ParseTimeStirng
		{
			get
			{
				return base.ParseTime.ToString("G");
			}
		}

		#endregion public properties

		#region public methods

		/// <summary>
		/// Сравнить два объекта
		/// </summary>
		/// <param name="obj">объект с которым сравнивается</param>
		/// <returns>результат выполнения операции сравнения</returns>
		public override bool Equals(object obj)
		{
			// This override only delegates to the base, so equality is the same as for the source
			// document.
			return base.Equals (obj);
		}

		/// <summary>
		/// Получить хэш-код объекта
		/// </summary>
		/// <returns>хэш-код объекта</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		/// <summary>
		/// Строковое представление объекта
		/// </summary>
		public override string ToString()
		{
			// The list shows only the document id, so two items for the same id look identical on
			// screen.
			return base.Id.ToString();
		}

		#endregion public methods
	}
}
