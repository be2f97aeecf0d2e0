using System;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Подписка сервиса сообщений кассы (MSGSUB): клиент сервиса (ClientId), подсистема вывода и набор
	/// сообщений, который клиент выдаёт в ней.
	/// </summary>
	[Serializable]
	public class MsgSub
	{
		private int id;
		private string name;
		private string clientId;
		private string clientName;
		private string subsystem;
		private MsgSubCond cond;
		private bool isDeleted;

		public MsgSub()
		{
		}

		public MsgSub(MsgSub sub)
		{
			id = sub.id;
			name = sub.name;
			clientId = sub.clientId;
			clientName = sub.clientName;
			subsystem = sub.subsystem;
			cond = sub.cond;
			isDeleted = sub.isDeleted;
		}

		public int Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }
		/// <summary>ClientId клиента сервиса как Guid.ToString().</summary>
		public string ClientId { get { return clientId; } set { clientId = value; } }
		/// <summary>Имя клиента (ClientName), если клиент найден; иначе его ClientId.</summary>
		public string ClientName { get { return string.IsNullOrEmpty(clientName) ? clientId : clientName; } set { clientName = value; } }
		public string Subsystem { get { return subsystem; } set { subsystem = value; } }
		public MsgSubCond Cond { get { return cond; } set { cond = value; } }
		public string CondName { get { return cond == null ? string.Empty : cond.Name; } }
		public bool IsDeleted { get { return isDeleted; } set { isDeleted = value; } }

		public override bool Equals(object obj)
		{
			MsgSub other = obj as MsgSub;
			return other != null && other.id == id;
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
