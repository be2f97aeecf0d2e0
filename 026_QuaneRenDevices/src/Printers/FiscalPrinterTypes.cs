/*
 * Value types and exceptions shared by the fiscal printer code. PrinterTaxGrp is a tax group whose
 * fields only its constructor sets, compared by type, rate and set of taxes. PrinterPayment keeps
 * one Money sum per payment type plus a list of per-currency payment and change entries, and works
 * out totals from them on demand. PrinterOrderInfo and PrinterReceiptItem are serializable data
 * holders for an order and its lines. The other printer exceptions here derive from
 * FiscalPrinterException, so catching it also catches the lost connection, critical payment,
 * 24-hour session and corrupt packet cases.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using QuaneRen.Globals;
using QuaneRen.Globals.Units;

namespace QuaneRen.Devices.Printers
{
	#region PrinterTaxGrp
	public struct PrinterTaxGrp
	{
		private TaxType type;
		public TaxType Type { get { return type; } }
		/// <summary>
		/// Тип налога.
		/// </summary>
		public enum TaxType {
			/// <summary>
			/// Внутренний налог.
			/// </summary>
			InTaxType,
			/// <summary>
			/// Внешний налог.
			/// </summary>
			OverTaxType,
			/// <summary>
			/// Налог, включённый в цену (так его называют драйверы программной кассы 064 и 065).
			/// </summary>
			None = InTaxType,
			/// <summary>
			/// None and Profitable are aliases holding InTaxType's value, so they compare equal to
			/// it.
			/// </summary>
			Profitable = InTaxType
		}

		private Percent rate;
		/// <summary>
		/// Stored as given, not copied; Equals treats null and empty arrays as the same.
		/// </summary>
		private Percent[] taxes;

		public PrinterTaxGrp (TaxType type, Percent rate, Percent[] taxes)
		{
			this.type = type;
			this.rate = rate;
			this.taxes = taxes;
		}
		public Percent Rate { get { return rate; } }
		public Percent[] Taxes { get { return taxes; } }

		/// <summary>
		/// Equal when type and rate match, lengths match and every tax of this group is found by ==
		/// in the other, so order does not matter: {5%, 7%} equals {7%, 5%}.
		/// </summary>
		public bool Equals( PrinterTaxGrp obj )
		{
			if( !type.Equals( obj.type ) ) return false;
			if( !rate.Equals(obj.rate) ) return false;
			// Both lists null or empty means equal. If only this one is empty, the check below
			// fails and the result is false.
			if( taxes == null || taxes.Length == 0 ) {
				if( obj.taxes == null || obj.taxes.Length== 0 ) {
					return true;
				}
			}
			// One side null, or a length mismatch such as 2 taxes against 3, is unequal.
			if( obj.taxes == null || taxes == null || taxes.Length != obj.taxes.Length) return false;
			bool find = false;
			foreach( Percent t in taxes) {
				find = false;
				foreach( Percent t2 in obj.taxes) {
					if( t == t2 ) {
						find = true;
						break;
					}
				}
				if( !find )	return false;
			}
			return true;
		}
		public static bool operator== ( PrinterTaxGrp p1, PrinterTaxGrp p2 )
		{
			return p1.Equals(p2);
		}
		public static bool operator!= ( PrinterTaxGrp p1, PrinterTaxGrp p2 )
		{
			return !(p1 == p2);
		}
		public override bool Equals(object obj)
		{
			if (!(obj is PrinterTaxGrp)) return false;
			return Equals((PrinterTaxGrp)obj);
		}

		/// <summary>
		/// Uses only the rate, cast to int, so equal groups, which share a rate, always hash alike;
		/// groups that differ only in type or taxes collide.
		/// </summary>
		public override int GetHashCode()
		{
			return (int)rate.Amount;
		}
	}
	#endregion

	/// <summary>
	/// One currency entry: Sum is in the currency named by CurrencyId, and IsDeliverySum marks
	/// change given back rather than a payment taken.
	/// </summary>
	public struct CurrencyPayment
	{
		public int CurrencyId { get; set; }
		public bool IsDeliverySum { get; set; }
		public decimal Sum { get; set; }
		public PaymentType PaymentType { get; set; }
	}

	#region PrinterPayment
	[Serializable]
	public class PrinterPayment : ICloneable
	{
		/// <summary>
		/// One Money sum per payment type, each starting at zero and replaced, not added to, by
		/// SetSum.
		/// </summary>
		private Money _cashSum = new Money(0);
		private Money _cardSum = new Money(0);
		private Money _checkSum = new Money(0);
		private Money _creditSum = new Money(0);
		private Money _ext1Sum = new Money(0);
		private Money _ext2Sum = new Money(0);
		private Money _ext3Sum = new Money(0);

		/// <summary>
		/// Currency entries for both payments and change; this class only ever appends to the list.
		/// </summary>
		private List<CurrencyPayment> _currencyPayments = new List<CurrencyPayment>();

		/// <summary>
		/// Sets the Money sum for one of the seven listed payment types and ignores any other type;
		/// a currency entry is appended on every qualifying call. SetSum(100, Cash, 50, 2) sets the
		/// cash sum to 100 and adds a Cash entry of 50 in currency 2.
		/// </summary>
		public void SetSum(Money sum, PaymentType type, decimal currencySum = 0, int currencyId = -1)
        {
            // The defaults, currencySum 0 and currencyId -1, skip this block, so plain calls
            // record no currency entry.
            if (currencyId > 0 && decimal.Zero < currencySum)
            {
                _currencyPayments.Add(new CurrencyPayment()
                {
                    PaymentType = type,
                    Sum = currencySum,
                    CurrencyId = currencyId,
                    IsDeliverySum = false
                });
            }

			switch( type ) {
				case QuaneRen.Devices.Printers.PaymentType.Card: _cardSum = sum; break;
				case QuaneRen.Devices.Printers.PaymentType.Cash: _cashSum = sum; break;
				case QuaneRen.Devices.Printers.PaymentType.Check: _checkSum = sum; break;
				case QuaneRen.Devices.Printers.PaymentType.Credit: _creditSum = sum; break;
				case QuaneRen.Devices.Printers.PaymentType.Ext1: _ext1Sum = sum; break;
				case QuaneRen.Devices.Printers.PaymentType.Ext2: _ext2Sum = sum; break;
				case QuaneRen.Devices.Printers.PaymentType.Ext3: _ext3Sum = sum; break;
				default:{
					break;
				}
			}
		}

        /// <summary>
        /// True once any currency entry exists, change entries included.
        /// </summary>
        public bool IsMultyCurrencyPayment
        {
            get { return UseCurrencies.Length > 0; }
        }

        /// <summary>
        /// Change is recorded as a Cash entry flagged IsDeliverySum; zero or negative amounts and
        /// ids below 1 are dropped.
        /// </summary>
        public void SetCurrencyChangeSum(decimal changeSum, int currencyId)
        {
            if (currencyId > 0 && decimal.Zero < changeSum)
            {
                _currencyPayments.Add(new CurrencyPayment()
                {
                    PaymentType = PaymentType.Cash,
                    Sum = changeSum,
                    CurrencyId = currencyId,
                    IsDeliverySum = true
                });
            }
        }

        /// <summary>
        /// Adds up the change entries for the currency and returns 0 when there are none.
        /// </summary>
        public decimal GetCurrencyChangeSum(int currencyId)
        {

            decimal sum = 0;
            foreach (CurrencyPayment payment in _currencyPayments)
            {
                if (payment.IsDeliverySum && payment.PaymentType == PaymentType.Cash)
                {
                    if (payment.CurrencyId == currencyId)
                    {
                        sum += payment.Sum;
                    }
                }
            }

            return sum;
        }

        /// <summary>
        /// Returns the list itself, so a caller's changes to it show up in every sum below.
        /// </summary>
        public List<CurrencyPayment> CurrencyPayment
        {
            get { return _currencyPayments; }   
        }
        /// <summary>
        /// Collects the currency id of every entry, payments and change alike, and removes repeats
        /// with ListHelper.RemoveDuplicates: entries for ids 2, 3, 2 give two ids.
        /// </summary>
        public int[] UseCurrencies
        {
            get
            {
                List<int> currencies = new List<int>();
                foreach (CurrencyPayment payment in _currencyPayments)
                {
                    currencies.Add(payment.CurrencyId);
                }

                return ListHelper.RemoveDuplicates<int>(currencies).ToArray();
            }
        }

		/// <summary>
		/// Получает сумму платежа
		/// </summary>
		/// <param name="type">Тип оплаты</param>
		/// <returns>сумма оплаты</returns>
		public Money GetSum( PaymentType type )
		{
			switch( type ) {
				case QuaneRen.Devices.Printers.PaymentType.Card: return _cardSum;
				case QuaneRen.Devices.Printers.PaymentType.Cash: return _cashSum;
				case QuaneRen.Devices.Printers.PaymentType.Check: return _checkSum;
				case QuaneRen.Devices.Printers.PaymentType.Credit: return _creditSum;
				case QuaneRen.Devices.Printers.PaymentType.Ext1: return _ext1Sum;
				case QuaneRen.Devices.Printers.PaymentType.Ext2: return _ext2Sum;
				case QuaneRen.Devices.Printers.PaymentType.Ext3: return _ext3Sum;
				default: return new Money(0);
			}
		}

        /// <summary>
        /// Получает сумму валюты
        /// </summary>
        /// <param name="type">Тип оплаты</param>
        /// <returns>Сумма платежей в валюте</returns>
        public decimal GetCurrencySum(PaymentType type, int currencyId)
        {
            // Skips change entries and sums the rest that match both the type and the currency.
            decimal sum = 0;
            foreach (CurrencyPayment payment in _currencyPayments)
            {
                if (!payment.IsDeliverySum)
                {
                    if (payment.PaymentType == type)
                    {
                        if (payment.CurrencyId == currencyId)
                        {
                            sum += payment.Sum;
                        }
                    }
                }
            }
                
            return sum;
        }

        ///<summary>
        /// Сумма по всем платежам без сдачи
        ///</summary>
        public Money TotalSum {
            // Adds the seven Money sums with Money's + operator; currency entries play no part.
            get {
                return _cashSum + _cardSum + _checkSum + _creditSum + _ext1Sum + _ext2Sum + _ext3Sum;
			}
		}

        /// <summary>
        /// Полная сумма в разрезе валют
        /// </summary>
        public decimal GetTotalCurrencySum(int currencyId)
        {
            // Sums payment entries of the seven types for one currency; change entries, and
            // entries whose type is outside these seven, are left out.
            return GetCurrencySum(PaymentType.Cash, currencyId) +
                   GetCurrencySum(PaymentType.Card, currencyId) +
                   GetCurrencySum(PaymentType.Check, currencyId) +
                   GetCurrencySum(PaymentType.Credit, currencyId) +
                   GetCurrencySum(PaymentType.Ext1, currencyId) +
                   GetCurrencySum(PaymentType.Ext2, currencyId) +
                   GetCurrencySum(PaymentType.Ext3, currencyId);
        }

		/// <summary>
		/// Содержатся ли расширенные типы оплат в данной оплате
		/// </summary>
		public bool ContainsExtPayment {
			// Compares each extra sum with a new zero Money through Money's != operator.
			get { return _ext1Sum != new Money(0) || _ext2Sum != new Money(0) || _ext3Sum != new Money(0); }
		}

        #region ICloneable Members

        /// <summary>
        /// Builds a new instance field by field. The entry list is rebuilt, so later additions to
        /// the clone or to the original do not reach the other.
        /// </summary>
        public object Clone ()
        {
            PrinterPayment cloned = new PrinterPayment();
            cloned._cashSum = this._cashSum;
            cloned._cardSum = this._cardSum;
            cloned._checkSum = this._checkSum;
            cloned._creditSum = this._creditSum;

            cloned._ext1Sum = this._ext1Sum;
            cloned._ext2Sum = this._ext2Sum;
            cloned._ext3Sum = this._ext3Sum;
            
            // Replaces the list that the field initializer gave the new instance.
            cloned._currencyPayments = new List<CurrencyPayment>();
            foreach (var receiptPayment in this._currencyPayments)
                cloned._currencyPayments.Add(new CurrencyPayment()
                                                 {
                                                     PaymentType = receiptPayment.PaymentType,
                                                     Sum = receiptPayment.Sum,
                                                     IsDeliverySum = receiptPayment.IsDeliverySum,
                                                     CurrencyId = receiptPayment.CurrencyId,
                                                 });
            return cloned;
        }

	    #endregion
    }
	#endregion
	
	#region PrinterOrderInfo
	/// <summary>
	/// Items has no initializer and stays null until it is set.
	/// </summary>
	[Serializable]
	public class PrinterOrderInfo
	{
		#region Properties

		public string OrderNum { get; set; }

		public int PlaceNum { get; set; }

		public int TableNum { get; set; }

		public string Waiter { get; set; }

		public List<PrinterReceiptItem> Items { get; set; }
		#endregion
	}
	#endregion

	#region PrinterReceiptItem
	/// <summary>
	/// Serializable data for one receipt line; no property has a default, so the string properties
	/// start null.
	/// </summary>
	[Serializable]
	public class PrinterReceiptItem
	{
		#region Properties
		public int Id { get; set; }

		public int ArtCode { get; set; }

		public string ArtName { get; set; }

		public Money UnitPrice { get; set; }

		public Quantity Count { get; set; }

		public string UnitName { get; set; }

        /// <summary>
        /// Реальная цена артикула с учетом акций
        /// </summary>
		public Money Cost { get; set; }

		public string OfferName { get; set; }

		public Money Discount { get; set; }

		public Money RecDiscount { get; set; }

		public TaxGrp TaxGrp { get; set; }

		public int ArtNum { get; set; }
		
		public bool Cancelled { get; set; }

		public string BarCode { get; set; }

		public string PackName { get; set; }

        /// <summary>
        /// Тип артикула (негабарит)
        /// </summary>
		public ReceiptItemType ItemType { get; set; }
        /// <summary>
        /// GTIN код (для маркировки)
        /// </summary>
		public string Gtin { get; set; }
        /// <summary>
        /// Локальный код (для маркировки)
        /// </summary>
		public string LocalCode { get; set; }
        /// <summary>
        /// Si-код (для маркировки)
        /// </summary>
		public string Si { get; set; }
        /// <summary>
        /// УКЗ-код (для маркировки)
        /// </summary>
		public string Ukz { get; set; }

        /// <summary>
        /// Код отдела
        /// </summary>
        public int? DepartmenCode { get; set; }

        #endregion
    }
	#endregion

    #region Exceptions

    /// <summary>
    /// The parameterless constructor implicitly calls DeviceException's parameterless one.
    /// </summary>
    [Serializable]
    public class FiscalPrinterException : DeviceException
    {
        #region Constructors
        public FiscalPrinterException (SerializationInfo si, StreamingContext ctx)
            : base(si, ctx)
        { }

        public FiscalPrinterException ()
        { }

        public FiscalPrinterException (string message)
            : base(message)
        { }
        public FiscalPrinterException (string message, Exception innerException)
            : base(message, innerException)
        { }
        #endregion
    }

    /// <summary>
    /// Derives from FiscalPrinterException, so a handler for that type also catches it; the same
    /// holds for the three classes that follow.
    /// </summary>
    [Serializable]
    public class LostConnectException : FiscalPrinterException
    {
        #region Constructors
        public LostConnectException (SerializationInfo si, StreamingContext ctx)
            : base(si, ctx)
        { }

        public LostConnectException ()
        { }

        public LostConnectException (string message)
            : base(message)
        { }
        public LostConnectException (string message, Exception innerException)
            : base(message, innerException)
        { }
        #endregion
    }

    [Serializable]
    public class CriticalPaymentException : FiscalPrinterException
    {
        #region Constructors
        public CriticalPaymentException (SerializationInfo si, StreamingContext ctx)
            : base(si, ctx)
        { }

        public CriticalPaymentException()
        { }

        public CriticalPaymentException(string message)
            : base(message)
        { }
        public CriticalPaymentException(string message, Exception innerException)
            : base(message, innerException)
        { }
        #endregion
    }

    [Serializable]
    public class Session24HoursException : FiscalPrinterException
    {
        #region Constructors
        public Session24HoursException (SerializationInfo si, StreamingContext ctx)
            : base(si, ctx)
        { }

        public Session24HoursException()
        { }

        public Session24HoursException(string message)
            : base(message)
        { }
        public Session24HoursException(string message, Exception innerException)
            : base(message, innerException)
        { }
        #endregion
    }

    [Serializable]
    public class CorruptPacketException : FiscalPrinterException
    {
        #region Constructors
        public CorruptPacketException (SerializationInfo si, StreamingContext ctx)
            : base(si, ctx)
        { }

        public CorruptPacketException ()
        { }

        public CorruptPacketException (string message)
            : base(message)
        { }
        public CorruptPacketException (string message, Exception innerException)
            : base(message, innerException)
        { }
        #endregion
    } 
    #endregion
}
