using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Сообщение службы синхронизации о выполненном действии.
	/// </summary>
	public class SyncActionEventArgs : EventArgs
	{
		private readonly SyncActionType actionType;
		private readonly bool isSuccessful;

		public SyncActionEventArgs(SyncActionType actionType, bool isSuccessful)
		{
			this.actionType = actionType;
			this.isSuccessful = isSuccessful;
		}

		/// <summary>Действие</summary>
		public SyncActionType ActionType
		{
			get { return actionType; }
		}

		/// <summary>Успешно ли выполнено</summary>
		public bool IsSuccessful
		{
			get { return isSuccessful; }
		}
	}
}
