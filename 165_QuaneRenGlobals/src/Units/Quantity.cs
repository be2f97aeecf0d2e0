using System;

namespace QuaneRen.Globals.Units
{
	/// <summary>
	/// Количество товара.
	/// Штучные количества (Piece, Pack) хранятся в штуках, весовые и дробные (Weight, Partial) -
	/// в тысячных долях (граммы для веса): 1500 означает 1,5.
	/// </summary>
	[Serializable]
	[System.ComponentModel.TypeConverter(typeof(QuantityConverter))]
	public struct Quantity
	{
		#region Enums
		/// <summary>
		/// Тип количества. Каждое значение имеет несколько имён, под которыми его знают разные модули.
		/// </summary>
		public enum QuantityTypes
		{
			/// <summary>
			/// Весовой товар, количество в тысячных (граммах). Значение по умолчанию.
			/// </summary>
			Weight = 0,
			Weighted = Weight,
			Kg = Weight,
			Grams = Weight,
			FixWeight = Weight,
			FRACTIONAL = Weight,
			Quantitable = Weight,

			/// <summary>
			/// Штучный товар, количество в штуках.
			/// </summary>
			Piece = 1,
			Pieces = Piece,
			PIECE = Piece,
			Count = Piece,
			Item = Piece,
			Unit = Piece,
			Units = Piece,
			Ed = Piece,
			uT = Piece,
			qtInt = Piece,
			INTEGER = Piece,
			Amount = Piece,
			Quantity = Piece,
			PerUnit = Piece,
			UnitsByKg = 4,

			/// <summary>
			/// Дробный товар (с шагом, заданным PartialTypes), количество в тысячных.
			/// </summary>
			Partial = 2,
			SimpleFractionary = Partial,
			Adjusted = Partial,
			QUANTITY = Partial,
			Absolute = Partial,

			/// <summary>
			/// Штучный товар в упаковке (маркированный), количество в штуках.
			/// </summary>
			Pack = 3,
			ItemAmount = Pack,
			PieceMark = Pack
		}

		/// <summary>
		/// Шаг дробного количества (маска).
		/// </summary>
		public enum PartialTypes
		{
			/// <summary>
			/// Без дробления, шаг 1.
			/// </summary>
			None = 0,
			NONE = None,
			NO_PARTIAL = None,
			Integer = None,
			Irreducible = None,
			Piece = None,

			/// <summary>
			/// Шаг 0,5.
			/// </summary>
			Half = 1,
			Ml100 = Half,
			LITRES = Half,
			Gram = Half,
			Quantitable = Half,

			/// <summary>
			/// Шаг 0,25.
			/// </summary>
			Quarter = 2,
			Ml400 = Quarter,
			KILOGRAMS = Quarter,
			Microgram = Quarter,
			Adjusted = Quarter,

			/// <summary>
			/// Шаг 0,1.
			/// </summary>
			Tenth = 3,
			Liter = Tenth,
			METERS = Tenth,
			Decimal = Tenth
		}
		#endregion

		/// <summary>
		/// Во сколько раз хранимое значение дробного количества больше натурального.
		/// </summary>
		private const int FractionScale = 1000;

		private int amount;
		private QuantityTypes type;
		private PartialTypes partialType;

		#region Constructors
		/// <summary>
		/// Вес в граммах (так его отдают весы).
		/// </summary>
		public Quantity(uint weight)
			: this((int)weight, QuantityTypes.Weight, PartialTypes.None)
		{
		}

		/// <summary>
		/// Количество в хранимых единицах: штуки для штучного, тысячные для весового и дробного.
		/// </summary>
		/// <summary>
		/// Вес в килограммах; округляется до грамма.
		/// </summary>
		public Quantity(decimal weight)
			: this(weight, QuantityTypes.Weight, PartialTypes.None)
		{
		}

		public Quantity(int amount, QuantityTypes type)
			: this(amount, type, PartialTypes.None)
		{
		}

		public Quantity(uint amount, QuantityTypes type)
			: this((int)amount, type, PartialTypes.None)
		{
		}

		public Quantity(int amount, QuantityTypes type, PartialTypes partialType)
		{
			this.amount = amount;
			this.type = type;
			this.partialType = partialType;
		}

		public Quantity(uint amount, QuantityTypes type, PartialTypes partialType)
			: this((int)amount, type, partialType)
		{
		}

		/// <summary>
		/// Количество в натуральных единицах (штуки, килограммы): 1,5 кг весового товара хранится как 1500.
		/// Для штучного дробная часть округляется до целого, для весового и дробного - до тысячных.
		/// </summary>
		public Quantity(decimal value, QuantityTypes type)
			: this(value, type, PartialTypes.None)
		{
		}

