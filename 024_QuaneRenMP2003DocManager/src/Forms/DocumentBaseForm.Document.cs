using System;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// То, что каждый вид документа задаёт сам: новый документ, проверка вида, показ и сохранение.
	/// </summary>
	internal partial class DocumentBaseForm
	{
		/// <summary>Новый документ вида формы.</summary>
		protected virtual Document CreateNewDocument()
		{
			throw new NotSupportedException(CultureStrings.UnknownDocumentType);
		}

		/// <summary>Проверяет, что форма показывает документы такого вида (иначе ArgumentException).</summary>
		protected virtual void CheckDocumentType(Document document)
		{
		}

		/// <summary>Заполняет форму документом и показывает её.</summary>
		protected virtual void Init()
		{
			SetHeaderData();
			Show();
		}

		/// <summary>Сохраняет документ; false - не сохранён (сообщение показано).</summary>
		protected virtual bool Save()
		{
			if (!CanSave(true))
				return false;
			document.Save();
			if (isNewDocument)
				documentCreated = true;
			return true;
		}
	}
}
