using System;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Клуб лояльности (LOYALTYCLUB).
	/// </summary>
	[Serializable]
	public class LoyaltyClub
	{
		private int id;
		private string name;

		public int Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }

		public override bool Equals(object obj)
		{
			LoyaltyClub other = obj as LoyaltyClub;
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
