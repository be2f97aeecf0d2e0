using System;

namespace QuaneRen.MP2003.Documents
{
	/// <summary>
	/// Условия поиска документов. Пустое (null, "" или пустой массив) условие не ограничивает выборку.
	/// </summary>
	[Serializable]
	public class DocumentFilter
	{
		/// <summary>Учёт пометки на удаление</summary>
		public enum DelflagStatus
		{
			NoMatter,
			OnlyActive,
			OnlyDeleted,
		}

		/// <summary>Учёт передачи документа в центр</summary>
		public enum DocumentState
		{
			NoMatter = -1,
			IsNotTransfered = -2,
			IsTransfered = (int)Documents.DocumentState.Transfered,
		}

		public DateTime? DateFrom;
		public DateTime? DateTo;
		public DocumentType[] DocumentType = new DocumentType[0];
		public int? DocID;
		public string DocNumber = "";
		/// <summary>Номер задан полностью (иначе ищется как часть номера)</summary>
		public bool IsDocFullNum = true;
		public DelflagStatus Delflag = DelflagStatus.OnlyActive;
		public DocumentState DocState = DocumentState.NoMatter;
		public int? CompanyID;
		public int? FirmID;
		public int? PrimaryWarehouseID;
		public int? DocumentOwnerID;
	}
}
