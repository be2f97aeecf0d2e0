using System;

namespace QuaneRen.MP2003.MPASPServer.RemoteAccess
{
	/// <summary>
	/// Клас, описывающий состояние сервера в службе
	/// </summary>
	[Serializable]
	public class ServerState : ICloneable
	{
		private bool isRunning;

		public ServerState()
		{
		}

		/// <summary>
		/// Запущен ли сервер в данный момент
		/// </summary>
		public bool IsRunning
		{
			get { return isRunning; }
			set { isRunning = value; }
		}

		#region ICloneable Members

		/// <summary>
		/// Перегрузка метода сравнения для размещения в коллекции
		/// </summary>
		/// <param name="obj">Объект для сравнения</param>
		/// <returns>True, если объекты равны</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			ServerState p = (obj as ServerState);

			if (p == null)
				return false;

			// Equality depends only on the running flag, so any two states with the same flag
			// compare equal and hash alike.
			return isRunning == p.isRunning;
		}

		/// <summary>
		/// Перегрузка метода получения хэш-кода
		/// </summary>
		/// <returns>Хэш-код объекта</returns>
		public override int GetHashCode()
		{
			return isRunning.GetHashCode();
		}

		public object Clone()
		{
			// The copy is built through CloneTo so that both copy paths share one list of fields.
			ServerState state = new ServerState();
			this.CloneTo(state);
			return state;
		}

		public void CloneTo(ServerState target)
		{
			// Copying into a null target is rejected up front rather than failing on the field
			// write.
			if (target == null)
				throw new ArgumentNullException("target");

			target.isRunning = this.isRunning;
		}

		#endregion
	}
}
