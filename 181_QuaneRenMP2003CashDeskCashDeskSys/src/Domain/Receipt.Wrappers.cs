using System;
using System.Drawing;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;
using Client = QuaneRen.MP2003.Entities.Client;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Чек, как с ним работают обёртки чека (113: киоск, веб-шлюз, самообслуживание): кассир и время
	/// открытия, количество при вводе, дисконтная карта, причина отмены, режим просмотра строки,
	/// модификаторы (добавки к строке). Чек сериализуется (отложенный чек, заказ): без интерфейса, который
	/// он получает снова в InitAfterDeserialization.
	/// </summary>
	[Serializable]
	public partial class Receipt
	{
		private readonly DateTime openTime = DateTime.Now;
		private bool modificatorsBlocked;

		/// <summary>Время, когда чек создан.</summary>
		public DateTime OpenTime
		{
			get { return openTime; }
		}

		/// <summary>Кассир чека (код).</summary>
		public int CashierId
		{
			get
			{
				if (domainCommon != null)
				{
					return domainCommon.CurrentCashierId;
				}
				Cashier cashier = CashDeskDomainService.GetUniqueInstance().CurrentCashier;
				return cashier != null ? cashier.CashierId : 0;
			}
		}

		/// <summary>Чек заказа веб-ресторана.</summary>
		public bool IsWebRestaurant { get; set; }

		/// <summary>Причина отмены чека или строки (запись TXTBIN), которую выбрал кассир; null - без причины.</summary>
		public TxtBinInfo CancelReason { get; set; }

		/// <summary>
		/// Режим просмотра строки: последняя введённая строка показывается покупателю и ждёт подтверждения
		/// (false - подтверждена).
		/// </summary>
		public bool IsReceiptItemInfoMode { get; set; }

		/// <summary>
		/// Конец просмотра строки: commit - строка остаётся в чеке, иначе она сторнируется.
		/// </summary>
		public void EndReceiptItemInfoMode(bool commit)
		{
			if (!IsReceiptItemInfoMode)
			{
				return;
			}
			IsReceiptItemInfoMode = false;
			if (!commit && CurrentReceiptItem != null)
			{
				CurrentReceiptItem.Cancel();
			}
		}

		/// <summary>Модификаторы к уже введённым строкам больше не добавляются.</summary>
		public void BlockModificators()
		{
			modificatorsBlocked = true;
		}

		/// <summary>
		/// Товар по коду количеством quantity (штучный - штуки, весовой - килограммы).
		/// </summary>
		public bool AddReceiptItem(string code, CashProfile.Device device, ArticleInputType? inputType, bool isModificator, bool showMessage, decimal quantity)
		{
			return AddWithQuantity(code, device, inputType, isModificator, showMessage, quantity, null, null);
		}

		/// <summary>
		/// Товар по номеру упаковки packId количеством quantity; ukz и si - коды маркировки товара.
		/// </summary>
		public bool AddReceiptItemFromPack(int packId, CashProfile.Device device, bool isModificator, bool showMessage, decimal quantity, string ukz, string si)
		{
			return AddWithQuantity(packId.ToString(), device, ArticleInputType.Keyboard, isModificator, showMessage, quantity, ukz, si);
		}

		private bool AddWithQuantity(string code, CashProfile.Device device, ArticleInputType? inputType, bool isModificator, bool showMessage, decimal quantity, string ukz, string si)
		{
			ReceiptItem parent = CurrentReceiptItem;
			if (isModificator && (modificatorsBlocked || parent == null || parent.IsCancel))
			{
				return Error("Модификатор к строке не добавляется.", showMessage);
			}
			if (!AddItem(code, device, inputType, isModificator, showMessage, quantity))
			{
				return false;
			}
			ReceiptItem item = CurrentReceiptItem;
			if (isModificator)
			{
				item.ParentItem = parent;
			}
			item.Ukz = ukz;
			item.Si = si;
			return true;
		}

		/// <summary>
		/// Дисконтная карта code: клиента находит модуль скидок профиля (по маске DiscountMask), чек получает
		/// скидку клиента. Карта не найдена - сообщение и false.
		/// </summary>
		public bool LoadDiscountCard(string code, CashProfile.Device device, bool isManual)
		{
			if (!IsOpen)
			{
				return Error(CashDeskStings.GetString(CashDeskStings.ReceiptIsClosed), true);
			}
			IDiscount lib;
			try
			{
				lib = DiscountLib;
			}
			catch (QuaneRen.MP2003.CashDesk.Globals.Exceptions.MPDomainException ex)
			{
				return Error(ex.Message, true);
			}
			Client client = lib != null ? lib.GetClient(code, CurrentCashProfile.Parameters.DiscountMask, 0) : null;
			if (client == null)
			{
				return Error(string.Format("Дисконтная карта {0} не найдена.", code), true);
			}
			DiscValues discount = new DiscValues(0, client.ClientName, string.Empty, string.Empty, string.Empty, string.Empty, isManual);
			discount.Client = client;
			ReceiptDiscount = discount;
			ReceiptDiscountActive = true;
			Recalc();
			return true;
		}

		[Serializable]
		public partial class ReceiptItem
		{
			/// <summary>Состояние тарификации строки (услуга с оплатой по времени).</summary>
			public enum ReceiptItemTarifficationStatus
			{
				Running,
				NotRunning,
				Stopped,
				Pause,
				NotTariffication
			}

			/// <summary>Сторно строки (причина - Receipt.CancelReason).</summary>
			public void Cancel()
			{
				receipt.CancelReceiptItem(this);
			}

			/// <summary>Строка - модификатор (добавка к строке ParentItem).</summary>
			public bool IsModificator
			{
				get { return IsAddition; }
			}

			/// <summary>Строка, к которой добавлена эта (null - не модификатор).</summary>
			public ReceiptItem ParentItem { get; internal set; }

			/// <summary>К строке добавлены модификаторы.</summary>
			public bool IsParentModificator
			{
				get
				{
					foreach (ReceiptItem item in receipt.ReceiptItems)
					{
						if (item.ParentItem == this && !item.IsCancel)
						{
							return true;
						}
					}
					return false;
				}
			}

			/// <summary>Услуга с оплатой по времени.</summary>
			public bool IsTariffication
			{
				get { return TarifficationStatus != ReceiptItemTarifficationStatus.NotTariffication; }
			}

			public ReceiptItemTarifficationStatus TarifficationStatus { get; set; } = ReceiptItemTarifficationStatus.NotTariffication;

			/// <summary>Блюдо строки подано (ресторан).</summary>
			public bool ItemWasServedUp { get; set; }

			/// <summary>Строка сохранена в заказе (ресторан).</summary>
			public bool IsSaved { get; set; }

			public bool IsFirstSaved { get; set; }

			public Money TotalBonusSum
			{
				get { return BonusSum + ReceiptBonusSum; }
			}

			/// <summary>Количество, как его показывают покупателю.</summary>
			public Quantity CountView
			{
				get { return count; }
			}

			/// <summary>Сколько ещё можно сторнировать (сторнированная строка - 0).</summary>
			public Quantity RestForCanceledItemCount
			{
				get { return IsCancel ? new Quantity(0, count.Type) : count; }
			}

			/// <summary>Картинка товара (нет - null).</summary>
			public Image Image { get; set; }

			public byte[] ImageArray { get; set; }

			/// <summary>Коды маркировки (УКЗ, СИ), с которыми введена строка.</summary>
			public string Ukz { get; set; }

			public string Si { get; set; }
		}
	}

	/// <summary>
	/// Товар с кодами маркировки, с которыми его вводят (УКЗ, СИ).
	/// </summary>
	public partial class Article
	{
		public Article(string code, int priceLevelId, IDomainCommon domainCommon, string ukz, string si)
			: this(code, priceLevelId, domainCommon)
		{
			Ukz = ukz;
			Si = si;
		}

		public string Ukz { get; private set; }

		public string Si { get; private set; }
	}
}
