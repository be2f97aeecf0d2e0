using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Сообщение о ходе работы службы обмена (для окна состояния): текст и роль службы.
	/// </summary>
	[Serializable]
	public class InfoEventArgs : EventArgs
	{
		private readonly string info;
		private readonly RoleType role;

		public InfoEventArgs(string info, RoleType role)
		{
			this.info = info;
			this.role = role;
		}

		/// <summary>Текст сообщения</summary>
		public string Info
		{
			get { return info; }
		}

		/// <summary>Роль службы, приславшей сообщение</summary>
		public RoleType Role
		{
			get { return role; }
		}
	}
}
