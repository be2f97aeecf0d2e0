using System;
using System.Drawing;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain
{
	/// <summary>
	/// Услуга для продажи с экрана: код артикула, название, картинка и цена по уровню цен области.
	/// </summary>
	[Serializable]
	public class ArtInfo
	{
		private readonly int artCode;
		private readonly string name;
		[NonSerialized]
		private readonly Image picture;
		private readonly Money price;

		public ArtInfo(int artCode, string name, Image picture, Money price)
		{
			this.artCode = artCode;
			this.name = name ?? string.Empty;
			this.picture = picture;
			this.price = price;
		}

		public int ArtCode
		{
			get { return artCode; }
		}

		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Картинка услуги; null, если её нет.
		/// </summary>
		public Image Picture
		{
			get { return picture; }
		}

		public Money Price
		{
			get { return price; }
		}

		public override string ToString()
		{
			return name;
		}
	}
}
