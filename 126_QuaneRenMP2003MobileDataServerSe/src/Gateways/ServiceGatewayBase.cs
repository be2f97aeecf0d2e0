using System;
using QuaneRen.MP2003.Documents.Gateways;

namespace QuaneRen.MP2003.MobileDataServer.Service.Documents.Gateways
{
	/// <summary>
	/// Базовый класс для шлюза к БД.
	/// </summary>
	public class ServiceGatewayBase : IDisposable
	{
		/// <summary>
		/// Поставщик данных для загрузки и выгрузки бизнес объектов из БД.
		/// </summary>
		private DataProvider dataProvider;

		/// <summary>
		/// Признак того, что объект удален.
		/// </summary>
		private bool isDisposed;

		// ==================================================== Конструкторы =========
		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		protected ServiceGatewayBase()
		{
			// Each gateway opens its own connection at construction and holds it until Dispose, so
			// instances should be disposed promptly.
			dataProvider = new DataProvider();
			dataProvider.Connect( true );
		}

		/// <summary>
		/// Освобождает занятые ресурсы.
		/// </summary>
		public void Dispose()
		{
			// Repeated Dispose calls are no-ops, so the connection is closed at most once.
			if ( isDisposed )
				return;
			// The finally block marks the object disposed even if Disconnect throws, so later
			// calls fail in CheckDisposed instead of using a half-closed provider.
			try
			{
				if ( dataProvider != null )
					dataProvider.Disconnect();
			}
			finally
			{
				isDisposed = true;
			}
		}

		// ---------------------------------------------------------------- CheckDisposed() ---
		/// <summary>
		/// Проверяет, не удален ли объект. 
		/// В случае, если объект удален - выбрасывает исключение ObjectDisposedException.
		/// </summary>
		protected void CheckDisposed()
		{
			if ( isDisposed )
				throw new ObjectDisposedException( GetType().ToString() );
		}

		// ==================================================== Implementation =======

		/// <summary>
		/// Поставщик данных для загрузки и выгрузки бизнес объектов из БД.
		/// </summary>
		protected DataProvider DataProvider
		{
			get
			{
				return dataProvider;
			}
		}

		/// <summary>
		/// Определяет удален ли объект или пребывает в состоянии удаления.
		/// </summary>
		protected virtual bool IsDisposed
		{
			get
			{
				return isDisposed;
			}
		}
	}
}
