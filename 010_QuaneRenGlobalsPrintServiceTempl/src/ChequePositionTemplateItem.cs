using System;
using System.Drawing;

using QuaneRen.Globals.PrintService.Templates.Cheque.Positions;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates.Cheque
{
	/// <summary>
	/// One row of a band that prints a receipt position across the band's width.
	/// Positions are added at print time only, so the item is not in the toolbox.
	/// </summary>
	internal sealed class ChequePositionTemplateItem : TemplateItem
	{
		private ChequeBasePosition position;
		private object printData;

		public ChequePositionTemplateItem(ChequeBasePosition position) : base()
		{
			this.position = position;
			this.HorizontallFill = true;
			this.TextSize = new Size(this.TextSize.Width, 1);
		}

		public ChequeBasePosition Position
		{
			get
			{
				return this.position;
			}
		}

		public FontSizeType FontSizeType
		{
			get
			{
				return this.position.FontSizeType;
			}
		}

		public PageItemType ItemType
		{
			get
			{
				return this.position.ItemType;
			}
		}

		public override IToolboxItem ToolboxItem
		{
			get
			{
				return new ToolboxItem("ChequePosition", "ChequePosition", new TemplateGroup(), null);
			}
		}

		public override void PrepareItemForPrint(FontRatio fontRatio)
		{
			ChequeBaseStringPosition stringPosition = this.position as ChequeBaseStringPosition;
			if (stringPosition != null)
			{
				stringPosition.PositionLength = this.Parent != null ? this.Parent.TextSize.Width : this.TextSize.Width;
			}
			this.printData = this.position.GetDataForPrint(fontRatio);
		}

		public override object GetItemDataInTextPosition(int textHeightPosition)
		{
			return this.printData;
		}
	}
}
