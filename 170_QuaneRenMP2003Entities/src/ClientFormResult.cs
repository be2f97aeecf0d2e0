/*
 * A client's filled form, keyed by area, system and result ID, that owns its list of answer items.
 * Items enter only through AddResultItem, which stamps each one with the form's three keys before
 * storing it, so every stored item carries the same keys as its form.
 */
using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Заполненная клиентом анкета, отправляемая на сервер.
	/// </summary>
	[Serializable]
	public class ClientFormResult
	{
		private List<ClientFormResultItems> resultItems = new List<ClientFormResultItems>();

		public ClientFormResult(int sareaID, int systemID, int clientFormResultID)
		{
			SAreaID = sareaID;
			SystemID = systemID;
			ClientFormResultID = clientFormResultID;
		}

		public int SAreaID { get; private set; }

		public int SystemID { get; private set; }

		public int ClientFormResultID { get; private set; }

		public int ClientID { get; set; }

		public int ClientFormID { get; set; }

		public DateTime FillTime { get; set; }

		public int ItemsCount
		{
			get { return resultItems.Count; }
		}

		public IEnumerable<ClientFormResultItems> ResultItems
		{
			get { return resultItems; }
		}

		/// <summary>
		/// Добавляет значение поля, проставляя ему ключи этой анкеты.
		/// </summary>
		public void AddResultItem(ClientFormResultItems item)
		{
			// Overwrites any keys the item already had; a null item throws NullReferenceException
			// here.
			item.SAreaID = SAreaID;
			item.SystemID = SystemID;
			item.ClientFormResultID = ClientFormResultID;
			resultItems.Add(item);
		}

		public void AddRangeResultItem(IEnumerable<ClientFormResultItems> items)
		{
			// A null sequence throws, and items added before a failing item stay in the list.
			foreach (ClientFormResultItems item in items)
			{
				AddResultItem(item);
			}
		}
	}
}
