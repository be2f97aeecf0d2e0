using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>Анкета в окне анкет: срок действия, точки продаж, признак удаления, новые вопросы.</summary>
	public partial class ClientForm
	{
		private List<SareaInformation> sareas = new List<SareaInformation>();

		public bool IsDeleted { get; set; }

		/// <summary>Действует с (ACTIVEFROM); null — без начала.</summary>
		public DateTime? ActiveFrom { get; set; }

		/// <summary>Действует по (ACTIVETO); null — без конца.</summary>
		public DateTime? ActiveTo { get; set; }

		/// <summary>Порядковый номер анкеты (ORDERNUM): имя, которым его читает окно анкеты.</summary>
		public int OrderNum
		{
			get { return OrderNumber; }
			set { OrderNumber = value; }
		}

		/// <summary>Точки продаж анкеты (SAREACLNTFORM), если она показывается не везде (UseSArea).</summary>
		public List<SareaInformation> Sareas
		{
			get { return sareas; }
			set { sareas = value; }
		}

		/// <summary>Новый вопрос (ключ 0, до записи) с номером после последнего.</summary>
		public ClientFormItem GetNewItem()
		{
			int orderNum = 0;
			foreach (ClientFormItem item in ClientFormItems)
				orderNum = Math.Max(orderNum, item.OrderNumber);
			ClientFormItem newItem = new ClientFormItem();
			newItem.OrderNumber = orderNum + 1;
			newItem.Item = "";
			return newItem;
		}
	}

	public partial class ClientFormItem
	{
		/// <summary>Порядковый номер вопроса (ORDERNUM): имя, которым его читает окно вопроса.</summary>
		public int OrderNum
		{
			get { return OrderNumber; }
			set { OrderNumber = value; }
		}
	}

	/// <summary>Точка продаж (SAREA) в списках выбора.</summary>
	[Serializable]
	public class SareaInformation
	{
		public int SareaId { get; set; }
		public string SareaName { get; set; }

		/// <summary>Равны точки с одним кодом.</summary>
		public override bool Equals(object obj)
		{
			SareaInformation other = obj as SareaInformation;
			return other != null && other.SareaId == SareaId;
		}

		public override int GetHashCode()
		{
			return SareaId;
		}

		public override string ToString()
		{
			return SareaName;
		}
	}
}
