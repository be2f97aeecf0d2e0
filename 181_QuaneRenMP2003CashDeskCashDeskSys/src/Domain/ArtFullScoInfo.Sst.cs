/*
 * Decodes ArtImageArray into a new Image on every read. Null or empty bytes, or bytes that
 * Image.FromStream rejects with ArgumentException, give null.
 */
using System;
using System.Drawing;
using System.IO;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class ArtFullScoInfo
	{
		/// <summary>Картинка товара из ArtImageArray (нет или не картинка - null).</summary>
		public Image ArtImage
		{
			get
			{
				if (ArtImageArray == null || ArtImageArray.Length == 0)
				{
					return null;
				}
				try
				{
					return Image.FromStream(new MemoryStream(ArtImageArray));
				}
				catch (ArgumentException)
				{
					return null;
				}
			}
		}
	}
}
