/*
 * Lays out the body of a cheque template. Positions added to the band are not placed at once: they
 * are collected by group name into GroupItem buckets, each holding item positions and at most one
 * summary position of each type. PrepareItemForPrint later turns the buckets into the band's
 * children in a fixed order (group title, column header, separator, items, separator, sorted
 * summaries, then a blank row between groups) and sets the band height to the number of rows
 * produced. Column widths, print flags and indent set on the band are copied onto each position as
 * it is added. SaveState and LoadState store the settings as named values and all buckets as one
 * binary value, so both must use the same keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using QuaneRen.Globals.PrintService.Templates.Cheque.Positions;
using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Globals.PrintService.Templates;

namespace QuaneRen.Globals.PrintService.Templates.Cheque
{
	[TemplateEditorComponent]
	public sealed class ChequeBody : ChequeBaseTemplateBand
	{
		/// <summary>
		/// Summary rows default to the order Sum (index 0, the field default), then Discount (1),
		/// then Total (2). The starting height of six rows is replaced in PrepareItemForPrint by
		/// the real child count.
		/// </summary>
		public ChequeBody() : base(false)
		{
			discountSumIndex = 1;
			totalSumIndex = 2;

			this.SeparatorLineChar = '-';
			this.printWorth = true;
			this.printPrice = true;
			this.printHeader = true;
			this.printDiscountItem = true;
			this.printArtNameNewLine = true;

			this.bellsCount = 0;

			this.prinatSummaryPosition = true;
			this.QuantityLength = 6;
			this.priceLength = 8;
			this.worthLength = 7;
			this.discountItemLength = 7;

			// Keeps the current width and changes only the height in rows.
			base.TextSize = new Size(base.TextSize.Width, 6);
		}

		#region [Свойства времени проектирования]

		/// <summary>
		/// Each read builds a new toolbox entry. Its factory delegate creates a fresh ChequeBody
		/// with the constructor defaults.
		/// </summary>
		public override IToolboxItem ToolboxItem
        {
			get 
            { 
                return new ToolboxItem(CultureStrings.ChequeBodyTemplateBand, "ChequeBody", new TemplateGroup(ComponentType.Layout), 
                    delegate ()
                    {
                        return new ChequeBody();
                    });
            }
		}

		#endregion

		#region [Общие настройки печатаемой части]
		/// <summary>
		/// Returns false for every instance, whatever the band's contents or settings.
		/// </summary>
		public override bool EnabelRemove()
		{
			return false;
		}

		/// <summary>
		/// The null character '\0' turns off both separator rows in PrepareItemForPrint. Any other
		/// character is repeated across the full band width.
		/// </summary>
		private char separatorLineChar;
		[TemplatePropertyName("Символ разделитель")]
		public char SeparatorLineChar
		{
			set
			{
				this.separatorLineChar = value;
			}
			get
			{
				return this.separatorLineChar;
			}
		}

		private int indent;
		[TemplatePropertyName("Отступ, символов")]
		public int Indent
		{
			get
			{
				return this.indent;
			}
			// Rejects negatives and raises OnRefreshNeeded only on an actual change, unlike the
			// column lengths, which change silently. The value reaches string positions only as
			// they are added through AddPositionInternal.
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value");
				if (this.indent == value)
					return;
				this.indent = value;
				OnRefreshNeeded(new EventArgs());
			}
		}

		/// <summary>
		/// Column widths in characters: negative values throw and zero is accepted. They are copied
		/// onto receipt positions when those are added, so changing a width later does not alter
		/// positions already collected. The column header is built fresh in each
		/// PrepareItemForPrint.
		/// </summary>
		private int quantityLength;
		[TemplatePropertyName("Длина поля Количество")]
		public int QuantityLength
		{
			get
			{
				return this.quantityLength;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value");
				if (value == this.quantityLength)
					return;
				this.quantityLength = value;
			}
		}

		private int priceLength;
		[TemplatePropertyName("Длина поля Цены")]
		public int PriceLength
		{
			get
			{
				return this.priceLength;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value");
				if (value == this.priceLength)
					return;
				this.priceLength = value;
			}
		}

		private int worthLength;
		[TemplatePropertyName("Длина поля Стоимости")]
		public int WorthLength
		{
			get
			{
				return this.worthLength;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value");
				if (value == this.worthLength)
					return;
				this.worthLength = value;
			}
		}

		private int discountItemLength;
		[TemplatePropertyName("Длина поля Скидка позиции")]
		public int DiscountItemLength
		{
			get
			{
				return this.discountItemLength;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value");
				if (value == this.discountItemLength)
					return;
				this.discountItemLength = value;
			}
		}

		/// <summary>
		/// When true, PrepareItemForPrint puts each ChequeReceiptPosition's ArticleName on its own
		/// string row just above the position.
		/// </summary>
		private bool printArtNameNewLine;
		[TemplatePropertyName("Печать Наименование отдельной строкой")]
		public bool PrintArtNameNewLine
		{
			get
			{
				return this.printArtNameNewLine;
			}
			set
			{
				if (this.printArtNameNewLine == value)
					return;
				this.printArtNameNewLine = value;
			}
		}

		private bool printPrice;
		[TemplatePropertyName("Печать поля Цена")]
		public bool PrintPrice
		{
			get
			{
				return this.printPrice;
			}
			set
			{
				if (this.printPrice == value)
					return;
				this.printPrice = value;
			}
		}

		private bool printWorth;
		[TemplatePropertyName("Печать поля Стоимости")]
		public bool PrintWorth
		{
			get
			{
				return this.printWorth;
			}
			set
			{
				if (this.printWorth == value)
					return;
				this.printWorth = value;
			}
		}

		private bool printDiscountItem;
		[TemplatePropertyName("Печать поля Скидка позиции")]
		public bool PrintDiscountItem
		{
			get
			{
				return this.printDiscountItem;
			}
			set
			{
				if (this.printDiscountItem == value)
					return;
				this.printDiscountItem = value;
			}
		}

		private bool printHeader;
		[TemplatePropertyName("Печать заголовка фактуры")]
		public bool PrintHeader
		{
			get
			{
				return this.printHeader;
			}
			set
			{
				if (this.printHeader == value)
					return;
				this.printHeader = value;
			}
		}

		/// <summary>
		/// When false, AddPositionInternal drops new summary positions and PrepareItemForPrint
		/// skips any already collected.
		/// </summary>
		private bool prinatSummaryPosition;
		[TemplatePropertyName("Печать общей суммы")]
		public bool PrintSummaryPosition
		{
			get
			{
				return this.prinatSummaryPosition;
			}
			set
			{
				if (this.prinatSummaryPosition == value)
					return;
				this.prinatSummaryPosition = value;
			}
		}

		/// <summary>
		/// No range check: any integer, including a negative one, is stored and persisted. Inside
		/// this band it is only saved and loaded.
		/// </summary>
		private int bellsCount;
		[TemplatePropertyName("Количество звонков")]
		public int BellsCount
		{
			get
			{
				return this.bellsCount;
			}
			set
			{
				if (this.bellsCount == value)
					return;
				this.bellsCount = value;
			}
		}

		/// <summary>
		/// Used for the column header row. The three summary fonts below are assigned by summary
		/// type in PrepareItemForPrint, replacing whatever font those positions had.
		/// </summary>
		private FontSizeType headerFontSizeType;
		[TemplatePropertyName("Шрифт заголовка")]
		[Category("Behavior")]
		[TypeConverter(typeof(FontSizeConverter))]
		public FontSizeType HeaderFontSizeType
		{
			set
			{
				this.headerFontSizeType = value;
			}
			get
			{
				return this.headerFontSizeType;
			}
		}

		private FontSizeType sumFontSizeType;
		[TemplatePropertyName("Шрифт суммы")]
		[Category("Behavior")]
		[TypeConverter(typeof(FontSizeConverter))]
		public FontSizeType SumFontSizeType
		{
			set
			{
				this.sumFontSizeType = value;
			}
			get
			{
				return this.sumFontSizeType;
			}
		}

		private FontSizeType discountFontSizeType;
		[TemplatePropertyName("Шрифт скидки")]
		[Category("Behavior")]
		[TypeConverter(typeof(FontSizeConverter))]
		public FontSizeType DiscountFontSizeType
		{
			set
			{
				this.discountFontSizeType = value;
			}
			get
			{
				return this.discountFontSizeType;
			}
		}

		private FontSizeType totalFontSizeType;
		[TemplatePropertyName("Шрифт итога")]
		[Category("Behavior")]
		[TypeConverter(typeof(FontSizeConverter))]
		public FontSizeType TotalFontSizeType
		{
			set
			{
				this.totalFontSizeType = value;
			}
			get
			{
				return this.totalFontSizeType;
			}
		}

		/// <summary>
		/// Sort keys for summary rows, where lower prints first. Rows with equal keys come out in
		/// no guaranteed relative order, since List.Sort is not stable.
		/// </summary>
		private int sumIndex;
		[TemplatePropertyName("Индекс поля суммы")]
		public int SumIndex
		{
			get
			{
				return this.sumIndex;
			}
			set
			{
				this.sumIndex = value;
			}
		}

		private int discountSumIndex;
		[TemplatePropertyName("Индекс поля скидки")]
		public int DiscountSumIndex
		{
			get
			{
				return this.discountSumIndex;
			}
			set
			{
				this.discountSumIndex = value;
			}
		}

		private int totalSumIndex;
		[TemplatePropertyName("Индекс поля итога")]
		public int TotalSumIndex
		{
			get
			{
				return this.totalSumIndex;
			}
			set
			{
				this.totalSumIndex = value;
			}
		}

		/// <summary>
		/// One bucket per distinct group name, serialized whole by SaveItemPositions. An empty name
		/// produces no title row.
		/// </summary>
		[Serializable]
		class GroupItem
		{
			private string groupName = "";
			private List<ChequeBasePosition> itemsList = new List<ChequeBasePosition>();
			private List<ChequeSummaryReceiptPosition> summaryList = new List<ChequeSummaryReceiptPosition>();
			public GroupItem(string groupName)
			{
				this.groupName = groupName;
			}
			public string GroupName
			{
				get
				{
					return this.groupName;
				}
			}

			public List<ChequeBasePosition> ItemsList
			{
				get
				{
					return this.itemsList;
				}
			}

			public List<ChequeSummaryReceiptPosition> SummaryList
			{
				get
				{
					return this.summaryList;
				}
			}
		}

		/// <summary>
		/// Buckets are kept in the order their group names were first seen, which is also the order
		/// groups are printed.
		/// </summary>
		private List<GroupItem> chequeItemPositions = new List<GroupItem>();

		#region Сортировка полей итогов
		/// <summary>
		/// Maps a summary type to its configured sort key. Any type other than Discount, Sum or
		/// Total throws, which would abort the sort in PrepareItemForPrint.
		/// </summary>
		private int GetSummaryPositionIndex(ReceiptSummaryPositionType summaryPositionType)
		{
			switch (summaryPositionType)
			{
				case ReceiptSummaryPositionType.Discount:
					return this.DiscountSumIndex;
				case ReceiptSummaryPositionType.Sum:
					return this.SumIndex;
				case ReceiptSummaryPositionType.Total:
					return this.TotalSumIndex;
				default:
					throw new ArgumentException("Unknown summaryPositionType: " + 
						summaryPositionType.ToString());
			}
		}
		#endregion
		/// <summary>
		/// Builds the band's child rows from every bucket. Example: one unnamed group with header
		/// and separator on, three receipt items with PrintArtNameNewLine off, and two summaries
		/// gives header, separator, three items, separator and two summaries. That is eight rows,
		/// which becomes the band height.
		/// </summary>
		public override void PrepareItemForPrint(TemplatePrintInfo.FontRatio fontRatio)
		{
			for (int i = 0; i < this.chequeItemPositions.Count; ++i)
			{
				GroupItem gi = this.chequeItemPositions[i];

				#region Настройка фонтов позиций суммирования
				for (int y = 0; y < gi.SummaryList.Count; y++)
				{
					if (gi.SummaryList[y].PositionType == ReceiptSummaryPositionType.Discount)
					{
						gi.SummaryList[y].FontSizeType = this.DiscountFontSizeType;
					}
					if (gi.SummaryList[y].PositionType == ReceiptSummaryPositionType.Sum  )
					{
						gi.SummaryList[y].FontSizeType = this.SumFontSizeType;
					}
					if (gi.SummaryList[y].PositionType == ReceiptSummaryPositionType.Total)
					{
						gi.SummaryList[y].FontSizeType = this.TotalFontSizeType;
					}
				}
				#endregion
				// With the default keys the order becomes Sum (0), then Discount (1), then Total
				// (2).
				gi.SummaryList.Sort(delegate(ChequeSummaryReceiptPosition x, ChequeSummaryReceiptPosition y)
				{
					return GetSummaryPositionIndex(x.PositionType) - GetSummaryPositionIndex(y.PositionType);
				});

				#region Добавляем позицию группы
				// An unnamed group gets no title row.
				if (gi.GroupName.Length > 0)
				{
					ChequeStringPosition groupPosition = new ChequeStringPosition(gi.GroupName);
					this.AddPositionInternalBase(groupPosition);
				}
				#endregion

				#region Добавляем шапку
				if (this.PrintHeader)
				{
					ChequeColumnNamesPosition headerPosition = new ChequeColumnNamesPosition();
					headerPosition.FontSizeType = this.HeaderFontSizeType;
					headerPosition.PriceLength = this.PriceLength;
					headerPosition.PrintPrice = this.PrintPrice;
					headerPosition.PrintWorth = this.PrintWorth;
					headerPosition.QuantityLength = this.QuantityLength;
					headerPosition.WorthLength = this.WorthLength;
					// Set to false whatever the band setting is, so the header is always one row.
					headerPosition.PrintArtNameNewLine = false;
					headerPosition.PrintDiscountItem = this.PrintDiscountItem;
					headerPosition.DiscountItemLength = this.DiscountItemLength;
					this.AddPositionInternalBase(headerPosition);
				}
				#endregion

				#region Добавляем разделитель
				if (this.SeparatorLineChar != '\0')
				{
					// The separator spans the band width in characters, TextSize.Width.
					ChequeStringPosition sl = new ChequeStringPosition(new string(this.SeparatorLineChar,
						base.TextSize.Width));
					this.AddPositionInternalBase(sl);
				}
				#endregion

				#region Добавляем позиции чека
				foreach (ChequeBasePosition position in gi.ItemsList)
				{
					// Only ChequeReceiptPosition instances get the separate name row. Any other
					// position is added unchanged.
					if (this.PrintArtNameNewLine)
					{
						ChequeReceiptPosition bp = position as ChequeReceiptPosition;
						if (bp != null)
						{
							this.AddPositionInternalBase(new ChequeStringPosition(bp.ArticleName));
							this.AddPositionInternalBase(position);
							continue;
						}
					}
					this.AddPositionInternalBase(position);
				}
				#endregion
				#region Добавляем разделитель
				if (this.SeparatorLineChar != '\0')
				{
					ChequeStringPosition sl = new ChequeStringPosition(new string(this.SeparatorLineChar,
						base.TextSize.Width));
					this.AddPositionInternalBase(sl);
				}
				#endregion

				#region Добавляем позиции суммирования
				if (this.PrintSummaryPosition)
				{
					foreach (ChequeBasePosition position in gi.SummaryList)
					{
						this.AddPositionInternalBase(position);
					}
				}
				#endregion

				#region Разделитель между группами
				// Adds a blank row after every group except the last, so N groups add N-1 spacer
				// rows.
				if (i < (this.chequeItemPositions.Count - 1))
				{
					ChequeStringPosition sl = new ChequeStringPosition("");
					this.AddPositionInternalBase(sl);

				}
				#endregion

			}

			#region Подготавливаем подлежащие печати элементы
			// The height is set to the final child count before the base preparation runs, so the
			// base sees one row per child.
			base.TextSize = new Size(base.TextSize.Width, this.Childs.Count);
			base.PrepareItemForPrint(fontRatio);
			#endregion
		}

		#endregion

		#region Переопределенные методы
		internal override ChequePart BandType
		{
			get
			{
				return ChequePart.Body;
			}
		}

		/// <summary>
		/// Writes the group count before the binary value so that LoadState can skip reading the
		/// blob when there are no groups.
		/// </summary>
		protected override void SaveState(XmlIniFile file)
		{
			base.SaveState(file);

			file.WriteChar("SeparatorLineChar", this.SeparatorLineChar);
			file.WriteInt32("BodyIndent", this.Indent);
			file.WriteBool("PrintArtNameNewLine", this.PrintArtNameNewLine);
			file.WriteBool("PrintPrice", this.PrintPrice);
			file.WriteBool("PrintWorth", this.PrintWorth);
			file.WriteBool("PrintDiscountItem", this.PrintDiscountItem);
			file.WriteInt32("QuantityLength", this.QuantityLength);
			file.WriteInt32("PriceLength", this.PriceLength);
			file.WriteInt32("WorthLength", this.WorthLength);
			file.WriteInt32("DiscountItemLength", this.DiscountItemLength);
			file.WriteBool("PrintHeader", this.PrintHeader);
			file.WriteBool("PrintSummaryPosition", this.PrintSummaryPosition);
			file.WriteInt32("BellsCount", this.BellsCount);
			file.WriteInt32("HeaderFontSize", (int)this.HeaderFontSizeType);
			file.WriteInt32("SumFontSize", (int)this.SumFontSizeType);
			file.WriteInt32("TotalFontSize", (int)this.TotalFontSizeType);
			file.WriteInt32("DiscountFontSize", (int)this.DiscountFontSizeType);
			file.WriteInt32("SumIndex", this.SumIndex);
			file.WriteInt32("DiscountSumIndex", this.DiscountSumIndex);
			file.WriteInt32("TotalSumIndex", this.TotalSumIndex);
			file.WriteInt32("SummaryReceiptPositionCount", this.chequeItemPositions.Count);

			SaveItemPositions(file, "SummaryReceiptPosition");
		}

		/// <summary>
		/// Each read falls back to the current value when its key is missing. Values go through the
		/// property setters, so a stored negative Indent or column length throws
		/// ArgumentOutOfRangeException. A zero or missing group count resets the buckets to empty
		/// without reading the binary value.
		/// </summary>
		protected override void LoadState(XmlIniFile file, TemplateItemFactory factory)
		{
			base.LoadState(file, factory);

			this.SeparatorLineChar = file.ReadChar("SeparatorLineChar",
				this.SeparatorLineChar);
			this.Indent = file.ReadInt32("BodyIndent", this.Indent);
			this.PrintArtNameNewLine = file.ReadBool("PrintArtNameNewLine", this.PrintArtNameNewLine);
			this.PrintPrice = file.ReadBool("PrintPrice", this.PrintPrice);
			this.PrintWorth = file.ReadBool("PrintWorth", this.PrintWorth);
			this.PrintDiscountItem = file.ReadBool("PrintDiscountItem", this.PrintDiscountItem);
			this.QuantityLength = file.ReadInt32("QuantityLength", this.QuantityLength);
			this.PriceLength = file.ReadInt32("PriceLength", this.PriceLength);
			this.WorthLength = file.ReadInt32("WorthLength", this.WorthLength);
			this.DiscountItemLength = file.ReadInt32("DiscountItemLength", this.DiscountItemLength);
			this.PrintHeader = file.ReadBool("PrintHeader", this.PrintHeader);
			this.PrintSummaryPosition = file.ReadBool("PrintSummaryPosition", this.PrintSummaryPosition);
			this.BellsCount = file.ReadInt32("BellsCount", this.BellsCount);
			// Fonts are stored as integers, and the cast accepts any number without checking that
			// it names a FontSizeType member.
			this.HeaderFontSizeType = (FontSizeType)file.ReadInt32("HeaderFontSize", 
				(int)this.HeaderFontSizeType);
			this.SumFontSizeType = (FontSizeType)file.ReadInt32("SumFontSize",
				(int)this.SumFontSizeType);
			this.TotalFontSizeType = (FontSizeType)file.ReadInt32("TotalFontSize",
				(int)this.TotalFontSizeType);
			this.DiscountFontSizeType = (FontSizeType)file.ReadInt32("DiscountFontSize",
				(int)this.DiscountFontSizeType);
			this.SumIndex = file.ReadInt32("SumIndex", this.SumIndex);
			this.DiscountSumIndex = file.ReadInt32("DiscountSumIndex", this.DiscountSumIndex);
			this.TotalSumIndex = file.ReadInt32("TotalSumIndex", this.TotalSumIndex);

			if (file.ReadInt32("SummaryReceiptPositionCount", 0) > 0)
			{
				LoadItemPositions(file, "SummaryReceiptPosition");
			} 
			else
			{
				this.chequeItemPositions = new List<GroupItem>();
			}
		}

		/// <summary>
		/// AllowIntersect is forced on only while ChequeBodyTemplate.CalculateItemPosition runs for
		/// this band. Afterwards the previous value is restored.
		/// </summary>
		protected override void OnChildAdded(ChildEventArgs args)
		{
			base.OnChildAdded(args);

			bool ai = this.AllowIntersect;
			this.AllowIntersect = true;
			ChequeBodyTemplate.CalculateItemPosition(this);
			this.AllowIntersect = ai;
		}

		/// <summary>
		/// Draws a light grey vertical guide at the indent column over the full height. For
		/// example, a character width of 8 and Indent 3 put it at x = 24. Nothing is drawn when
		/// Indent is 0.
		/// </summary>
		protected override void DrawItem(Graphics g)
		{
			base.DrawItem(g);

			if (this.Indent == 0)
				return;

			g.DrawLine(new Pen(new SolidBrush(Color.LightGray)), 
				new Point(this.CharSize.Width * this.Indent, 0),
				new Point(this.CharSize.Width * this.Indent, this.PixelSize.Height));
		}

		/// <summary>
		/// Replaces the base add, so positions go into buckets instead of Childs. They reach Childs
		/// only through AddPositionInternalBase during PrepareItemForPrint.
		/// </summary>
		protected override void AddPositionInternal(ChequeBasePosition position,
			AddToChildsDelegate addDelegate)
		{
			ChequeSummaryReceiptPosition summaryPosition = position as ChequeSummaryReceiptPosition;
			ChequeBaseReceiptPosition receiptPosition = position as ChequeBaseReceiptPosition;
			ChequeBaseStringPosition stringPosition = position as ChequeBaseStringPosition;

			if (stringPosition != null)
			{
				stringPosition.Indent = this.Indent;
			}
			if (receiptPosition != null)
			{
				receiptPosition.PriceLength = this.PriceLength;
				receiptPosition.PrintPrice = this.PrintPrice;
				receiptPosition.PrintWorth = this.PrintWorth;
				receiptPosition.QuantityLength = this.QuantityLength;
				receiptPosition.WorthLength = this.WorthLength;
				receiptPosition.DiscountItemLength = this.DiscountItemLength;
				receiptPosition.PrintDiscountItem = this.PrintDiscountItem;
				receiptPosition.PrintArtNameNewLine = this.PrintArtNameNewLine;
			}

			// A non-summary position goes into its group's bucket, and the bucket is created the
			// first time its name is seen.
			if (summaryPosition == null)
			{
				GroupItem gi = FindGroupItem(position.GroupName);
				if (gi == null)
				{
					gi = new GroupItem(position.GroupName);
					this.chequeItemPositions.Add(gi);
				}
				gi.ItemsList.Add(position);
			}
			else
			{
				// A summary position is silently dropped when PrintSummaryPosition is off.
				if (this.PrintSummaryPosition)
				{
					GroupItem gi = FindGroupItem(position.GroupName);
					if (gi == null)
					{
						gi = new GroupItem(position.GroupName);
						this.chequeItemPositions.Add(gi);
					}
					// Allows at most one summary of each type per group. A second Sum in the same
					// group throws ChequeTemplateException.
					foreach (ChequeSummaryReceiptPosition sp in gi.SummaryList)
					{
						if (sp.PositionType == summaryPosition.PositionType)
							throw new ChequeTemplateException(CultureStrings.SummaryFieldAlredyAdded);
					}
					gi.SummaryList.Add(summaryPosition);
				}
			}
		}

		/// <summary>
		/// Searches the buckets one by one with a case-sensitive, culture-aware name comparison.
		/// Returns null when no bucket matches.
		/// </summary>
		private GroupItem FindGroupItem(string groupName)
		{
			foreach (GroupItem gi in this.chequeItemPositions)
			{
				if (string.Compare(groupName, gi.GroupName, false) == 0)
					return gi;
			}
			return null;
		}

		/// <summary>
		/// Calls the base implementation directly with a delegate that appends to Childs, skipping
		/// the bucketing override. Calling AddPositionInternal here instead would put the rows back
		/// into the buckets.
		/// </summary>
		private void AddPositionInternalBase(ChequeBasePosition position)
		{
			base.AddPositionInternal(position, delegate(TemplateItem item)
			{
				this.Childs.Add(item);
			});
		}

		#region [Сериализация/ десериализация группы итогов структуры ввода]
		/// <summary>
		/// Serializes the whole bucket list, including every position in it, into a single binary
		/// value under key.
		/// </summary>
		private void SaveItemPositions(XmlIniFile iniFile, string key)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			using (MemoryStream stream = new MemoryStream())
			{
				formatter.Serialize(stream, this.chequeItemPositions);
				iniFile.WriteBinary(key, stream.ToArray());
			}
		}
		/// <summary>
		/// A missing value leaves the buckets empty. Otherwise the list is deserialized, with the
		/// ChequeBasePosition.PositionBinder mapping the stored type names to types.
		/// </summary>
		private void LoadItemPositions(XmlIniFile iniFile, string key)
		{
			byte[] data = iniFile.ReadBinary(key, null);
			if (data == null)
			{
				this.chequeItemPositions = new List<GroupItem>();
				return;
			}
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new ChequeBasePosition.PositionBinder();
			using (MemoryStream stream = new MemoryStream(data))
			{
				this.chequeItemPositions = formatter.Deserialize(stream) as List<GroupItem>;
			}
		}
		#endregion
		#endregion
	}
}
