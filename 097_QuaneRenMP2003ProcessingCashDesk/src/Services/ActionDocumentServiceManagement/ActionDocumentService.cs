/*
 * Stores in-progress action documents in numbered cash slots so they can be restored later.
 * ActionDocumentHolder<T> serializes a document with BinaryFormatter into the slot bound to its
 * SlotNumbers value, caches it in CurrentDocument and reads it back in Load. ActionDocumentService
 * must be set up with Init, which builds one holder per document kind around a single shared
 * gateway. Every holder locks that gateway, so slot reads and writes from all holders are
 * serialized. Each concrete holder adds a Load overload that restores the document and then passes
 * it the runtime object it needs through InitAfterDeserialization.
 */
using QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;
using QuaneRen.MP2003.Entities;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement
{
	/// <summary>
	/// Base for a slot-backed document store. T must be a reference type so that the cached
	/// document can be cleared to null.
	/// </summary>
	public abstract class ActionDocumentHolder<T> where T : class
	{
		protected ICashSlotGateway cashSlotGateway;
		/// <summary>
		/// Last document saved, loaded or cleared through this holder. It changes only in Save,
		/// Delete and Load.
		/// </summary>
		protected T currentDocument;
		private SlotNumbers slotNumber;

		internal ActionDocumentHolder(ICashSlotGateway cashSlotGateway, SlotNumbers slotNumber)
		{
			this.cashSlotGateway = cashSlotGateway;
			this.slotNumber = slotNumber;
		}

		public T CurrentDocument
		{
			get { return currentDocument; }
		}

		public virtual void Save(T document)
		{
			// Locking the gateway object itself makes this holder exclusive with every other
			// holder built on the same gateway.
			lock (cashSlotGateway)
			{
				BinaryFormatter formatter = new BinaryFormatter();
				MemoryStream stream = new MemoryStream();
				formatter.Serialize(stream, document);

				// The cache is updated only after the gateway save returns. If serialization or
				// the save throws, CurrentDocument keeps the previous document.
				cashSlotGateway.Save(new CashSlot(SlotNumber, stream.GetBuffer()));
				stream.Close();

				currentDocument = document;
			}
		}

		public virtual void Delete()
		{
			lock (cashSlotGateway)
			{
				// The cache is cleared only if the gateway delete did not throw.
				cashSlotGateway.Delete(SlotNumber);
				currentDocument = null;
			}
		}
		/// <summary>
		/// Lizdo numeris.
		/// </summary>
		public int SlotNumber
		{
			// The enum value is cast to int, and this number is the key passed to the gateway for
			// every Save, Delete and Load.
			get { return (int)slotNumber; }
		}

		/// <summary>
		/// Returns the raw deserialized object with no post-deserialization setup. The subclass
		/// Load overloads wrap it to finish initialisation.
		/// </summary>
		protected T Load()
		{
			lock (cashSlotGateway)
			{
				// Cleared first so that an empty slot, a slot without data or a failing
				// deserialization leaves CurrentDocument null rather than stale.
				currentDocument = null;

				CashSlot cashSlot = cashSlotGateway.Load(SlotNumber);

				if (cashSlot != null && cashSlot.SlotData != null)
				{
					MemoryStream stream = new MemoryStream(cashSlot.SlotData);
					BinaryFormatter formatter = new BinaryFormatter();
					// The cast throws InvalidCastException if the slot holds an object of another
					// type.
					currentDocument = (T)formatter.Deserialize(stream);
				}

				return currentDocument;
			}
		}
	}

	/// <summary>
	/// Servisas skirtas valdyti actiondocumentus.
	/// </summary>
	public class ActionDocumentService
	{
		/// <summary>
		/// All state is static, so the properties of the single instance read shared fields that
		/// Init replaces.
		/// </summary>
		private static ActionDocumentService uniqueInstance;
		private static ICashSlotGateway cashSlotGateway;

		private static CloseDepositActionDocumentHolder closeDepositActionDocument;
		private static CloseCreditActionDocumentHolder closeCreditActionDocument;
		private static OpenDepositActionDocumentHolder openDepositActionDocument;
		private static OpenCreditActionDocumentHolder openCreditActionDocument;
		private static RefundReceiptActionDocumentHolder refundReceiptActionDocument;
		private static InvoiceRefundReceiptActionDocumentHolder invoiceRefundReceiptActionDocument;
		private static ChargeAccountActionDocumentHolder chargeAccountActionDocument;

		private ActionDocumentService()
		{
		}

		/// <summary>
		/// Singleton
		/// </summary>
		public static ActionDocumentService UniqueInstance
		{
			get
			{
				if (uniqueInstance == null)
				{
					// Any access before Init throws MPException with the not-initialised message.
					throw new MPException(CultureStrings.ActionDocumentServiceNotInit);
				}

				return uniqueInstance;
			}
		}

		public static void Init(ICashSlotGateway cashSlotGateway)
		{
			if (uniqueInstance == null)
			{
				uniqueInstance = new ActionDocumentService();
			}

			// Init may be called again. The instance is kept, but the gateway and all holders are
			// replaced, so documents cached in the old holders are not carried over.
			ActionDocumentService.cashSlotGateway = cashSlotGateway;
			ActionDocumentService.closeDepositActionDocument = new CloseDepositActionDocumentHolder(cashSlotGateway);
			ActionDocumentService.closeCreditActionDocument = new CloseCreditActionDocumentHolder(cashSlotGateway);
			ActionDocumentService.openDepositActionDocument = new OpenDepositActionDocumentHolder(cashSlotGateway);
			ActionDocumentService.openCreditActionDocument = new OpenCreditActionDocumentHolder(cashSlotGateway);
			ActionDocumentService.refundReceiptActionDocument = new RefundReceiptActionDocumentHolder(cashSlotGateway);
			ActionDocumentService.invoiceRefundReceiptActionDocument = new InvoiceRefundReceiptActionDocumentHolder(cashSlotGateway);
			ActionDocumentService.chargeAccountActionDocument = new ChargeAccountActionDocumentHolder(cashSlotGateway);
		}

		public CloseDepositActionDocumentHolder CloseDepositActionDocument
		{
			get { return closeDepositActionDocument; }
		}

		public CloseCreditActionDocumentHolder CloseCreditActionDocument
		{
			get { return closeCreditActionDocument; }
		}

		public OpenDepositActionDocumentHolder OpenDepositActionDocument
		{
			get { return openDepositActionDocument; }
		}

		public OpenCreditActionDocumentHolder OpenCreditActionDocument
		{
			get { return openCreditActionDocument; }
		}

		public RefundReceiptActionDocumentHolder RefundReceiptActionDocument
		{
			get { return refundReceiptActionDocument; }
		}

		public InvoiceRefundReceiptActionDocumentHolder InvoiceRefundReceiptActionDocument
		{
			get { return invoiceRefundReceiptActionDocument; }
		}

		public ChargeAccountActionDocumentHolder ChargeAccountActionDocument
		{
			get { return chargeAccountActionDocument; }
		}
	}

	/// <summary>
	/// Bound to the CloseDeposit slot. The other concrete holders below differ only in slot,
	/// document type and the object passed after deserialization.
	/// </summary>
	public class CloseDepositActionDocumentHolder : ActionDocumentHolder<CloseDepositActionDocument>
	{
		public CloseDepositActionDocumentHolder(ICashSlotGateway cashSlotGateway)
			: base(cashSlotGateway, SlotNumbers.CloseDeposit)
		{
		}

		/// <summary>
		/// Uþkrauna closeDepositDocument bei isserializuoja jei yra.
		/// </summary>
		public CloseDepositActionDocument Load(QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.IShowPaymentMessage showPaymentMessage)
		{
			// Only a restored document gets InitAfterDeserialization. When the slot is empty, null
			// is returned and showPaymentMessage is not used.
			CloseDepositActionDocument document = Load();

			if (document != null)
			{
				document.InitAfterDeserialization(showPaymentMessage);
			}

			return document;
		}
	}

	public class CloseCreditActionDocumentHolder : ActionDocumentHolder<CloseCreditActionDocument>
	{
		public CloseCreditActionDocumentHolder(ICashSlotGateway cashSlotGateway)
			: base(cashSlotGateway, SlotNumbers.CloseCredit)
		{
		}

		/// <summary>
		/// Uþkrauna closeCreditDocument bei isserializuoja jei yra.
		/// </summary>
		public CloseCreditActionDocument Load(QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.IShowPaymentMessage showPaymentMessage)
		{
			CloseCreditActionDocument document = Load();

			if (document != null)
			{
				document.InitAfterDeserialization(showPaymentMessage);
			}

			return document;
		}
	}

	public class ChargeAccountActionDocumentHolder : ActionDocumentHolder<ChargeAccountActionDocument>
	{
		public ChargeAccountActionDocumentHolder(ICashSlotGateway cashSlotGateway)
			: base(cashSlotGateway, SlotNumbers.ChargeAccount)
		{
		}

		public ChargeAccountActionDocument Load(IClientLoader clientLoader)
		{
			ChargeAccountActionDocument document = Load();

			if (document != null)
			{
				document.InitAfterDeserialization(clientLoader);
			}

			return document;
		}
	}

	/// <summary>
	/// Holds a Receipt like RefundReceiptActionDocumentHolder but in its own slot, so both receipts
	/// can be stored at the same time.
	/// </summary>
	public class InvoiceRefundReceiptActionDocumentHolder : ActionDocumentHolder<Receipt>
	{
		public InvoiceRefundReceiptActionDocumentHolder(ICashSlotGateway cashSlotGateway)
			: base(cashSlotGateway, SlotNumbers.InvoiceRefundReceipt)
		{
		}

		public Receipt Load(IDomainCommon domainCommon)
		{
			Receipt receipt = Load();

			if (receipt != null)
			{
				// The receipt gets the domain object plus a fixed false argument, the same call
				// that the refund-receipt holder makes.
				receipt.InitAfterDeserialization(domainCommon, false);
			}

			return receipt;
		}
	}

	public class RefundReceiptActionDocumentHolder : ActionDocumentHolder<Receipt>
	{
		public RefundReceiptActionDocumentHolder(ICashSlotGateway cashSlotGateway)
			: base(cashSlotGateway, SlotNumbers.RefundReceipt)
		{
		}

		public Receipt Load(IDomainCommon domainCommon)
		{
			Receipt receipt = Load();

			if (receipt != null)
			{
				receipt.InitAfterDeserialization(domainCommon, false);
			}

			return receipt;
		}
	}

	public class OpenDepositActionDocumentHolder : ActionDocumentHolder<OpenDepositActionDocument>
	{
		public OpenDepositActionDocumentHolder(ICashSlotGateway cashSlotGateway)
			: base(cashSlotGateway, SlotNumbers.OpenDeposit)
		{
		}

		public OpenDepositActionDocument Load(IClientLoader clientLoader)
		{
			OpenDepositActionDocument document = Load();

			// Inside this branch the document is cast to OpenClosedLoopActionDocument, so the
			// InitAfterDeserialization declared on that type is the one called.
			if (document != null)
			{
				((OpenClosedLoopActionDocument)document).InitAfterDeserialization(clientLoader);
			}

			return document;
		}
	}

	public class OpenCreditActionDocumentHolder : ActionDocumentHolder<OpenCreditActionDocument>
	{
		public OpenCreditActionDocumentHolder(ICashSlotGateway cashSlotGateway)
			: base(cashSlotGateway, SlotNumbers.OpenCredit)
		{
		}

		public OpenCreditActionDocument Load(IClientLoader clientLoader)
		{
			OpenCreditActionDocument document = Load();

			// Same pattern as the open-deposit holder, bound to the OpenCredit slot.
			if (document != null)
			{
				((OpenClosedLoopActionDocument)document).InitAfterDeserialization(clientLoader);
			}

			return document;
		}
	}
}
