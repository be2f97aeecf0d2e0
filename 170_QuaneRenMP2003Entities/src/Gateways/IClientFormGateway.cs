using System;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Анкеты клиентов.
	/// </summary>
	public interface IClientFormGateway
	{
		/// <summary>
		/// Анкеты, действующие в торговой зоне на дату.
		/// </summary>
		ClientForm[] Load(int sareaID, DateTime date);
	}
}