		public Quantity(decimal value, QuantityTypes type, PartialTypes partialType)
		{
			this.type = type;
			this.partialType = partialType;
			this.amount = ToAmount(value, type);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Количество в хранимых единицах (штуки или тысячные).
		/// </summary>
		public int Amount
		{
			get { return amount; }
		}

		public QuantityTypes Type
		{
			get { return type; }
		}

		public PartialTypes PartialType
		{
			get { return partialType; }
		}

		/// <summary>
		/// Количество равно нулю.
		/// </summary>
		public bool IsEmpty
		{
			get { return amount == 0; }
		}

		/// <summary>
		/// Количество в натуральных единицах (штуки, килограммы).
		/// </summary>
		private decimal Value
		{
			get { return ToValue(amount, type); }
		}

		/// <summary>
		/// Краткое название единицы измерения.
		/// </summary>
		public string UnitName
		{
			get
			{
				switch (type)
				{
					case QuantityTypes.Weight:
						return "кг";
					case QuantityTypes.Pack:
						return "уп";
					default:
						return "шт";
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Хранит ли тип количество в тысячных долях.
		/// </summary>
		private static bool IsFractional(QuantityTypes type)
		{
			return type == QuantityTypes.Weight || type == QuantityTypes.Partial;
		}

		private static decimal ToValue(int amount, QuantityTypes type)
		{
			return IsFractional(type) ? (decimal)amount / FractionScale : amount;
		}

		private static int ToAmount(decimal value, QuantityTypes type)
		{
			if (IsFractional(type))
				value = value * FractionScale;
			return (int)Math.Round(value, 0, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Количество того же рода (тип и шаг), что и данное.
		/// </summary>
		public bool IsSimilar(Quantity quantity)
		{
			return type == quantity.type && partialType == quantity.partialType;
		}

		/// <summary>
		/// Переводит количество в другой тип, сохраняя натуральное значение
		/// (0,5 весового становится 1 штучным: штуки округляются до целого).
		/// </summary>
		public void ConvertType(QuantityTypes newType, PartialTypes newPartialType)
		{
			amount = ToAmount(Value, newType);
			type = newType;
			partialType = newPartialType;
		}

		/// <summary>
		/// Натуральное значение другого количества в хранимых единицах данного.
		/// </summary>
		private int AmountOf(Quantity quantity)
		{
			if (IsFractional(type) == IsFractional(quantity.type))
				return quantity.amount;
			return ToAmount(quantity.Value, type);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Quantity))
				return false;
			return this == (Quantity)obj;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		/// <summary>
		/// Количество в натуральных единицах: штуки целым числом, вес и дробное с тремя знаками.
		/// </summary>
		public override string ToString()
		{
			return IsFractional(type) ? Value.ToString("0.000") : amount.ToString();
		}

		/// <summary>
		/// Натуральное значение в заданном формате; стандартный формат без точности ("F", "N")
		/// получает три знака для веса и дробного и ни одного для штучного.
		/// </summary>
		public string ToString(string format)
		{
			if (format != null && format.Length == 1 && "FfNn".IndexOf(format[0]) >= 0)
				format = format + (IsFractional(type) ? "3" : "0");
			return Value.ToString(format);
		}
		#endregion

		#region Operators
		/// <summary>
		/// Сумма в типе левого операнда.
		/// </summary>
		public static Quantity operator +(Quantity a, Quantity b)
		{
			return new Quantity(a.amount + a.AmountOf(b), a.type, a.partialType);
		}

		/// <summary>
		/// Разность в типе левого операнда.
		/// </summary>
		public static Quantity operator -(Quantity a, Quantity b)
		{
			return new Quantity(a.amount - a.AmountOf(b), a.type, a.partialType);
		}

		/// <summary>
		/// Равенство натуральных значений.
		/// </summary>
		public static bool operator ==(Quantity a, Quantity b)
		{
			return a.Value == b.Value;
		}

		public static bool operator !=(Quantity a, Quantity b)
		{
			return !(a == b);
		}

		public static bool operator <(Quantity a, Quantity b)
		{
			return a.Value < b.Value;
		}

		public static bool operator >(Quantity a, Quantity b)
		{
			return a.Value > b.Value;
		}

		public static bool operator <=(Quantity a, Quantity b)
		{
			return a.Value <= b.Value;
		}

		public static bool operator >=(Quantity a, Quantity b)
		{
			return a.Value >= b.Value;
		}

		/// <summary>
		/// Стоимость количества по цене за единицу, округлённая до копейки.
		/// </summary>
		public static Money operator *(Quantity quantity, Money price)
		{
			return new Money(price.DecimalAmount * quantity.Value);
		}

		public static Money operator *(Money price, Quantity quantity)
		{
			return new Money(price.DecimalAmount * quantity.Value);
		}

		/// <summary>
		/// Цена единицы: сумма, делённая на количество, округлённая до копейки.
		/// </summary>
		public static Money operator /(Money sum, Quantity quantity)
		{
			return new Money(sum.DecimalAmount / quantity.Value);
		}
		#endregion
	}
}
