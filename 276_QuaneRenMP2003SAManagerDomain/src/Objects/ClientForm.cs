using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Анкета клиента (CLNTFORM) с вопросами (CLNTFORMITEMS) и ответами клиента.
	/// </summary>
	[Serializable]
	public partial class ClientForm
	{
		private List<ClientFormItem> clientFormItems = new List<ClientFormItem>();

		public int Id { get; set; }
		public string Name { get; set; }
		public int OrderNumber { get; set; }
		public bool UseSArea { get; set; }

		public List<ClientFormItem> ClientFormItems
		{
			get { return clientFormItems; }
			set { clientFormItems = value; }
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>Вопрос анкеты и ответ клиента на него.</summary>
	[Serializable]
	public partial class ClientFormItem
	{
		public int Id { get; set; }
		public int OrderNumber { get; set; }
		public string Item { get; set; }
		public bool IsRequired { get; set; }
		public ClientFormItemResult Result { get; set; }

		/// <summary>Ответ клиента; без ответа — null.</summary>
		public string ResultValue
		{
			get { return Result == null ? null : Result.Value; }
			set
			{
				if (Result == null)
					Result = new ClientFormItemResult();
				Result.Value = value;
			}
		}
	}

	/// <summary>Ответ клиента на вопрос анкеты (CLNTFORMRESULTITEMS).</summary>
	[Serializable]
	public class ClientFormItemResult
	{
		public string Value { get; set; }
		public DateTime? FillTime { get; set; }
	}
}
