/*
 * Pairs a document pack with a quantity, an optional price and a price type that defaults to
 * PriceVAT. Equality, the == and != operators and hashing all follow the pack alone, while
 * quantity and price stay mutable.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Wrappers
{
	/// <summary>
	/// Пак + Количество + Цена
	/// </summary>
	internal class PackWrapper
	{

		private Pack pack;
		private Quantity quantity;
		private Money? price = null;
		private PriceType priceType = PriceType.PriceVAT;

		public PackWrapper(Pack pack)
		{
			this.pack = pack;
			// Starting at zero with the pack's type and mask fixes the kind of quantity the
			// PackQuantity setter will accept.
			quantity = new Quantity(0, pack.PackDType, pack.QuantMask);
		}

		public override bool Equals(object obj)
		{
			if(obj == null)
			{
				return false;
			}
			if(GetType() != obj.GetType())
			{
				return false;
			}

			PackWrapper x = (PackWrapper)obj;

			// Quantity, price and price type are ignored, so two wrappers of the same pack with
			// different amounts are equal.
			if(Pack != x.Pack)
			{
				return false;
			}

			return true;
		}

		public static bool operator==(PackWrapper obj1, PackWrapper obj2)
		{
			// Object.Equals gives true for two nulls and false when only one is null; otherwise it
			// calls the overridden Equals.
			return Object.Equals(obj1, obj2);
		}

		public static bool operator!=(PackWrapper obj1, PackWrapper obj2)
		{
			return !(obj1 == obj2);
		}

		public override int GetHashCode()
		{
			return Pack.GetHashCode();
		}

		public Pack Pack
		{
			get { return this.pack; }
		}

		public Quantity PackQuantity
		{
			get { return this.quantity; }
			set
			{
				// A value that is not similar to the current quantity is rejected, so the kind set
				// in the constructor is kept.
				if(!this.quantity.IsSimilar(value))
				{
					throw new ArgumentException(CultureStrings.InvalidQuantityType);
				}

				this.quantity = value;
			}
		}

		public Money? Price
		{
			get { return price; }
			set { price = value; }
		}

		public PriceType PriceType
		{
			get { return priceType; }
			set { priceType = value; }
		}

		public string ArtName
		{
			get { return this.pack.Art.ArtAnyName; }
		}

		public string PackName
		{
			get { return this.pack.PackName; }
		}

		public String UnitName
		{
			get { return this.pack.Unit.UnitName; }
		}
	}
}
