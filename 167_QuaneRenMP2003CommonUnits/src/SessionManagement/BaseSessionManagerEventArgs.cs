using System;

namespace QuaneRen.MP2003.CommonUnits.SessionManagement
{
	/// <summary>
	/// Событие менеджера сессий: сессия, которой оно касается.
	/// </summary>
	public class BaseSessionManagerEventArgs : EventArgs
	{
		private readonly ISession session;

		public BaseSessionManagerEventArgs(ISession session)
		{
			this.session = session;
		}

		public ISession Session
		{
			get { return session; }
		}
	}
}
