/*
 * Holds one SAM request parameter, an integer key and a string value, both set only through the
 * constructor. Because the properties have no setters, CloneTo writes the fields straight into an
 * existing object.
 */
using System;
using QuaneRen.MP2003.CommonUnits.EntityBase;

namespace QuaneRen.MP2003.Entities.RequestEntities
{
	/// <summary>
	/// Параметр запроса SAM: ключ и строковое значение.
	/// </summary>
	[Serializable]
	public class SAMRequestItem : IClonableTo<SAMRequestItem>
	{
		private int key;
		private string value;

		public SAMRequestItem()
		{
		}

		public SAMRequestItem(int key, string value)
		{
			this.key = key;
			this.value = value;
		}

		public int Key
		{
			get { return key; }
		}

		public string Value
		{
			get { return value; }
		}

		#region IClonableTo<SAMRequestItem> Members

		/// <summary>
		/// Copies both fields into an existing target and throws ArgumentNullException when the
		/// target is null.
		/// </summary>
		public void CloneTo(SAMRequestItem target)
		{
			if (target == null)
				throw new ArgumentNullException("target");

			target.key = key;
			target.value = value;
		}

		/// <summary>
		/// A null target gives false. Strings are compared by value, so two null values also count
		/// as equal.
		/// </summary>
		public bool EqualsByContent(SAMRequestItem target)
		{
			return target != null && target.key == key && target.value == value;
		}

		#endregion
	}
}
