/*
 * Serializable client record whose group is loaded lazily through the IClientLoader passed to the
 * constructor. The group is fetched on the first read of ClientGroup and then cached. The loader
 * itself is not serialized, so a deserialized Client only has a group that was cached before
 * serialization.
 */
using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Клиент (запись таблицы CLNT). Группа клиента догружается через IClientLoader.
	/// </summary>
	[Serializable]
	public partial class Client
	{
		/// <summary>
		/// Not serialized, so it is null after deserialization, and ClientGroup then loads nothing.
		/// </summary>
		[NonSerialized]
		private IClientLoader clientLoader;
		private ClientGroup clientGroup;

		public Client(int clientID, int clientGroupID, IClientLoader clientLoader)
		{
			ClientID = clientID;
			ClientGroupID = clientGroupID;
			this.clientLoader = clientLoader;
		}

		public Client(int clientID, int clientGroupID, int? companyId, string clientName, DateTime? clientBirthday,
			bool locked, int updateNumber, string email, string phone, IClientLoader clientLoader)
			: this(clientID, clientGroupID, clientLoader)
		{
			CompanyId = companyId;
			ClientName = clientName;
			ClientBirthday = clientBirthday;
			Locked = locked;
			UpdateNumber = updateNumber;
			Email = email;
			Phone = phone;
		}

		public int ClientID { get; private set; }

		public int ClientGroupID { get; private set; }

		public int? CompanyId { get; set; }

		public string ClientName { get; set; }

		public DateTime? ClientBirthday { get; set; }

		public bool Locked { get; set; }

		public int UpdateNumber { get; set; }

		public string Email { get; set; }

		public string Phone { get; set; }

		/// <summary>
		/// Клиент создан, но еще не сохранен.
		/// </summary>
		public bool IsNew { get; set; }

		/// <summary>
		/// Группа клиента; без загрузчика - null.
		/// </summary>
		public ClientGroup ClientGroup
		{
			get
			{
				// A null result from the loader is not cached, so each later read asks the loader
				// again.
				if (clientGroup == null && clientLoader != null)
				{
					clientGroup = clientLoader.GetClientGroup(this);
				}
				return clientGroup;
			}
			set
			{
				clientGroup = value;
				// Keeps ClientGroupID in step with an assigned group. Assigning null clears the
				// cache but keeps the old ID, so the next read reloads the group.
				if (value != null)
				{
					ClientGroupID = value.ClientGroupID;
				}
			}
		}
	}
}
