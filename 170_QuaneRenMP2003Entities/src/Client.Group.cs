namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Группа, которую модуль скидок (031 IntegralDiscount) назначил клиенту сам, по карте.
	/// </summary>
	public partial class Client
	{
		/// <summary>Группу клиента надо перечитать по ClientGroupId (модуль скидок задал её сам).</summary>
		public bool IsReloadGroup { get; set; }
	}
}
