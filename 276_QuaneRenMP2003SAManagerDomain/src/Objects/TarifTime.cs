/*
 * Holds a tariff time: a name plus a start and an end within the day, as HH:mm text. Copies serve
 * edit windows, equality uses only Id, and a new record covers the whole day.
 */
using System;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Тарифное время (TRFTIME): название, начало и конец в течение суток (ЧЧ:мм).
	/// </summary>
	[Serializable]
	public class TarifTime
	{
		private int id;
		private string name;
		/// <summary>
		/// Both strings are stored as given; nothing here checks the format or that the start comes
		/// before the end.
		/// </summary>
		private string begin = "00:00";
		private string end = "23:59";
		private bool isDeleted;

		public TarifTime()
		{
		}

		public TarifTime(TarifTime tarifTime)
		{
			id = tarifTime.id;
			name = tarifTime.name;
			begin = tarifTime.begin;
			end = tarifTime.end;
			isDeleted = tarifTime.isDeleted;
		}

		public int Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }
		public string Begin { get { return begin; } set { begin = value; } }
		public string End { get { return end; } set { end = value; } }
		public bool IsDeleted { get { return isDeleted; } set { isDeleted = value; } }

		public override bool Equals(object obj)
		{
			TarifTime other = obj as TarifTime;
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
