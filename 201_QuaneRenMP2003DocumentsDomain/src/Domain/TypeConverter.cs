using System;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Числовые коды из базы и от терминалов - в перечисления документов; кода, которого нет в
	/// перечислении, - ArgumentOutOfRangeException.
	/// </summary>
	public static class TypeConverter
	{
		public static DocumentType ToDocumentType(int value)
		{
			if (!Enum.IsDefined(typeof(DocumentType), value))
				throw new ArgumentOutOfRangeException("value", value, string.Format(CultureStrings.InvalidDocumentType, value));
			return (DocumentType)value;
		}

		/// <summary>
		/// Состояние для поиска документов (DocumentFilter.DocState): его собственные коды - как
		/// есть, состояние документа - по передаче в центр (переданный или ещё не переданный).
		/// </summary>
		public static DocumentFilter.DocumentState ToDocumentState(int value)
		{
			if (Enum.IsDefined(typeof(DocumentFilter.DocumentState), value))
				return (DocumentFilter.DocumentState)value;
			if (!Enum.IsDefined(typeof(DocumentState), value))
				throw new ArgumentOutOfRangeException("value", value, string.Format(CultureStrings.InvalidDocumentState, value));
			return (DocumentState)value == DocumentState.Transfered
				? DocumentFilter.DocumentState.IsTransfered : DocumentFilter.DocumentState.IsNotTransfered;
		}
	}
}
