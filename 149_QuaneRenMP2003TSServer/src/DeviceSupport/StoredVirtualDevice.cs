using System;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.TSServer.DeviceSupport
{
	/// <summary>
	/// Виртуальное устройство
	/// </summary>
	[Serializable]
	public class StoredVirtualDevice : ICloneable
	{
		#region Поля

		/// <summary>
		/// Minus one means the record has no database id yet; equality and hashing use only this
		/// value, so every unsaved instance compares equal to every other one.
		/// </summary>
		private int dbId = -1;
		
		protected string name = string.Empty;

		private CashDeskPaymentType paymentType = CashDeskPaymentType.None;

		private int blockingTime = 0;

		protected bool isActive = true;

		#region Псевдонимы Id устройств

		/// <summary>
		/// Every linked device id below also starts at minus one, meaning that slot is not
		/// assigned.
		/// </summary>
		protected int packID = -1;

		protected int inputDeviceId = -1;

		protected int outputDeviceId = -1;

		protected int actionDeviceId = -1;

		protected int paymentDeviceId = -1;

		protected int receiptPrinterId = -1;

		protected int ticketDeviceId = -1;

		#endregion

		#endregion

		#region Конструкторы

		public StoredVirtualDevice() {}

		/// <summary>
		/// Copy constructor. It throws a NullReferenceException on a null instance, because the
		/// fields are read before any check.
		/// </summary>
		public StoredVirtualDevice(StoredVirtualDevice instance) : 
			this(instance.dbId, instance.name, instance.paymentType, instance.blockingTime, instance.isActive,
			instance.packID, instance.inputDeviceId, instance.outputDeviceId, instance.actionDeviceId, instance.paymentDeviceId, 
			instance.receiptPrinterId, instance.ticketDeviceId) {}

		public StoredVirtualDevice(int dbId, string name, CashDeskPaymentType paymentType, int blockingTime, bool isActive,
			int packID, int inputDeviceId, int outputDeviceId, int actionDeviceId, int paymentDeviceId, int receiptPrinterId, 
			int ticketDeviceId) 
		{
			// Only the name is checked. The ids, payment type and blocking time are stored as
			// given, with no range check.
			if(name == null) throw new ArgumentNullException("name");
			
			this.dbId = dbId;
			this.name = name;
			this.paymentType = paymentType;
			this.blockingTime = blockingTime;
			this.isActive = isActive;
			this.packID = packID;
			this.inputDeviceId = inputDeviceId;
			this.outputDeviceId = outputDeviceId;
			this.actionDeviceId = actionDeviceId;
			this.paymentDeviceId = paymentDeviceId;
			this.receiptPrinterId = receiptPrinterId;
			this.ticketDeviceId = ticketDeviceId;
		}        

		#endregion

		#region Свойства и индексатор

		/// <summary>
		/// Db идентификатор
		/// </summary>
		public int DbId
		{
			get {return dbId;}
		}

		/// <summary>
		/// Имя
		/// </summary>
		public string Name
		{
			get {return name;}
			// Unlike the constructor, this setter accepts null. EqualsByContent then still works,
			// because string equality treats two nulls as equal.
			set
			{
				name = value;
			}
		}

		/// <summary>
		/// Тип оплаты виртуального устройства
		/// </summary>
		public CashDeskPaymentType PaymentType
		{
			get {return paymentType;}
			set {paymentType = value;}
		}

		/// <summary>
		/// Время блокирования устройства для обработки события
		/// </summary>
		public int BlockingTime
		{
			get {return blockingTime;}
			set {blockingTime = value;}
		}

		/// <summary>
		/// Активное / Выключенное
		/// </summary>
		public bool IsActive
		{
			get {return isActive;}
			set {isActive = value;}
		}

		/// <summary>
		/// Id пакета пользовательских сообщений
		/// </summary>
		public int PackID
		{
			get {return packID;}
		}

		/// <summary>
		/// Device Id устройство ввода
		/// </summary>
		public int InputDeviceId
		{
			get {return inputDeviceId;}
		}

		/// <summary>
		/// Device Id устройство вывода
		/// </summary>
		public int OutputDeviceId
		{
			get {return outputDeviceId;}
		}

		/// <summary>
		/// Device Id действия над устройством
		/// </summary>
		public int ActionDeviceId
		{
			get {return actionDeviceId;}
		}

		/// <summary>
		/// Device Id оплаты
		/// </summary>
		public int PaymentDeviceId
		{
			get {return paymentDeviceId;}
		}

		/// <summary>
		/// Device Id устройство печати чека
		/// </summary>
		public int ReceiptPrinterId
		{
			get {return receiptPrinterId;}
		}

		/// <summary>
		/// Device Id устройство печати инфо-билета
		/// </summary>
		public int TicketDeviceId
		{
			get {return ticketDeviceId;}
		}		

		#endregion

		#region Работа с данными и кодом

		/// <summary>
		/// Данный метод реализовывает сравнение только по идентификаторам
		/// </summary>
		public override bool Equals(object obj)		
		{
			// Identity is the database id alone, so two records with the same id count as equal
			// even if their names or linked devices differ.
			StoredVirtualDevice vd = obj as StoredVirtualDevice;
			if(vd == null) return false;
			// Сравнение только по идентификаторам
			return dbId == vd.dbId; 
		}

		/// <summary>
		/// This must use the same field as Equals, so that hash-based collections agree with list
		/// lookups.
		/// </summary>
		public override int GetHashCode()
		{
			return dbId.GetHashCode();
		}

		/// <summary>
		/// Сравнение по всем параметрам
		/// </summary>
		public virtual bool EqualsByContent(StoredVirtualDevice target)
		{
			// Unlike Equals, this compares every stored field. Use it to detect real changes
			// between two records that share an id.
			if(target == null) return false;

			// Сравнение по всем параметрам		
			return (target.dbId == dbId 
				 && target.name == name
				 && target.paymentType == paymentType
				 && target.blockingTime == blockingTime
				 && target.isActive == isActive
						
				 // Id Устройств
				 && target.packID == packID
				 && target.inputDeviceId == inputDeviceId
				 && target.outputDeviceId ==  outputDeviceId
				 && target.actionDeviceId ==  actionDeviceId
				 && target.paymentDeviceId ==  paymentDeviceId
				 && target.receiptPrinterId ==  receiptPrinterId
				 && target.ticketDeviceId  == ticketDeviceId);
		}
		
		/// <summary>
		/// Создать копию устройства
		/// </summary>
		public virtual object Clone()
		{
			// This always creates the base type, so a subclass that overrides Clone must not call
			// this version if it wants to keep its own type.
			StoredVirtualDevice target = new StoredVirtualDevice();
			this.CloneTo(target);

			return target;
		}

		/// <summary>
		/// Сделать копию
		/// </summary>
		public void CloneTo(StoredVirtualDevice target)
		{
			// The copy is field by field. The name string is shared between the two objects, and
			// the shared name is safe only because strings are immutable.
			if(target == null) throw new ArgumentNullException("target");

			target.dbId = dbId;
			target.name = name;
			target.paymentType = paymentType;
			target.blockingTime = blockingTime;
			target.isActive = isActive;

			// Идентификаторы
			target.packID = packID;
			target.inputDeviceId = inputDeviceId;
			target.outputDeviceId =  outputDeviceId;
			target.actionDeviceId = actionDeviceId;
			target.paymentDeviceId =  paymentDeviceId;
			target.receiptPrinterId = receiptPrinterId;
			target.ticketDeviceId = ticketDeviceId;			
		}
		#endregion		
	}
}
