/*
 * Defines the concrete document kinds: goods documents built on GoodDocument and cash orders built
 * on Document. Every field beyond the base is kept as a typed header entry, read through
 * GetHeader, GetHeaderInt or GetHeaderDate and written through SetHeader. Each kind has an
 * internal constructor and a static Create that passes its DocumentType and then calls InitNew.
 * Create overloads that take another document link it as ParentDocument and copy SArea, warehouse,
 * counterparty and the known item lines. Reference properties store only an id and resolve it with
 * Find against the document's Session on every read, so nothing is cached between reads.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Documents.Services;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Ошибка работы с документом.
	/// </summary>
	[Serializable]
	public class DocumentException : MPException
	{
		public DocumentException()
		{
		}

		public DocumentException(string message) : base(message)
		{
		}

		public DocumentException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Protected serialization constructor that rebuilds the exception from SerializationInfo;
		/// a [Serializable] exception needs it to be deserialized.
		/// </summary>
		protected DocumentException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

	/// <summary>
	/// Приходная накладная: товар от поставщика на склад.
	/// </summary>
	[Serializable]
	public class Invoice : GoodDocument, ITaskProvider
	{
		/// <summary>
		/// Internal, so code outside this assembly gets invoices only through Create, which also
		/// runs InitNew.
		/// </summary>
		internal Invoice(Session session, DocumentType docType) : base(session, docType)
		{
		}

		/// <summary>
		/// Explicit implementation: task code reaches the invoice as a plain Document through
		/// ITaskProvider, and the member does not appear on the class's public surface.
		/// </summary>
		Document ITaskProvider.Document
		{
			get { return this; }
		}

		/// <summary>
		/// Runs the base checks first, so the base's missing-field captions come before the
		/// supplier caption in the list.
		/// </summary>
		protected override void CheckRequiredFields(System.Collections.Generic.List<string> missing)
		{
			base.CheckRequiredFields(missing);
			// Checks the raw header id, not the Supplier property, so no lookup runs; a stored id
			// counts as filled even if Find would return null.
			if (GetHeaderInt(DocumentHeaderKey.Company) == null)
				missing.Add(CultureStrings.FieldSupplier);
		}

		public static Invoice Create(Session session)
		{
			// InitNew must run before callers set any fields, so the new document's defaults
			// cannot overwrite values that a Create overload copies in afterwards.
			Invoice invoice = new Invoice(session, DocumentType.Invoice);
			invoice.InitNew();
			return invoice;
		}

		/// <summary>Приход по заказу поставщику: поставщик, склад и позиции заказа.</summary>
		public static Invoice Create(Session session, DeliveryOrder deliveryOrder)
		{
			// Goes through the plain Create first, so InitNew has already run when the order's
			// values are copied over the defaults.
			Invoice invoice = Create(session);
			// The DeliveryOrder and DeliveryOrderNumber properties read this link back.
			invoice.ParentDocument = deliveryOrder;
			invoice.SArea = deliveryOrder.SArea;
			invoice.Supplier = deliveryOrder.Supplier;
			invoice.Warehouse = deliveryOrder.Warehouse;
			// Заказ, загруженный без позиций (126 берёт его так), отдаёт позиции из базы.
			GoodDocument source = deliveryOrder.DocumentItems.Count == 0 && deliveryOrder.DocID != 0
				? (GoodDocument)Load(deliveryOrder.DocID, true, session) : deliveryOrder;
			// Lines come from the reloaded order when the passed order has none in memory;
			// otherwise they come from the passed instance.
			foreach (GoodItem item in source.DocumentItems)
			{
				// Unknown lines are skipped, so an order with three lines, one of them IsUnknown,
				// yields an invoice with two.
				if (item.IsUnknown)
					continue;
				// CreateDocumentItem adds a new line for the same pack. Only quantity, price with
				// VAT and discount are copied; every other item field keeps the new line's
				// defaults.
				GoodItem copy = invoice.CreateDocumentItem(item.Pack);
				copy.PackQuantity = item.PackQuantity;
				copy.PriceVAT = item.PriceVAT;
				copy.Discount = item.Discount;
			}
			return invoice;
		}

		/// <summary>Поставщик.</summary>
		public Company Supplier
		{
			get
			{
				int? id = GetHeaderInt(DocumentHeaderKey.Company);
				// Returns null when no id is stored; otherwise the company is looked up anew in
				// the session on each read.
				return id.HasValue ? Company.Find(id.Value, Session) : null;
			}
			// Assigning null stores a null id, which clears the supplier, and CheckRequiredFields
			// then reports it as missing.
			set { SetHeader(DocumentHeaderKey.Company, value == null ? (int?)null : value.CompanyID); }
		}

		/// <summary>Номер документа поставщика.</summary>
		public string SupplierDocNumber
		{
			get { return GetHeader(DocumentHeaderKey.SupplierDocNum); }
			set { SetHeader(DocumentHeaderKey.SupplierDocNum, value); }
		}

		/// <summary>Дата документа поставщика; null, если не задана.</summary>
		public DateTime? SupplierDocDate
		{
			get { return GetHeaderDate(DocumentHeaderKey.SupplierDocDate); }
			set { SetHeader(DocumentHeaderKey.SupplierDocDate, value); }
		}

		/// <summary>Заказ поставщику, по которому пришёл товар; null, если его нет.</summary>
		public DeliveryOrder DeliveryOrder
		{
			// The as-cast returns null when the parent is absent or is a document of another kind.
			get { return ParentDocument as DeliveryOrder; }
		}

		public string DeliveryOrderNumber
		{
			// Returns an empty string instead of null, so callers can show it directly.
			get { return DeliveryOrder == null ? "" : DeliveryOrder.DocNumber; }
		}
	}

	/// <summary>
	/// Заказ поставщику (и заказ на услуги).
	/// </summary>
	[Serializable]
	public class DeliveryOrder : GoodDocument
	{
		internal DeliveryOrder(Session session, DocumentType docType) : base(session, docType)
		{
		}

		public static DeliveryOrder Create(Session session)
		{
			// Always created with DocumentType.DeliveryOrder, whatever other types the constructor
			// can take.
			DeliveryOrder document = new DeliveryOrder(session, DocumentType.DeliveryOrder);
			document.InitNew();
			return document;
		}

		public Company Supplier
		{
			get
			{
				int? id = GetHeaderInt(DocumentHeaderKey.Company);
				// Same header key as Invoice.Supplier, which is what lets the Invoice Create
				// overload copy the supplier across unchanged.
				return id.HasValue ? Company.Find(id.Value, Session) : null;
			}
			set { SetHeader(DocumentHeaderKey.Company, value == null ? (int?)null : value.CompanyID); }
		}

		public DateTime? DeliveryDate
		{
			// Null when the header holds no date.
			get { return GetHeaderDate(DocumentHeaderKey.DeliveryDate); }
			set { SetHeader(DocumentHeaderKey.DeliveryDate, value); }
		}
	}

	/// <summary>
	/// Инвентаризация (и списание по ней): количество против ожидаемого остатка.
	/// </summary>
	[Serializable]
	public class Inventory : GoodDocument, ITaskProvider
	{
		internal Inventory(Session session, DocumentType docType) : base(session, docType)
		{
		}

		Document ITaskProvider.Document
		{
			get { return this; }
		}

		/// <summary>
		/// The commission members are plain strings in the header with no link to user records.
		/// </summary>
		public string ChairmanFullName
		{
			get { return GetHeader(DocumentHeaderKey.ChairmanFullName); }
			set { SetHeader(DocumentHeaderKey.ChairmanFullName, value); }
		}

		public string FirstMemeberFullName
		{
			get { return GetHeader(DocumentHeaderKey.FirstMemberFullName); }
			set { SetHeader(DocumentHeaderKey.FirstMemberFullName, value); }
		}

		public string SecondMemeberFullName
		{
			get { return GetHeader(DocumentHeaderKey.SecondMemberFullName); }
			set { SetHeader(DocumentHeaderKey.SecondMemberFullName, value); }
		}

		public string ThirdMemeberFullName
		{
			get { return GetHeader(DocumentHeaderKey.ThirdMemberFullName); }
			set { SetHeader(DocumentHeaderKey.ThirdMemberFullName, value); }
		}

		public static Inventory Create(Session session)
		{
			Inventory document = new Inventory(session, DocumentType.Inventory);
			document.InitNew();
			return document;
		}
	}

	/// <summary>
	/// Акт списания.
	/// </summary>
	[Serializable]
	public class DiscardingCertificate : GoodDocument
	{
		internal DiscardingCertificate(Session session, DocumentType docType) : base(session, docType)
		{
		}

		public static DiscardingCertificate Create(Session session)
		{
			// Adds no header fields of its own; everything comes from GoodDocument.
			DiscardingCertificate document = new DiscardingCertificate(session, DocumentType.DiscardingCertificate);
			document.InitNew();
			return document;
		}
	}

	/// <summary>
	/// Расходная накладная: товар со склада получателю.
	/// </summary>
	[Serializable]
	public class Expenditure : GoodDocument, ITaskProvider
	{
		internal Expenditure(Session session, DocumentType docType) : base(session, docType)
		{
		}

		Document ITaskProvider.Document
		{
			get { return this; }
		}

		/// <summary>Счёт, по которому выписана накладная; null, если его нет.</summary>
		public Bill Bill
		{
			// Null when there is no parent or the parent is not a Bill.
			get { return ParentDocument as Bill; }
		}

		public string BillNumber
		{
			// Reads the bill's own BillNumber header, not its DocNumber as the other number
			// properties here do.
			get { return Bill == null ? "" : Bill.BillNumber; }
		}

		public static Expenditure Create(Session session)
		{
			Expenditure document = new Expenditure(session, DocumentType.Expenditure);
			document.InitNew();
			return document;
		}

		/// <summary>Расходная накладная по счёту: его точка, склад, контрагент и позиции.</summary>
		public static Expenditure Create(Session session, Bill bill)
		{
			// Copies the bill's SArea, warehouse and counterparty, then its known lines; the Bill
			// property reads the link back as the parent.
			Expenditure document = Create(session);
			document.ParentDocument = bill;
			document.SArea = bill.SArea;
			document.Warehouse = bill.Warehouse;
			document.Company = bill.Company;
			foreach (GoodItem item in bill.DocumentItems)
			{
				if (item.IsUnknown)
					continue;
				GoodItem copy = document.CreateDocumentItem(item.Pack);
				copy.PackQuantity = item.PackQuantity;
				copy.PriceVAT = item.PriceVAT;
				copy.Discount = item.Discount;
			}
			return document;
		}

		/// <summary>Получатель.</summary>
		public Company Company
		{
			get
			{
				int? id = GetHeaderInt(DocumentHeaderKey.Company);
				// Company.Find binds to the static method of the Company type even though this
				// property has the same name.
				return id.HasValue ? Company.Find(id.Value, Session) : null;
			}
			set { SetHeader(DocumentHeaderKey.Company, value == null ? (int?)null : value.CompanyID); }
		}
	}

	/// <summary>
	/// Возврат (по расходной накладной, либо приходу).
	/// </summary>
	[Serializable]
	public class ExpenditureRefund : GoodDocument, ITaskProvider
	{
		internal ExpenditureRefund(Session session, DocumentType docType) : base(session, docType)
		{
		}

		Document ITaskProvider.Document
		{
			get { return this; }
		}

		/// <summary>Приход, по которому возврат; null, если его нет.</summary>
		public Invoice Invoice
		{
			// Null unless the parent is an Invoice.
			get { return ParentDocument as Invoice; }
		}

		public string InvoiceNumber
		{
			get { return Invoice == null ? "" : Invoice.DocNumber; }
		}

		/// <summary>Контрагент.</summary>
		public Company Company
		{
			get
			{
				int? id = GetHeaderInt(DocumentHeaderKey.Company);
				return id.HasValue ? Company.Find(id.Value, Session) : null;
			}
			set { SetHeader(DocumentHeaderKey.Company, value == null ? (int?)null : value.CompanyID); }
		}

		public string WarrantNumber
		{
			get { return GetHeader(DocumentHeaderKey.WarrantNum); }
			set { SetHeader(DocumentHeaderKey.WarrantNum, value); }
		}

		public DateTime? WarrantDate
		{
			get { return GetHeaderDate(DocumentHeaderKey.WarrantDate); }
			set { SetHeader(DocumentHeaderKey.WarrantDate, value); }
		}

		public string WarrantRecipient
		{
			get { return GetHeader(DocumentHeaderKey.WarrantRecipient); }
			set { SetHeader(DocumentHeaderKey.WarrantRecipient, value); }
		}

		/// <summary>
		/// Итог с НДС расходится с итогом по ожидаемым количествам (по тем же ценам и скидкам);
		/// без ожидаемых количеств расхождения нет.
		/// </summary>
		public bool HasSumTotalVATDifference
		{
			// Adds up price with VAT times expected quantity, minus discount, over all lines and
			// compares the result with SumTotalVAT.
			get
			{
				QuaneRen.Globals.Units.Money expected = new QuaneRen.Globals.Units.Money(0L);
				bool hasExpected = false;
				foreach (GoodItem item in DocumentItems)
				{
					// An item with zero expected quantity does not set hasExpected, but its
					// discount is still subtracted. For example, price 100, expected 2, discount
					// 10 gives 190; a second line with expected 0 and discount 5 brings the total
					// to 185.
					if (item.PackExpectedQuantity.Amount != 0)
						hasExpected = true;
					expected += item.PriceVAT * item.PackExpectedQuantity - item.Discount;
				}
				// If no line has an expected quantity the result is false, even when the summed
				// total differs from SumTotalVAT.
				return hasExpected && expected != SumTotalVAT;
			}
		}

		public static ExpenditureRefund Create(Session session)
		{
			ExpenditureRefund document = new ExpenditureRefund(session, DocumentType.ExpenditureRefund);
			document.InitNew();
			return document;
		}

		/// <summary>Возврат поставщику по приходу: поставщик, точка и склад прихода.</summary>
		public static ExpenditureRefund Create(Session session, Invoice invoice)
		{
			// A refund against an invoice copies the invoice's SArea, warehouse and supplier but
			// no lines, so the returned quantities are entered separately.
			ExpenditureRefund document = Create(session);
			document.ParentDocument = invoice;
			document.SArea = invoice.SArea;
			document.Warehouse = invoice.Warehouse;
			Company supplier = invoice.Supplier;
			// Writes the Company header directly, which stores the same id the Company setter
			// would.
			document.SetHeader(DocumentHeaderKey.Company, supplier == null ? (int?)null : supplier.CompanyID);
			return document;
		}
	}

	/// <summary>
	/// Счёт (к оплате или оплаченный).
	/// </summary>
	[Serializable]
	public abstract class Bill : GoodDocument
	{
		/// <summary>
		/// Abstract: only BillToPay and BillPaid are created, each through its own Create.
		/// </summary>
		protected Bill(Session session, DocumentType docType) : base(session, docType)
		{
		}

		public string BillNumber
		{
			// A header value separate from DocNumber. Expenditure.BillNumber shows this value.
			get { return GetHeader(DocumentHeaderKey.BillNum); }
			set { SetHeader(DocumentHeaderKey.BillNum, value); }
		}

		/// <summary>Контрагент.</summary>
		public Company Company
		{
			get
			{
				int? id = GetHeaderInt(DocumentHeaderKey.Company);
				return id.HasValue ? Company.Find(id.Value, Session) : null;
			}
			set { SetHeader(DocumentHeaderKey.Company, value == null ? (int?)null : value.CompanyID); }
		}
	}

	[Serializable]
	public class BillToPay : Bill, ITaskProvider
	{
		internal BillToPay(Session session, DocumentType docType) : base(session, docType)
		{
		}

		Document ITaskProvider.Document
		{
			get { return this; }
		}

		/// <summary>Расходная накладная, по которой выписан счёт; null, если её нет.</summary>
		public Expenditure Expenditure
		{
			// Null unless the parent is an Expenditure.
			get { return ParentDocument as Expenditure; }
		}

		public string ExpenditureNumber
		{
			get { return Expenditure == null ? "" : Expenditure.DocNumber; }
		}

		public static BillToPay Create(Session session)
		{
			BillToPay document = new BillToPay(session, DocumentType.BillToPay);
			document.InitNew();
			return document;
		}

		/// <summary>Счёт по расходной накладной: её точка, склад и позиции.</summary>
		public static BillToPay Create(Session session, Expenditure expenditure)
		{
			// Copies SArea, warehouse and known lines from the expenditure; the counterparty is
			// not copied here, so the bill's Company stays as InitNew left it.
			BillToPay document = Create(session);
			document.ParentDocument = expenditure;
			document.SArea = expenditure.SArea;
			document.Warehouse = expenditure.Warehouse;
			foreach (GoodItem item in expenditure.DocumentItems)
			{
				if (item.IsUnknown)
					continue;
				GoodItem copy = document.CreateDocumentItem(item.Pack);
				copy.PackQuantity = item.PackQuantity;
				copy.PriceVAT = item.PriceVAT;
				copy.Discount = item.Discount;
			}
			return document;
		}
	}

	[Serializable]
	public class BillPaid : Bill
	{
		internal BillPaid(Session session, DocumentType docType) : base(session, docType)
		{
		}

		public static BillPaid Create(Session session)
		{
			BillPaid document = new BillPaid(session, DocumentType.BillPaid);
			document.InitNew();
			return document;
		}
	}

	/// <summary>
	/// Налоговая накладная.
	/// </summary>
	[Serializable]
	public class TaxBill : GoodDocument
	{
		internal TaxBill(Session session, DocumentType docType) : base(session, docType)
		{
		}

		/// <summary>Получатель.</summary>
		public Company Company
		{
			get
			{
				int? id = GetHeaderInt(DocumentHeaderKey.Company);
				return id.HasValue ? Company.Find(id.Value, Session) : null;
			}
			set
			{
				// The id and six detail fields are written together, so assigning null clears all
				// seven keys.
				SetHeader(DocumentHeaderKey.Company, value == null ? (int?)null : value.CompanyID);
				// Реквизиты получателя хранятся в накладной такими, какими были при выписке.
				SetHeader(DocumentHeaderKey.CompanyName, value == null ? null : value.CompanyName);
				SetHeader(DocumentHeaderKey.CompanyCertificateNum, value == null ? null : value.CertificateNum);
				SetHeader(DocumentHeaderKey.CompanyJuridicalAddress, value == null ? null : value.JuridicalAddress);
				SetHeader(DocumentHeaderKey.CompanyPhones, value == null ? null : value.Phones);
				SetHeader(DocumentHeaderKey.CompanyRegistryNum, value == null ? null : value.RegistryNum);
				SetHeader(DocumentHeaderKey.CompanyTaxIdentNum, value == null ? null : value.TaxIdentNum);
			}
		}

		/// <summary>
		/// Read-only: these values change only through the Company setter, so they show the company
		/// as it was when last assigned, not its current record.
		/// </summary>
		public string CompanyName { get { return GetHeader(DocumentHeaderKey.CompanyName); } }
		public string CompanyCertificateNum { get { return GetHeader(DocumentHeaderKey.CompanyCertificateNum); } }
		public string CompanyJuridicalAddress { get { return GetHeader(DocumentHeaderKey.CompanyJuridicalAddress); } }
		public string CompanyPhones { get { return GetHeader(DocumentHeaderKey.CompanyPhones); } }
		public string CompanyRegistryNum { get { return GetHeader(DocumentHeaderKey.CompanyRegistryNum); } }
		public string CompanyTaxIdentNum { get { return GetHeader(DocumentHeaderKey.CompanyTaxIdentNum); } }

		/// <summary>Сумма возвратной тары.</summary>
		public QuaneRen.Globals.Units.Money RefundPackageSum
		{
			get
			{
				// A missing header reads as zero money; the setter stores the value's Amount.
				int? amount = GetHeaderInt(DocumentHeaderKey.RefundPackageSum);
				return new QuaneRen.Globals.Units.Money(amount.HasValue ? amount.Value : 0L);
			}
			set { SetHeader(DocumentHeaderKey.RefundPackageSum, value.Amount); }
		}

		public string ParentPaymentDocNum
		{
			get { return GetHeader(DocumentHeaderKey.ParentPaymentDocNum); }
			set { SetHeader(DocumentHeaderKey.ParentPaymentDocNum, value); }
		}

		public DateTime? ParentPaymentDocDate
		{
			get { return GetHeaderDate(DocumentHeaderKey.ParentPaymentDocDate); }
			set { SetHeader(DocumentHeaderKey.ParentPaymentDocDate, value); }
		}

		public PaymentAccountType PaymentAccountType
		{
			// A missing header reads as the enum value cast from 0.
			get { return (PaymentAccountType)(GetHeaderInt(DocumentHeaderKey.PaymentAccount) ?? 0); }
			set { SetHeader(DocumentHeaderKey.PaymentAccount, (int)value); }
		}

		public static TaxBill Create(Session session)
		{
			TaxBill document = new TaxBill(session, DocumentType.TaxBill);
			document.InitNew();
			return document;
		}

		/// <summary>Налоговая накладная по расходной накладной: получатель и позиции накладной.</summary>
		public static TaxBill Create(Session session, Expenditure expenditure)
		{
			TaxBill document = Create(session);
			document.ParentDocument = expenditure;
			document.SArea = expenditure.SArea;
			document.Warehouse = expenditure.Warehouse;
			// The Company setter also snapshots the recipient's details into this tax bill at
			// creation.
			document.Company = expenditure.Company;
			foreach (GoodItem item in expenditure.DocumentItems)
			{
				if (item.IsUnknown)
					continue;
				GoodItem copy = document.CreateDocumentItem(item.Pack);
				copy.PackQuantity = item.PackQuantity;
				copy.PriceVAT = item.PriceVAT;
				copy.Discount = item.Discount;
			}
			return document;
		}

		/// <summary>Налоговая накладная по оплате счёта: плательщик, позиции и документ оплаты.</summary>
		public static TaxBill Create(Session session, BillPaid billPaid)
		{
			TaxBill document = Create(session);
			document.ParentDocument = billPaid;
			document.SArea = billPaid.SArea;
			document.Warehouse = billPaid.Warehouse;
			document.Company = billPaid.Company;
			// The payment reference is the paid bill's DocNumber and DocDate, not its BillNumber.
			document.ParentPaymentDocNum = billPaid.DocNumber;
			document.ParentPaymentDocDate = billPaid.DocDate;
			foreach (GoodItem item in billPaid.DocumentItems)
			{
				if (item.IsUnknown)
					continue;
				GoodItem copy = document.CreateDocumentItem(item.Pack);
				copy.PackQuantity = item.PackQuantity;
				copy.PriceVAT = item.PriceVAT;
				copy.Discount = item.Discount;
			}
			return document;
		}
	}

	/// <summary>
	/// Перемещение между складами (и его приём).
	/// </summary>
	[Serializable]
	public class Relocation : GoodDocument, ITaskProvider
	{
		internal Relocation(Session session, DocumentType docType) : base(session, docType)
		{
		}

		Document ITaskProvider.Document
		{
			get { return this; }
		}

		/// <summary>Приход, по которому перемещение; null, если его нет.</summary>
		public Invoice Invoice
		{
			get { return ParentDocument as Invoice; }
		}

		public string InvoiceNumber
		{
			get { return Invoice == null ? "" : Invoice.DocNumber; }
		}

		/// <summary>Кто отдаёт: автор документа.</summary>
		public string SourceUserFullName
		{
			// The sender is always the document owner; it has no header of its own.
			get { return OwnerUserFullName; }
		}

		/// <summary>Кто принимает.</summary>
		public string TargetUserFullName
		{
			get
			{
				// Returns an empty string when no target user id is stored or Find returns null.
				int? id = GetHeaderInt(DocumentHeaderKey.TargetUser);
				User user = id.HasValue ? User.Find(id.Value, Session) : null;
				return user == null ? "" : user.FullName;
			}
		}

		public User TargetUser
		{
			get
			{
				int? id = GetHeaderInt(DocumentHeaderKey.TargetUser);
				return id.HasValue ? User.Find(id.Value, Session) : null;
			}
			// Only the user id is stored; TargetUser and TargetUserFullName both resolve it anew
			// on each read.
			set { SetHeader(DocumentHeaderKey.TargetUser, value == null ? (int?)null : value.UserID); }
		}

		public static Relocation Create(Session session)
		{
			Relocation document = new Relocation(session, DocumentType.Relocation);
			document.InitNew();
			return document;
		}

		/// <summary>Перемещение товара прихода: со склада прихода, его позиции.</summary>
		public static Relocation Create(Session session, Invoice invoice)
		{
			// The source warehouse is the invoice's warehouse; the target warehouse and target
			// user are left unset for the caller to fill.
			Relocation document = Create(session);
			document.ParentDocument = invoice;
			document.SArea = invoice.SArea;
			document.Warehouse = invoice.Warehouse;
			foreach (GoodItem item in invoice.DocumentItems)
			{
				if (item.IsUnknown)
					continue;
				GoodItem copy = document.CreateDocumentItem(item.Pack);
				copy.PackQuantity = item.PackQuantity;
				copy.PriceVAT = item.PriceVAT;
				copy.Discount = item.Discount;
			}
			return document;
		}

		/// <summary>
		/// An alias of the base Warehouse, so SourceWarehouse and Warehouse always read and write
		/// the same value.
		/// </summary>
		public Warehouse SourceWarehouse
		{
			get { return Warehouse; }
			set { Warehouse = value; }
		}

		public Warehouse TargetWarehouse
		{
			get
			{
				// The target is kept under the SecondaryWarehouse key; null when unset.
				int? id = GetHeaderInt(DocumentHeaderKey.SecondaryWarehouse);
				return id.HasValue ? Warehouse.Find(id.Value, Session) : null;
			}
			set { SetHeader(DocumentHeaderKey.SecondaryWarehouse, value == null ? (int?)null : value.WarehouseID); }
		}
	}

	/// <summary>
	/// Кассовый ордер: сумма без товарных позиций.
	/// </summary>
	[Serializable]
	public abstract class CashOrder : Document
	{
		/// <summary>
		/// Derives from Document, not GoodDocument, so a cash order has no item lines and its sums
		/// live in the header.
		/// </summary>
		protected CashOrder(Session session, DocumentType docType) : base(session, docType)
		{
		}

		public string CashOrderNum
		{
			get { return GetHeader(DocumentHeaderKey.CashOrderNum); }
			set { SetHeader(DocumentHeaderKey.CashOrderNum, value); }
		}

		public string TransactionPerson
		{
			get { return GetHeader(DocumentHeaderKey.CashOrderTransactionPerson); }
			set { SetHeader(DocumentHeaderKey.CashOrderTransactionPerson, value); }
		}

		public string ByDocument
		{
			get { return GetHeader(DocumentHeaderKey.CashOrderByDocument); }
			set { SetHeader(DocumentHeaderKey.CashOrderByDocument, value); }
		}

		public string Attachment
		{
			get { return GetHeader(DocumentHeaderKey.CashOrderAttachment); }
			set { SetHeader(DocumentHeaderKey.CashOrderAttachment, value); }
		}

		public string LoroAccount
		{
			get { return GetHeader(DocumentHeaderKey.CashOrderLoroAccount); }
			set { SetHeader(DocumentHeaderKey.CashOrderLoroAccount, value); }
		}

		/// <summary>Контрагент ордера.</summary>
		public Company Company
		{
			get
			{
				int? id = GetHeaderInt(DocumentHeaderKey.Company);
				return id.HasValue ? Company.Find(id.Value, Session) : null;
			}
			set { SetHeader(DocumentHeaderKey.Company, value == null ? (int?)null : value.CompanyID); }
		}

		/// <summary>Вид расчёта.</summary>
		public PaymentAccountType PaymentModeType
		{
			// Uses the PaymentAccountType enum but its own PaymentModeType key, separate from
			// TaxBill's PaymentAccount key.
			get { return (PaymentAccountType)(GetHeaderInt(DocumentHeaderKey.PaymentModeType) ?? 0); }
			set { SetHeader(DocumentHeaderKey.PaymentModeType, (int)value); }
		}

		/// <summary>Налоговая группа суммы.</summary>
		public TaxGrp TaxGrp
		{
			get
			{
				int? id = GetHeaderInt(DocumentHeaderKey.TaxGrp);
				return id.HasValue ? TaxGrp.Find(id.Value, Session) : null;
			}
			set { SetHeader(DocumentHeaderKey.TaxGrp, value == null ? (int?)null : value.TaxGrpID); }
		}

		/// <summary>Сумма ордера с НДС.</summary>
		public QuaneRen.Globals.Units.Money SumTotalVAT
		{
			get
			{
				// A stored header value, not computed from lines; a missing header reads as zero.
				int? amount = GetHeaderInt(DocumentHeaderKey.SumTotalVAT);
				return new QuaneRen.Globals.Units.Money(amount.HasValue ? amount.Value : 0L);
			}
			set { SetHeader(DocumentHeaderKey.SumTotalVAT, value.Amount); }
		}

		/// <summary>Сумма ордера в копейках.</summary>
		public QuaneRen.Globals.Units.Money SumTotal
		{
			get
			{
				int? amount = GetHeaderInt(DocumentHeaderKey.SumTotal);
				return new QuaneRen.Globals.Units.Money(amount.HasValue ? amount.Value : 0L);
			}
			set { SetHeader(DocumentHeaderKey.SumTotal, value.Amount); }
		}

		/// <summary>Кассовый ордер по документу: его точка, контрагент и сумма.</summary>
		internal void FillFrom(Document source, Company company, QuaneRen.Globals.Units.Money sumTotal, QuaneRen.Globals.Units.Money sumTotalVAT)
		{
			// Company and sums come in as arguments because the source kinds name their
			// counterparty differently, such as an Invoice's Supplier versus an Expenditure's
			// Company. The warehouse is not copied. ByDocument joins the source's DocName and
			// DocNumber with one space, so name "Invoice" and number "15" give "Invoice 15".
			ParentDocument = source;
			SArea = source.SArea;
			Company = company;
			SumTotal = sumTotal;
			SumTotalVAT = sumTotalVAT;
			ByDocument = source.DocName + " " + source.DocNumber;
		}
	}

	[Serializable]
	public class CashInOrder : CashOrder
	{
		internal CashInOrder(Session session, DocumentType docType) : base(session, docType)
		{
		}

		public static CashInOrder Create(Session session)
		{
			CashInOrder document = new CashInOrder(session, DocumentType.CashInOrder);
			document.InitNew();
			return document;
		}

		public static CashInOrder Create(Session session, BillToPay billToPay)
		{
			CashInOrder document = Create(session);
			// Takes the counterparty from Bill.Company and both sums from the bill.
			document.FillFrom(billToPay, billToPay.Company, billToPay.SumTotal, billToPay.SumTotalVAT);
			return document;
		}

		public static CashInOrder Create(Session session, Expenditure expenditure)
		{
			CashInOrder document = Create(session);
			document.FillFrom(expenditure, expenditure.Company, expenditure.SumTotal, expenditure.SumTotalVAT);
			return document;
		}

		/// <summary>Приходный ордер по расходному (возврат выданных денег).</summary>
		public static CashInOrder Create(Session session, CashOutOrder cashOutOrder)
		{
			CashInOrder document = Create(session);
			// Mirrors CashOutOrder.Create(session, cashInOrder): the same company and sums are
			// carried over in the opposite direction.
			document.FillFrom(cashOutOrder, cashOutOrder.Company, cashOutOrder.SumTotal, cashOutOrder.SumTotalVAT);
			return document;
		}
	}

	[Serializable]
	public class CashOutOrder : CashOrder
	{
		internal CashOutOrder(Session session, DocumentType docType) : base(session, docType)
		{
		}

		public static CashOutOrder Create(Session session)
		{
			CashOutOrder document = new CashOutOrder(session, DocumentType.CashOutOrder);
			document.InitNew();
			return document;
		}

		public static CashOutOrder Create(Session session, CashInOrder cashInOrder)
		{
			CashOutOrder document = Create(session);
			document.FillFrom(cashInOrder, cashInOrder.Company, cashInOrder.SumTotal, cashInOrder.SumTotalVAT);
			return document;
		}

		/// <summary>Расходный ордер - оплата поставщику по приходу.</summary>
		public static CashOutOrder Create(Session session, Invoice invoice)
		{
			CashOutOrder document = Create(session);
			// The payee is the invoice's supplier, which is null when the invoice has none, and
			// the amounts are the invoice totals.
			document.FillFrom(invoice, invoice.Supplier, invoice.SumTotal, invoice.SumTotalVAT);
			return document;
		}
	}
}
