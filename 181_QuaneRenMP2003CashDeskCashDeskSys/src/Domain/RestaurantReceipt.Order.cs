using System;
using System.Collections.Generic;
using QuaneRen.Devices.Printers;
using QuaneRen.MP2003.CashDesk.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Служба заказов ресторана, за которой стоит чек заказа.
	/// </summary>
	public interface IRestaurantReceiptService
	{
	}

	/// <summary>
	/// Чек заказа без службы заказов (заказ ведёт сам чек: официант веб-шлюза).
	/// </summary>
	[Serializable]
	public class EmptyRestaurantReceiptService : IRestaurantReceiptService
	{
	}

	/// <summary>
	/// Заказ ресторана: зал, стол, место, гости; строки, уже сохранённые в заказе и отправленные на печать
	/// (кухня), модификаторы строк и тарификация по времени.
	/// </summary>
	[Serializable]
	public partial class RestaurantReceipt
	{
		[NonSerialized]
		private IRestaurantReceiptService restaurantService;

		public RestaurantReceipt(IDomainCommon domainCommon, IRestaurantReceiptService restaurantService, ReceiptType receiptType, int slot)
			: this(domainCommon, receiptType, slot)
		{
			this.restaurantService = restaurantService;
		}

		/// <summary>После чтения заказа: чек снова получает интерфейс и службу заказов.</summary>
		public void InitAfterDeserialization(IDomainCommon domainCommon, IRestaurantReceiptService restaurantService, bool isTemporary)
		{
			this.restaurantService = restaurantService;
			InitAfterDeserialization(domainCommon, isTemporary);
		}

		public IRestaurantReceiptService RestaurantService
		{
			get { return restaurantService; }
		}

		public int HallNumber { get; set; }

		public int PlaceNumber { get; set; }

		public int ChairNumber { get; set; }

		/// <summary>Гостей за столом: номер места (стула) заказа, не меньше одного.</summary>
		public int GuestCount
		{
			get { return Math.Max(1, ChairNumber); }
		}

		/// <summary>Заказ ещё ни разу не сохранялся.</summary>
		public bool NoFirstSaved { get; set; }

		/// <summary>Заказ печатается (кухня) при сохранении.</summary>
		public bool PrintOrderFlag { get; private set; }

		public void SetPrintOrderFlag(bool value)
		{
			PrintOrderFlag = value;
		}

		public void SetOrderData(int hallNumber, int placeNumber, int orderNumber)
		{
			HallNumber = hallNumber;
			PlaceNumber = placeNumber;
			OrderNumber = orderNumber;
		}

		/// <summary>Строки заказа сохранены (первое сохранение отмечает строки первыми).</summary>
		public void SetIsSaved()
		{
			foreach (ReceiptItem item in ReceiptItems)
			{
				if (!item.IsSaved && NoFirstSaved)
				{
					item.IsFirstSaved = true;
				}
				item.IsSaved = true;
			}
			NoFirstSaved = false;
		}

		/// <summary>Есть живые строки, ещё не напечатанные на кухню.</summary>
		public bool NeedOnlinePrint
		{
			get { return NotPrinted().Count > 0; }
		}

		/// <summary>Заказ для печати: номер, стол, место, официант и его живые строки.</summary>
		public PrinterOrderInfo GetInfo()
		{
			PrinterOrderInfo info = new PrinterOrderInfo();
			info.OrderNum = OrderNumber.ToString();
			info.TableNum = HallNumber;
			info.PlaceNum = PlaceNumber;
			info.Waiter = CashierName;
			info.Items = new List<PrinterReceiptItem>();
			foreach (ReceiptItem item in ReceiptItemsWithoutCancel)
			{
				info.Items.Add(ToPrinted(item));
			}
			return info;
		}

		/// <summary>
		/// Новые строки заказа - текстом на основном принтере (кухня); false - печатать нечего или принтер
		/// не напечатал (сообщение).
		/// </summary>
		public bool OnlinePrint()
		{
			List<ReceiptItem> items = NotPrinted();
			if (items.Count == 0)
			{
				return false;
			}
			try
			{
				DeviceManager devices = DomainCommon != null && DomainCommon.DeviceManager != null ? DomainCommon.DeviceManager : DeviceManager.GetUniqueInstance();
				IFiscalPrinter printer = devices.PrintManager.PrimaryPrinter;
				printer.BeginTextDoc();
				printer.PrintTextLine(string.Format("Заказ {0}, зал {1}, стол {2}", OrderNumber, HallNumber, PlaceNumber));
				foreach (ReceiptItem item in items)
				{
					printer.PrintTextLine(string.Format("{0} x {1}", item.ShortArticleName, item.Count));
				}
				printer.EndReceipt();
			}
			catch (Exception ex)
			{
				DomainCommon.ShowDomainMessage(MessageType.Error, ex.Message);
				return false;
			}
			foreach (ReceiptItem item in items)
			{
				item.IsOnlinePrinted = true;
			}
			return true;
		}

		private List<ReceiptItem> NotPrinted()
		{
			List<ReceiptItem> items = new List<ReceiptItem>();
			foreach (ReceiptItem item in ReceiptItemsWithoutCancel)
			{
				if (!item.IsOnlinePrinted)
				{
					items.Add(item);
				}
			}
			return items;
		}

		private static PrinterReceiptItem ToPrinted(ReceiptItem item)
		{
			PrinterReceiptItem printed = new PrinterReceiptItem();
			printed.Id = item.ItemId;
			printed.ArtCode = item.ArticleCode;
			printed.ArtName = item.ArticleName;
			printed.UnitPrice = item.Price;
			printed.Count = item.Count;
			printed.Cost = item.Cost;
			return printed;
		}
	}

	public partial class Receipt
	{
		/// <summary>Строка тарификации (услуга по времени, ещё не остановленная); нет - null.</summary>
		public ReceiptItem TarifficationItem
		{
			get
			{
				foreach (ReceiptItem item in ReceiptItemsWithoutCancel)
				{
					if (item.TarifficationStatus == ReceiptItem.ReceiptItemTarifficationStatus.Running
						|| item.TarifficationStatus == ReceiptItem.ReceiptItemTarifficationStatus.Pause
						|| item.TarifficationStatus == ReceiptItem.ReceiptItemTarifficationStatus.NotRunning)
					{
						return item;
					}
				}
				return null;
			}
		}

		public partial class ReceiptItem
		{
			/// <summary>Строка напечатана на кухню.</summary>
			public bool IsOnlinePrinted { get; set; }

			/// <summary>Модификаторы строки: товары живых строк, добавленных к ней.</summary>
			public ArtInfo[] Modificators
			{
				get
				{
					List<ArtInfo> list = new List<ArtInfo>();
					foreach (ReceiptItem item in receipt.ReceiptItemsWithoutCancel)
					{
						if (item.ParentItem == this)
						{
							list.Add(new ArtInfo(item.ArticleCode, item.ArticleName, item.GetArticle().GroupId, item.PackId));
						}
					}
					return list.ToArray();
				}
			}

			/// <summary>Зал и место, где идёт тарификация строки.</summary>
			public int TarifficationHall { get; private set; }

			public int TarifficationPlace { get; private set; }

			/// <summary>Время начала (или продолжения после паузы) тарификации.</summary>
			public DateTime TarifficationStartTime { get; private set; }

			/// <summary>Время тарификации до последней паузы.</summary>
			public TimeSpan TarifficationElapsed { get; private set; }

			/// <summary>Тарификация на месте placeNumber зала hallNumber идёт.</summary>
			public void TarifficationStart(int hallNumber, int placeNumber)
			{
				if (TarifficationStatus == ReceiptItemTarifficationStatus.Running)
				{
					return;
				}
				TarifficationHall = hallNumber;
				TarifficationPlace = placeNumber;
				TarifficationStartTime = DateTime.Now;
				TarifficationStatus = ReceiptItemTarifficationStatus.Running;
			}

			public void TarifficationPause()
			{
				if (TarifficationStatus != ReceiptItemTarifficationStatus.Running)
				{
					return;
				}
				TarifficationElapsed += DateTime.Now - TarifficationStartTime;
				TarifficationStatus = ReceiptItemTarifficationStatus.Pause;
			}

			public void TarifficationStop()
			{
				if (TarifficationStatus == ReceiptItemTarifficationStatus.Running)
				{
					TarifficationElapsed += DateTime.Now - TarifficationStartTime;
				}
				TarifficationStatus = ReceiptItemTarifficationStatus.Stopped;
			}

			/// <summary>Состояние тарификации заново: строка не услуга по времени - NotTariffication.</summary>
			public void RefreshTarifficationStatus()
			{
				if (TarifficationStatus == ReceiptItemTarifficationStatus.NotTariffication && IsService)
				{
					TarifficationStatus = ReceiptItemTarifficationStatus.NotRunning;
				}
			}
		}
	}
}
