using System.Web;
using System.Web.SessionState;

namespace QuaneRen.MP2003.Web.WebSupport.Common
{
	/// <summary>
	/// Один экземпляр T на сессию пользователя: Instance создает его при первом обращении в сессии и хранит в ней
	/// под именем типа. Вне запроса с сессией (нет HttpContext или сессии) - один экземпляр на приложение.
	/// </summary>
	public abstract class SessionSingleton<T> where T : class, new()
	{
		private static readonly object guard = new object();
		private static T applicationInstance;

		private static string SessionKey
		{
			get { return typeof(T).FullName; }
		}

		public static T Instance
		{
			get
			{
				HttpContext context = HttpContext.Current;
				HttpSessionState session = context != null ? context.Session : null;
				lock (guard)
				{
					if (session == null)
					{
						if (applicationInstance == null)
						{
							applicationInstance = new T();
						}
						return applicationInstance;
					}
					T instance = session[SessionKey] as T;
					if (instance == null)
					{
						instance = new T();
						session[SessionKey] = instance;
					}
					return instance;
				}
			}
		}
	}
}
