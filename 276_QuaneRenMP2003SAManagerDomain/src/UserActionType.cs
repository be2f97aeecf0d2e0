/*
 * Names the three things a record edit window can do (add is 0, modify is 1, restore is 2), each
 * under many alias names that share one value.
 */
namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Что делает окно редактирования записи: добавляет новую или изменяет существующую.
	/// </summary>
	public enum UserActionType
	{
		/// <summary>
		/// Aliases hold the same value, so == treats them alike, and a switch takes one label per
		/// group. ToString on such a value may give any of its names.
		/// </summary>
		New = 0,
		AddNew = New,
		Add = New,
		Create = New,
		ADD = New,
		AddingNew = New,
		CREATE = New,
		Insert = New,
		AddRecord = New,
		AddActionType = New,
		Added = New,
		Adding = New,
		Modify = 1,
		ModifyRecord = Modify,
		EditRecord = Modify,
		Modifing = Modify,
		RecordChangesType = Modify,
		MODIFY = Modify,
		Edit = Modify,
		EDIT = Modify,
		Editing = Modify,
		UPDATE = Modify,
		Update = Modify,
		EditActionType = Modify,
		Change = Modify,
		Modified = Modify,
		Restore = 2,
		RestoreRecord = Restore,
		Undo = Restore,
		RESTORE = Restore,
		Restoring = Restore,
		RestoreActionType = Restore,
		Refreshed = Restore
	}
}
