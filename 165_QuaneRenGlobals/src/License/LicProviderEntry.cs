using System;
using System.Collections.Generic;

namespace QuaneRen.Globals.License
{
	/// <summary>
	/// Установленная лицензия одного провайдера (системы): срок действия и числовые
	/// параметры (число рабочих мест по типам подключений и т.п.).
	/// </summary>
	public sealed class LicProviderEntry
	{
		private readonly int systemID;
		private readonly DateTime expirationDate;
		private readonly bool isDateUnlimited;
		private readonly LicParameterCollection parameters = new LicParameterCollection();

		internal LicProviderEntry(int systemID, DateTime expirationDate, bool isDateUnlimited, IDictionary<int, int> paramValues)
		{
			this.systemID = systemID;
			this.expirationDate = expirationDate;
			this.isDateUnlimited = isDateUnlimited;
			foreach (KeyValuePair<int, int> pair in paramValues)
				parameters.Add(pair.Key, pair.Value);
		}

		/// <summary>Система (провайдер), для которой выдана лицензия.</summary>
		public int SystemID
		{
			get { return systemID; }
		}

		/// <summary>Последний день действия лицензии (не учитывается при IsDateUnlimited).</summary>
		public DateTime ExpirationDate
		{
			get { return expirationDate; }
		}

		/// <summary>Лицензия бессрочная.</summary>
		public bool IsDateUnlimited
		{
			get { return isDateUnlimited; }
		}

		/// <summary>Параметры лицензии по ключу.</summary>
		public LicParameterCollection Parameters
		{
			get { return parameters; }
		}
	}
}
