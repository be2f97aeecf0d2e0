using System;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Дисконтная карта клиента (DCARD) в окне клиента: пустой Id — карта ещё не сохранена.
	/// </summary>
	[Serializable]
	public class DCard
	{
		public string Id { get; set; }
		public string Code { get; set; }
		public string Name { get; set; }
		public string PinCode { get; set; }
		public bool IsPayment { get; set; }
		public bool IsLock { get; set; }
		public int ClntId { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
