using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.Entities
{
	public partial class Client
	{
		/// <summary>
		/// Тип группы клиента (CLNTGRP.CLNTGRPTYPE); без группы - 0.
		/// </summary>
		public ClientGrpType ClientTypeValue
		{
			get { return (ClientGrpType)(ClientGroup != null ? ClientGroup.ClientGroupType : 0); }
		}
	}
}
