/*
 * Holds one warehouse record with its name and deleted flag. Copies serve edit windows, and
 * equality and hashing use only Id, so a reloaded warehouse matches the one that was selected;
 * ToString gives the name for lists.
 */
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
		private bool isDeleted;

		public Warehouse()
		{
		}

		public Warehouse(Warehouse warehouse)
		{
			id = warehouse.id;
			name = warehouse.name;
			isDeleted = warehouse.isDeleted;
		}

		public int Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }
		public bool IsDeleted { get { return isDeleted; } set { isDeleted = value; } }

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
