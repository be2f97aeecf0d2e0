using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Группа клиентов со своей скидкой и бонусом; они догружаются через IClientGroupLoader.
	/// </summary>
	[Serializable]
	public class ClientGroup
	{
		[NonSerialized]
		private IClientGroupLoader clientGroupLoader;
		private int? discID;
		private int? bonusID;

		public ClientGroup(int clientGroupID, int? discID, int? bonusID, IClientGroupLoader clientGroupLoader)
		{
			ClientGroupID = clientGroupID;
			this.discID = discID;
			this.bonusID = bonusID;
			this.clientGroupLoader = clientGroupLoader;
		}

		public int ClientGroupID { get; private set; }

		public string ClientGroupName { get; set; }

		public bool ClientGroupManual { get; set; }

		public int ClientGroupType { get; set; }

		public int? DiscID
		{
			get { return discID; }
		}

		public int? BonusID
		{
			get { return bonusID; }
		}

		/// <summary>
		/// Скидка группы; null, если у группы ее нет.
		/// </summary>
		public Disc Disc
		{
			get { return discID.HasValue && clientGroupLoader != null ? clientGroupLoader.GetDiscont(discID.Value) : null; }
		}

		/// <summary>
		/// Бонус группы; null, если у группы его нет.
		/// </summary>
		public Bonus Bonus
		{
			get { return bonusID.HasValue && clientGroupLoader != null ? clientGroupLoader.GetBonus(bonusID.Value) : null; }
		}
	}
}
