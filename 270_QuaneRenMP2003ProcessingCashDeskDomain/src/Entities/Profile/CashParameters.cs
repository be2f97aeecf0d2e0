using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile
{
	/// <summary>
	/// Параметры онлайн-профиля кассы: числовые (CASHPROFILEPVG, CashPvg; 1 = да), строковые (CASHPROFILESPVG,
	/// CashSPvg) и двоичные (CashBPvg).
	/// </summary>
	[Serializable]
	public partial class CashParameters
	{
		private readonly Dictionary<CashPvg, int> pvg;
		private readonly Dictionary<CashSPvg, string> spvg;
		private readonly Dictionary<CashBPvg, byte[]> bpvg;

		public CashParameters(Dictionary<CashPvg, int> pvg, Dictionary<CashSPvg, string> spvg, Dictionary<CashBPvg, byte[]> bpvg)
		{
			this.pvg = pvg ?? new Dictionary<CashPvg, int>();
			this.spvg = spvg ?? new Dictionary<CashSPvg, string>();
			this.bpvg = bpvg ?? new Dictionary<CashBPvg, byte[]>();
		}

		/// <summary>
		/// Флаг: параметр задан и не равен нулю.
		/// </summary>
		public bool this[CashPvg key]
		{
			get
			{
				int value;
				return pvg.TryGetValue(key, out value) && value != 0;
			}
		}

		/// <summary>
		/// Строковый параметр; пустая строка, если он не задан.
		/// </summary>
		public string this[CashSPvg key]
		{
			get
			{
				string value;
				return spvg.TryGetValue(key, out value) && value != null ? value : string.Empty;
			}
		}

		/// <summary>
		/// Двоичный параметр; null, если он не задан.
		/// </summary>
		public byte[] this[CashBPvg key]
		{
			get
			{
				byte[] value;
				return bpvg.TryGetValue(key, out value) ? value : null;
			}
		}

		/// <summary>
		/// Числовой параметр; null, если он не задан.
		/// </summary>
		public int? GetIntParameter(CashPvg key)
		{
			int value;
			if (pvg.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}

		public bool Contains(CashPvg key)
		{
			return pvg.ContainsKey(key);
		}

		public bool Contains(CashSPvg key)
		{
			return spvg.ContainsKey(key);
		}
	}
}
