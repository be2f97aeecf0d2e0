using System;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Склад (WAREHOUSE).
	/// </summary>
	[Serializable]
	public class Warehouse
	{
		private int id;
		private string name;

		public int Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }

		public override bool Equals(object obj)
		{
			Warehouse other = obj as Warehouse;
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
