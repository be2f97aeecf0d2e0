using System;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Монитор для управления доступом к учетным документам.
	/// </summary>
	internal sealed class DocumentAccessManager : ObjectAccessManager<Guid>
	{
		#region Мультитоновый синглетон

		/// <summary>
		/// Only Instance creates the manager, lazily and under guard. All callers share one lock
		/// table of Guid document keys.
		/// </summary>
		private DocumentAccessManager() { }

		private static Object guard = new object();
		private static DocumentAccessManager accessManager = null;

		public static DocumentAccessManager Instance
		{
			get
			{
				lock (guard)
				{
					/// если монитор не существует, создаем его
					if (accessManager == null)
					{
						accessManager = new DocumentAccessManager();
					}

					return accessManager;
				}
			}
		}

		#endregion Мультитоновый синглетон
	}
}
