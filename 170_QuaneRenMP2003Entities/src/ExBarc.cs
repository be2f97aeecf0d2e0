/*
 * Serializable extra barcode of a pack: a fixed ID, the owning PackId, and the barcode text and
 * its type as strings.
 */
using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Дополнительный штрихкод упаковки.
	/// </summary>
	[Serializable]
	public class ExBarc
	{
		public ExBarc(int exBarcID)
		{
			ExBarcID = exBarcID;
		}

		public int ExBarcID { get; private set; }

		public int PackId { get; set; }

		public string ExBarcBody { get; set; }

		public string ExBarcType { get; set; }
	}
}
