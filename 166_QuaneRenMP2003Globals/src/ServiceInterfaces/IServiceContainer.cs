using System;

namespace QuaneRen.MP2003.Globals.ServiceInterfaces
{
	/// <summary>
	/// Контейнер общих сервисов, который хост (сервер мобильных данных) передаёт плагинам.
	/// Сервис регистрируется под типом своего интерфейса и по нему же выдаётся.
	/// </summary>
	public interface IServiceContainer
	{
		/// <summary>
		/// Регистрирует сервис под типом serviceType. Повторная регистрация того же типа заменяет
		/// прежний экземпляр.
		/// </summary>
		void RegisterService(Type serviceType, object service);

		/// <summary>
		/// Возвращает сервис, зарегистрированный под типом T, или null, если такого нет.
		/// </summary>
		T GetService<T>();

		/// <summary>
		/// Зарегистрирован ли сервис под типом serviceType.
		/// </summary>
		bool Contains(Type serviceType);
	}
}
