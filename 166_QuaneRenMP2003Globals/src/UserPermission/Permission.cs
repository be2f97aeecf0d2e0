using System;

namespace QuaneRen.MP2003.Globals.UserPermission
{
	/// <summary>
	/// Право на действие над <see cref="PermissionObject"/>. Права пользователя на объект
	/// хранятся в базе одним числом — набором этих флагов, поэтому каждое право занимает свой
	/// бит; разные имена одного права имеют одно значение.
	/// </summary>
	[Flags]
	public enum Permission
	{
		/// <summary>Просмотр.</summary>
		View = 1 << 0,

		/// <summary>Создание.</summary>
		Create = 1 << 1,

		/// <summary>То же, что Create.</summary>
		New = Create,

		/// <summary>Изменение.</summary>
		Edit = 1 << 2,

		/// <summary>То же, что Edit.</summary>
		Modify = Edit,

		/// <summary>Удаление.</summary>
		Delete = 1 << 3,

		/// <summary>То же, что Delete.</summary>
		Del = Delete,

		/// <summary>То же, что Delete.</summary>
		Remove = Delete,

		/// <summary>Отправка.</summary>
		Send = 1 << 4,

		/// <summary>Отправка (проведение) запроса; то же, что Send.</summary>
		Played = Send,

		/// <summary>Печать.</summary>
		Print = 1 << 5,

		/// <summary>Создание документа на основании другого.</summary>
		CreateOnBasis = 1 << 6,

		/// <summary>Создание налоговой накладной от своего имени.</summary>
		CreateOwn = 1 << 7,

		/// <summary>Создание налоговой накладной по получателю.</summary>
		CreateRcID = 1 << 8,

		/// <summary>Создание налоговой накладной по операции.</summary>
		CreateOpID = 1 << 9,

		/// <summary>Закрытие (проведение) документа.</summary>
		CloseDocument = 1 << 10,

		/// <summary>То же, что CloseDocument.</summary>
		CloseDoc = CloseDocument,

		/// <summary>Закрытие документа с расхождением количества.</summary>
		CloseWithQuantityDifference = 1 << 11,

		/// <summary>Изменение цены позиции документа.</summary>
		ModifyDocItemPrice = 1 << 12,

		/// <summary>Изменение состава возврата расхода.</summary>
		ModifyExpRefundBody = 1 << 13,

		/// <summary>Печать незакрытого документа.</summary>
		PrintOpenedDoc = 1 << 14,

		/// <summary>Согласование цен документа с текущими.</summary>
		SyncDocPrice = 1 << 15,

		/// <summary>Просмотр незакрытого документа из архива.</summary>
		ViewOpenDocFromArchive = 1 << 16,

		/// <summary>Изменение уже сохранённого документа.</summary>
		EditExistingDocument = 1 << 17,

		/// <summary>Изменение списка товаров задания.</summary>
		CanModifyTaskGoodsList = 1 << 18,

		/// <summary>Изменение списка заданий документа.</summary>
		ModifyDocTaskList = 1 << 19,

		/// <summary>Изменение документа, скрытого от пользователя.</summary>
		ModifyInvisibleDocument = 1 << 20
	}
}
