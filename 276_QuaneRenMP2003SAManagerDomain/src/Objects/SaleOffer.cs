using System;
using QuaneRen.MP2003.DataControls.SqlServer.DiscountHandling;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>Скидки продаж (SALEOFFER): скидка редактора скидок, поля как у DISCOFFER.</summary>
	[Serializable]
	public class SaleOffer : DiscountObject
	{
		public SaleOffer() { }
		public SaleOffer(SaleOffer source) : base(source) { }
		protected override bool IsBonus { get { return false; } }
		public override DiscValueTypeInfo[] ValueTypes { get { return DiscountValueTypes; } }
	}
}
