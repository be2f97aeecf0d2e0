/*
 * Shows configured messages once a receipt's total reaches a set sum, optionally only for clients
 * of given groups. When a message has article, article-group or loyalty filters, the total counts
 * only the items that pass them. Each condition string is parsed into a MessageParam; bad ones are
 * logged and dropped, and the rest are kept sorted by sum. CheckEvent keeps, per receipt system
 * number and message subsystem, the sum at which a message last fired, so only thresholds at or
 * above it can fire again. Payment-window start and printing reset parts of that record, and
 * payment-window restore drops it. GetSubSum decides item by item what counts toward a filtered
 * total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using Client = QuaneRen.MP2003.Entities.Client;
namespace QuaneRen.MP2003.CashDesk.DrataTor
{
	public class ReceiptSumMessageCenterClient : MessageCenterClient<ReceiptSumMessageCenterClient.MessageParam>, ICashDeskMessageClient
	{
		#region Helper Classes
		/// <summary>
		/// One loyalty filter taken from an L= or L!= part. It matches an item only when every
		/// value in Loys is among the item's loyalty values.
		/// </summary>
		public class Loy
		{
			public Loy()
			{ Loys = new List<string>(); }
			/// <summary>
			/// Значение или значения параметра.
			/// </summary>
			public List<string> Loys { get; set; }
			/// <summary>
			/// Признак, проверять ли параметр только на равенство, или только на неравенство.
			/// </summary>
			public Boolean IsInLoy { get; set; }
		}
		public class MessageParam : MessageParamBase
		{
			/// <summary>
			/// The three flags default to inclusive mode and are switched off by the "!=" forms of
			/// G, C and T.
			/// </summary>
			private Boolean isInGroup = true;
			private Boolean isInArtGroup = true;
			private Boolean isInArt = true;
			List<int> clientGroups = new List<int>();
			List<int> artGroups = new List<int>();
			List<int> arts = new List<int>();
			/// <summary>
			/// Unlike the other filters, several L parts may appear, and each becomes its own Loy.
			/// </summary>
			List<Loy> loys = new List<Loy>();
			/// <summary>
			/// Парсинг условия на вывод сообщения.
			/// </summary>
			/// <param name="condition"></param>
			public override void Parse(string condition)
			{
				const String SumSeparator = ";";
				const String GroupSeparator = ",";
				const String GroupEqual = "G=";
				const String GroupNoEqual = "G!=";
				const String ArtGroupEqual = "C=";
				const String ArtGroupNoEqual = "C!=";
				const String ArtEqual = "T=";
				const String ArtNoEqual = "T!=";
				const String LoyEqual = "L=";
				const String LoyNoEqual = "L!=";

				bool wasC = false;//в выражении встречалась группа клиентов	
				bool wasTC = false;//в выражении встречалась группа товаров	
				bool wasT = false; //в выражении встречался товар

				// Format is the integer sum first, then optional ';'-separated parts. For example,
				// "1000;G!=3,4;T=15" gives sum 1000, client groups 3 and 4 in exclusion mode, and
				// article 15 in inclusion mode. Parts that match no prefix, including empty ones,
				// are ignored.
				String[] subConditions = condition.Split(SumSeparator.ToCharArray());
				if (subConditions.Length < 1)
					throw new MPException(String.Format("{0} {1}", CultureStrings.MessageCenterClientCondParsError, condition));
				int i;
				// A non-integer sum rejects the whole condition with MPException, as do the other
				// parse errors here. InitSubsystem catches it.
				if (!Int32.TryParse(subConditions[0], out i))
					throw new MPException(String.Format("{0} {1}", CultureStrings.MessageCenterClientCondParsError, condition));
				summa = new Money(i);
				for (int k = 1; k < subConditions.Length; k++)
				{
					String subCond = subConditions[k];
					// Prefixes are found anywhere in the part by Contains. The first
					// comma-separated piece must still start with the prefix and carry a value
					// after it, or the condition is rejected.
					if (subCond.Contains(GroupEqual) || subCond.Contains(GroupNoEqual))
					{
						// G, C and T parts may each occur only once; a repeat rejects the
						// condition.
						if (wasC)
							throw new MPException(String.Format("{0} {1}", CultureStrings.MessageCenterClientCondParsError, condition));
						wasC = true;
						String[] parces = subCond.Split(GroupSeparator.ToCharArray());
						if (parces.Length == 0)
							throw new MPException(String.Format("{0} {1}", CultureStrings.MessageCenterClientCondParsError, condition));
						String firsP;
						if (parces[0].IndexOf(GroupEqual) == 0 && parces[0].Length > GroupEqual.Length)
						{
							// Strips the prefix so the first value parses like the rest, e.g.
							// "G=3" yields "3".
							firsP = parces[0].Substring(GroupEqual.Length, parces[0].Length - GroupEqual.Length);
							isInGroup = true;
						}
						else
							if (parces[0].IndexOf(GroupNoEqual) == 0 && parces[0].Length > GroupNoEqual.Length)
						{
							firsP = parces[0].Substring(GroupNoEqual.Length, parces[0].Length - GroupNoEqual.Length);
							isInGroup = false;
						}
						else
							throw new MPException(String.Format("{0} {1}", CultureStrings.MessageCenterClientCondParsError, condition));

						// Every listed value must be an integer. The first comes from the stripped
						// piece, the rest straight from the split.
						for (int j = 0; j < parces.Length; j++)
						{
							String subParam;
							if (j == 0)
								subParam = firsP;
							else
								subParam = parces[j];
							if (!Int32.TryParse(subParam, out i))
								throw new MPException(String.Format("{0} {1}", CultureStrings.MessageCenterClientCondParsError, condition));
							clientGroups.Add(i);
						}
					}
					else
						if (subCond.Contains(ArtGroupEqual) || subCond.Contains(ArtGroupNoEqual))
					{
						if (wasTC)
							throw new MPException(String.Format("{0} {1}", CultureStrings.MessageCenterClientCondParsError, condition));
						wasTC = true;
						String[] parces = subCond.Split(GroupSeparator.ToCharArray());
						if (parces.Length == 0)
							throw new MPException(String.Format("{0} {1}", CultureStrings.MessageCenterClientCondParsError, condition));
						String firsP;
						if (parces[0].IndexOf(ArtGroupEqual) == 0 && parces[0].Length > ArtGroupEqual.Length)
						{
							firsP = parces[0].Substring(ArtGroupEqual.Length, parces[0].Length - ArtGroupEqual.Length);
							isInArtGroup = true;
						}
						else
							if (parces[0].IndexOf(ArtGroupNoEqual) == 0 && parces[0].Length > ArtGroupNoEqual.Length)
						{
							firsP = parces[0].Substring(ArtGroupNoEqual.Length, parces[0].Length - ArtGroupNoEqual.Length);
							isInArtGroup = false;
						}
						else
							throw new MPException(String.Format("{0} {1}", CultureStrings.MessageCenterClientCondParsError, condition));
						for (int j = 0; j < parces.Length; j++)
						{
							String subParam;
							if (j == 0)
								subParam = firsP;
							else
								subParam = parces[j];
							if (!Int32.TryParse(subParam, out i))
								throw new MPException(String.Format("{0} {1}", CultureStrings.MessageCenterClientCondParsError, condition));
							artGroups.Add(i);
						}
					}
					else
						if (subCond.Contains(ArtEqual) || subCond.Contains(ArtNoEqual))
					{
						if (wasT)
							throw new MPException(String.Format("{0} {1}", CultureStrings.MessageCenterClientCondParsError, condition));
						wasT = true;
						String[] parces = subCond.Split(GroupSeparator.ToCharArray());
						if (parces.Length == 0)
							throw new MPException(CultureStrings.MessageCenterClientCondParsError + ' ' + condition);
						String firsP;
						if (parces[0].IndexOf(ArtEqual) == 0 && parces[0].Length > ArtEqual.Length)
						{
							firsP = parces[0].Substring(ArtEqual.Length, parces[0].Length - ArtEqual.Length);
							isInArt = true;
						}
						else
							if (parces[0].IndexOf(ArtNoEqual) == 0 && parces[0].Length > ArtNoEqual.Length)
						{
							firsP = parces[0].Substring(ArtNoEqual.Length, parces[0].Length - ArtNoEqual.Length);
							isInArt = false;
						}
						else
							throw new MPException(CultureStrings.MessageCenterClientCondParsError + ' ' + condition);
						for (int j = 0; j < parces.Length; j++)
						{
							String subParam = (j == 0) ? firsP : parces[j];
							if (!Int32.TryParse(subParam, out i))
								throw new MPException(CultureStrings.MessageCenterClientCondParsError + ' ' + condition);
							arts.Add(i);
						}
					}
					else
						if (subCond.Contains(LoyEqual) || subCond.Contains(LoyNoEqual))
					{
						Loy loy = new Loy();
						String subCondLoyParam;
						// Only the first two characters decide the mode. Anything not starting
						// with "L=" is read as "L!=" and loses its first three characters.
						if (subCond.Substring(0, LoyEqual.Length) == LoyEqual) //LoyEqual
						{
							loy.IsInLoy = true;
							subCondLoyParam = subCond.Substring(LoyEqual.Length, subCond.Length - LoyEqual.Length);
						}
						else //LoyNoEqual
						{
							loy.IsInLoy = false;
							subCondLoyParam = subCond.Substring(LoyNoEqual.Length, subCond.Length - LoyNoEqual.Length);
						}
						// Empty entries are dropped, so "L=a,,b" gives a and b. The values stay
						// strings and are matched as text.
						String[] params_ = subCondLoyParam.Split(GroupSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

						foreach (string p in params_)
							loy.Loys.Add(p);

						// A loyalty part with no values rejects the condition.
						if (loy.Loys.Count > 0)
							loys.Add(loy);
						else
							throw new MPException(CultureStrings.MessageCenterClientCondParsError + ' ' + condition);
					}
				}
			}
			/// <summary>
			/// Сумма, с которой должно появиться сообщение на товарном чеке.
			/// </summary>
			Money summa;
			public Money Summa
			{ get { return summa; } }
			/// <summary>
			/// Группы товаров.
			/// </summary>
			public List<int> ArtGroups
			{ get { return artGroups; } }
			/// <summary>
			/// Товары.
			/// </summary>
			public List<int> Arts
			{ get { return arts; } }
			/// <summary>
			/// Значения лояльностной карты.
			/// </summary>
			public List<Loy> LoyaltyValues
			{ get { return loys; } }
			/// <summary>
			/// Проверять, попадает ли товар определенной группы, или наоборот.
			/// </summary>
			public Boolean IsInArtGroup
			{ get { return isInArtGroup; } }
			/// <summary>
			/// Проверять, попадает ли товар в список, или наоборот.
			/// </summary>
			public Boolean IsInArt
			{ get { return isInArt; } }
			/// <summary>
			/// Проверка применимости сообщения для клиента.
			/// </summary>
			/// <param name="client"></param>
			/// <returns></returns>
			public Boolean CheckGroup(Client client)
			{
				// With no client groups configured every client passes, even a missing one. With
				// groups configured a missing client fails in either mode. Otherwise the client's
				// group membership decides, inverted in "!=" mode.
				if (clientGroups.Count == 0)
					return true;
				if (client == null)
					return false;
				Boolean c = clientGroups.Contains(client.ClientGroupId);
				if (isInGroup)
					return c;
				else
					return !c;
			}
		}

		#endregion
		/// <summary>
		/// Keyed by receipt SystemNumber. Per message subsystem it holds the sum recorded when a
		/// message last fired for that receipt, and it is removed only on PaymentWindowRestore.
		/// </summary>
		System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<ICashDeskMessage, Money>> receipts = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<ICashDeskMessage, Money>>();
		public ReceiptSumMessageCenterClient()
		{
		}

		#region ICashDeskMessageClient Members
		private const String sumTag = "Sum";
		/// <summary>
		/// Tag names usable in message text, alongside ReceipNumber.
		/// </summary>
		private const String cltNameTag = "Client";

		public String ClientName
		{
			get { return CultureStrings.GALSARENReceiptSumName; }
		}
		public override Guid ClientId
		{
			get { return new Guid("{BFC1AA53-2820-4e44-A185-D8834093DB7F}"); }
		}
		public override Dictionary<string, string> InputSubsystemsInfo
		{
			get
			{
				var info = new Dictionary<string, string>();
				// All four subsystems are accepted; ReceiptSecondaryPrint has its own description.
				info.Add("BottomLine", CultureStrings.GALSARENReceiptSumBottomComment);
				info.Add("PaymentWindow", CultureStrings.GALSARENReceiptSumBottomComment);
				info.Add("ReceiptPrint", CultureStrings.GALSARENReceiptSumBottomComment);
				info.Add("ReceiptSecondaryPrint", CultureStrings.GALSARENReceiptSumSecondaryPrintBottomComment);
				return info;
			}
		}

		/// <summary>
		/// Инициализация клиента.
		/// </summary>
		/// <param name="inputSubsystem"></param>
		/// <param name="messages"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		protected override bool InitSubsystem(string inputSubsystem, List<MessageParam> messages, CashDeskMessageClientParam[] parameters)
		{
			messages.Clear();
			if (!InputSubsystemsInfo.ContainsKey(inputSubsystem))
				return false;
			foreach (CashDeskMessageClientParam parameter in parameters)
			{
				// An MPException from parsing drops only this parameter after logging it; the
				// remaining parameters are still read.
				try
				{
					String condition = parameter.Condition;
					MessageParam msgInfo = new MessageParam();
					msgInfo.Text = parameter.Text;
					msgInfo.ParseDateTime(ref condition);
					msgInfo.Parse(condition);
					// Ascending insertion by Summa: a new message goes before the first larger sum
					// and after equal ones, or at the end.
					for (int i = 0; i < messages.Count; i++)
						if (msgInfo.Summa < messages[i].Summa)
						{
							messages.Insert(i, msgInfo);
							break;
						}
					if (!messages.Contains(msgInfo))
						messages.Add(msgInfo);
				}
				catch (MPException ex)
				{
					Log.Write(ex, this);
					continue;
				}
			}
			return messages.Count > 0;
		}

		/// <summary>
		/// Реакция клинта на событие.
		/// </summary>
		/// <param name="msgSubsystem"></param>
		/// <param name="eventCode"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected override MessageInfo[] CheckEvent(ICashDeskMessage msgSubsystem, CashDeskEvents eventCode, Hashtable parameters,
			IEnumerable<MessageParam> subsystemMessages, IEnumerable<CashDeskEvents> events, Boolean receiptMustBeInPaymentMode)
		{
			List<MessageInfo> outMessages = new List<MessageInfo>();
			// PaymentWindowRestore is handled even if it is not subscribed, because it clears the
			// receipt's record.
			if (new List<CashDeskEvents>(events).Contains(eventCode) || (int)eventCode == (int)CashDeskEvents.PaymentWindowRestore)
			{
				if (parameters.Contains(CashDeskEventInfo.Receipt))
				{
					Receipt receipt = parameters[CashDeskEventInfo.Receipt] as Receipt;
					if (receipt != null)
					{
						if ((int)eventCode == (int)CashDeskEvents.PaymentWindowRestore)
							receipts.Remove(receipt.SystemNumber);
						else
						{
							if (receiptMustBeInPaymentMode)
								if (!receipt.IsPaymentMode)
									return outMessages.ToArray();
							// StartPaymentWindow re-arms payment-window messages, and PrintReceipt
							// re-arms both print subsystems, by setting their marks back to zero.
							if ((int)eventCode == (int)CashDeskEvents.StartPaymentWindow)
							{
								if (receipts.ContainsKey(receipt.SystemNumber))
									receipts[receipt.SystemNumber][PaymentWindowMessageSubsystem] = new Money(0);
							}
							if ((int)eventCode == (int)CashDeskEvents.PrintReceipt)
							{
								if (receipts.ContainsKey(receipt.SystemNumber))
									receipts[receipt.SystemNumber][ReceiptPrintMessageSubsystem] = new Money(0);
							}
							if ((int)eventCode == (int)CashDeskEvents.PrintReceipt)
							{
								if (receipts.ContainsKey(receipt.SystemNumber))
									receipts[receipt.SystemNumber][ReceiptSecondaryPrintMessageSubsystem] = new Money(0);
							}
							// The client comes from the receipt discount. Without one, cl stays
							// null and only messages without client groups can fire.
							Client cl = null;
							if (receipt.ReceiptDiscount != null)
								cl = receipt.ReceiptDiscount.Client;
							if (!receipts.ContainsKey(receipt.SystemNumber))
							{
								var info = new Dictionary<ICashDeskMessage, Money>();
								info.Add(BottomLineMessageSubsystem, new Money(0));
								info.Add(PaymentWindowMessageSubsystem, new Money(0));
								info.Add(ReceiptPrintMessageSubsystem, new Money(0));
								info.Add(ReceiptSecondaryPrintMessageSubsystem, new Money(0));
								receipts.Add(receipt.SystemNumber, info);
							};
							// s is read once before the loop, so all qualifying thresholds fire in
							// one call. The stored value is the sum of the last message to fire.
							Money s = receipts[receipt.SystemNumber][msgSubsystem];
							foreach (MessageParam i in subsystemMessages)
							{
								if (!i.CheckDateTime(receipt.DiscountDateTime)) continue;

								var receiptSum = receipt.ReceiptSum;
								// Client groups alone keep the full receipt total. Any article,
								// group or loyalty filter replaces it with the total of the
								// non-cancelled items that GetSubSum accepts.
								if ((i.ArtGroups.Count > 0) || (i.Arts.Count > 0) || (i.LoyaltyValues.Count > 0))
								{
									Decimal subSum = default(decimal);
									foreach (Receipt.ReceiptItem ri in receipt.ReceiptItems)
										if (!ri.IsCancel)
											subSum = GetSubSum(ri, i, subSum);
									receiptSum = new Money(subSum);
								}
								// The comparison is inclusive, so a Summa of 500 fires at exactly
								// 500. Example with thresholds 500 and 1000: a receipt first seen
								// at 700 fires 500 and stores 700. A later 1100 fires only 1000,
								// since 500 is below the stored 700.
								if (receiptSum >= i.Summa && i.Summa >= s && i.CheckGroup(cl))
								{
									receipts[receipt.SystemNumber][msgSubsystem] = receiptSum;
									outMessages.Add(ParseMessageStirng(i.Text, receiptSum, cl, receipt));
								}
							}
						}
					}
				}
			}
			return outMessages.ToArray();
		}
		/// <summary>
		/// Метод, рассчитывающий сумму по чеку для клиентов, в котором в условии указываются группы или отдельные товары.
		/// </summary>
		/// <param name="receiptItem">Итем чека.</param>
		/// <param name="msgInfo">Описатель параметров клиента.</param>
		/// <param name="subSum">Текущая накопленая сумма продаж товаров, удовлетворяющих условию из MessageParam.</param>
		/// <returns>Новая накопленая сумма продаж товаров, удовлетворяющих условию из MessageParam.</returns>
		private Decimal GetSubSum(Receipt.ReceiptItem receiptItem, MessageParam msgInfo, Decimal subSum)
		{
			// The item adds either its TotalCost or nothing to subSum, and the caller folds this
			// over all non-cancelled items.
			var art = receiptItem.GetArticle();
			Decimal sum;//сумма, на которую будет увеличен subSum (receiptItem.TotalCost)
			//проверяем входит ли товар в один из заданных
			Boolean wasSimilar = false;//входит ли товар в один из товаров
			Boolean wasGroup = false;//входит ли товар в одну из групп
			Boolean wasLoy = false; //входит ли товар в одно из значений лояльностной карты
			Boolean loys = false; //входит ли товар в одно из значений лояльностной карты

			// Matching tries articles, then article groups, then loyalty filters, and stops at the
			// first kind that matches. So an article listed under T= counts even if its group is
			// excluded by C!=.
			foreach (int i in msgInfo.Arts)
			{
				if (art.ArticleId == i)
				{
					wasSimilar = true;
					break;
				}
			}
			if (!wasSimilar)
				foreach (int i in msgInfo.ArtGroups)
					if (art.ContainsGroup(i))
					{
						wasGroup = true;
						break;
					}
			if (!wasSimilar && !wasGroup)
				foreach (var v in msgInfo.LoyaltyValues)
				{
					// A loyalty filter matches only when all its values are on the item. The first
					// such filter decides, and its mode is kept in wasLoy.
					int n = 0;
					foreach(var i in v.Loys)
						if(receiptItem.ExtValuesOfLoyalty.Contains(i))
							n++;
					if (n == v.Loys.Count && n > 0)
					{
						loys = true;
						wasLoy = v.IsInLoy;
					}
					if (loys) break;
				}
			//решаем, нужно ли учитывать товар при подсчете
			if (wasSimilar && !msgInfo.IsInArt)
				sum = 0;
			else
				if (wasGroup && !msgInfo.IsInArtGroup)
					sum = 0;
				else
					if (loys && !wasLoy)
						sum = 0;
					else//пришли сюда -> условие выполняется
						//если есть элементы по товарам или группам или лояльностным картам, и по нашему условию - ДА
						if ((!wasSimilar && !wasGroup && !loys) && //не в группе и не в товарах
							((msgInfo.IsInArt && msgInfo.Arts.Count > 0)                    //в режиме "входит в..." и товары заданы
							|| (msgInfo.IsInArtGroup && msgInfo.ArtGroups.Count > 0)        //в одной из групп
							|| (msgInfo.LoyaltyValues.Exists(l => l.IsInLoy && l.Loys.Count > 0)) //входит в превелигерованной карте или в одной из карт лояльностной карте
							))
							sum = 0;
						else
							sum = receiptItem.TotalCost.DecimalAmount;
			// sum is zero when the item matched a filter in "!=" mode. It is also zero when the
			// item matched nothing while some inclusive filter exists (T= or C= with values, or
			// any L= part). Otherwise it is the item's TotalCost. Example for "0;C!=7": an item in
			// group 8 matches nothing and no inclusive filter exists, so it counts, while an item
			// in group 7 adds zero.
			return subSum + sum;
		}

		/// <summary>
		/// Форматирование сообщения.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="sum"></param>
		/// <param name="client"></param>
		/// <param name="receipt"></param>
		/// <returns></returns>
		private MessageInfo ParseMessageStirng(string message, Money sum, Client client, Receipt receipt)
		{
			Dictionary<String, String> tags = new Dictionary<string, string>();
			tags.Add(sumTag, sum.ToString());
			// The Client tag gets a single space when there is no client.
			tags.Add(cltNameTag, (client != null) ? client.ClientName : " ");
			if(receipt != null)
				tags.Add("ReceipNumber", receipt.ReceiptBarcode);
			return ParseMessageString(message, tags, receipt);
		}

		/// <summary>
		/// События нижней строки.
		/// </summary>
		protected override CashDeskEvents[] BottomLineEvents
		{
			// These three events drive the bottom-line subsystem.
			get { return new CashDeskEvents[] { CashDeskEvents.ArticleCallWithPrice, CashDeskEvents.ErrorPaymentWindow, CashDeskEvents.StartZReportMode }; }
		}

		ICashDeskMessageClientParamLoader ICashDeskMessageClient.ParametersLoader
		{
			get
			{
				// Explicit interface member forwarding to the base loader.
				return base.ParametersLoader;
			}
			set
			{
				base.ParametersLoader = value;
			}
		}
		#endregion
	}
}
