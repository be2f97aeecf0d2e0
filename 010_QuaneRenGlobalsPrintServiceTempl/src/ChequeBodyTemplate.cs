using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using QuaneRen.Globals.PrintService.Templates.Cheque.Positions;
using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Globals.TemplatePrintInfo.CorePrint;
using QuaneRen.Globals.Units;

namespace QuaneRen.Globals.PrintService.Templates.Cheque
{
	/// <summary>
	/// Cheque template: the header, the body with the receipt positions and sums, the footer,
	/// one under the other. A receipt is printed by adding its positions and sums, giving its
	/// values (SetExpressionDataSource) and taking the printable document (GetTemplatePrinter).
	/// </summary>
	public sealed class ChequeBodyTemplate : BaseBodyTemplate
	{
		private TemplateType templateType;
		private ExpressionDataSource expressionDataSource;
		private bool calculating;

		public ChequeBodyTemplate(TemplateType templateType) : base()
		{
			this.templateType = templateType;
			this.Childs.Add(new ChequeBodyHeader());
			this.Childs.Add(new ChequeBody());
			this.Childs.Add(new ChequeBodyFooter());
		}

		#region [Свойства времени проектирования]
		public override TemplateType TemplateType
		{
			get
			{
				return this.templateType;
			}
		}

		protected override IEnumerable<IToolboxItem> AllComponents
		{
			get
			{
				return AllComponentsFromAssembly(typeof(ChequeBodyTemplate).Assembly);
			}
		}

		/// <summary>
		/// Everything but the parts of the cheque (header, body, footer), which the template
		/// holds once each.
		/// </summary>
		public override IEnumerable<IToolboxItem> ToolboxComponents
		{
			get
			{
				foreach (IToolboxItem item in this.AllComponents)
				{
					if (item.Group.ComponentType != ComponentType.Layout)
						yield return item;
				}
			}
		}

		public override IToolboxItem ToolboxItem
		{
			get
			{
				return new ToolboxItem(CultureStrings.ChequeBodyTemplate, "ChequeBodyTemplate",
					new TemplateGroup(ComponentType.Layout),
					delegate()
					{
						return new ChequeBodyTemplate(TemplateType.Cheque);
					});
			}
		}
		#endregion

		#region [Печать чека]
		private ChequeBody Body
		{
			get
			{
				foreach (TemplateItem item in this.Childs)
				{
					ChequeBaseTemplateBand band = item as ChequeBaseTemplateBand;
					if (band != null && band.BandType == ChequePart.Body)
						return (ChequeBody)band;
				}
				throw new ChequeTemplateException(CultureStrings.ChequeBodyNotFound);
			}
		}

		/// <summary>
		/// Количество звонков (открытий денежного ящика) после печати.
		/// </summary>
		public int BellsCount
		{
			get
			{
				return this.Body.BellsCount;
			}
		}

		/// <summary>
		/// Adds a receipt row (ChequeReceiptPosition, ChequeStringPosition ...) to the body.
		/// </summary>
		public void AddPosition(ChequeBasePosition position)
		{
			this.Body.AddPosition(position);
		}

		public void AddSummaryPosition(ReceiptSummaryPositionType positionType, Money sum)
		{
			this.Body.AddPosition(new ChequeSummaryReceiptPosition(positionType, sum));
		}

		public void AddSummaryPosition(ReceiptSummaryPositionType positionType, Money sum, string groupName)
		{
			this.Body.AddPosition(new ChequeSummaryReceiptPosition(positionType, sum, groupName));
		}

		/// <summary>
		/// The receipt's values for the service items of the template.
		/// </summary>
		public void SetExpressionDataSource(ExpressionDataSource ds)
		{
			this.expressionDataSource = ds;
		}

		public override void PrepareItemForPrint(FontRatio fontRatio)
		{
			if (this.expressionDataSource != null)
				SetExpressionDataSource(this, this.expressionDataSource);
			base.PrepareItemForPrint(fontRatio);
		}

		/// <summary>
		/// The document the printer prints: the template as saved now, with its positions and
		/// values. It is laid out when the printer has set its font ratio (CreatePages).
		/// </summary>
		public ChequeTemplatePrinter GetTemplatePrinter()
		{
			byte[] state;
			using (MemoryStream stream = new MemoryStream())
			{
				this.SaveState(stream);
				state = stream.ToArray();
			}
			return new ChequeTemplatePrinter(this.templateType, state, this.expressionDataSource, this.BellsCount);
		}

		private static void SetExpressionDataSource(TemplateBand band, ExpressionDataSource ds)
		{
			foreach (TemplateItem item in band.Childs)
			{
				IChequePrintable printable = item as IChequePrintable;
				if (printable != null)
					printable.SetExpressionDataSource(ds);
				TemplateBand childBand = item as TemplateBand;
				if (childBand != null)
					SetExpressionDataSource(childBand, ds);
			}
		}
		#endregion

		#region [Расположение частей]
		/// <summary>
		/// Places the band's children one under the other in their order.
		/// </summary>
		internal static void CalculateItemPosition(TemplateBand band)
		{
			int row = 0;
			foreach (TemplateItem item in band.Childs)
			{
				item.TextLocation = new Point(item.TextLocation.X, row);
				row += item.TextSize.Height;
			}
		}

		protected override void OnChildAdded(ChildEventArgs args)
		{
			base.OnChildAdded(args);
			this.ChildPositionChanged(args.Child, Rectangle.Empty);
		}

		/// <summary>
		/// A part that grows or moves pushes the parts under it down instead of being refused,
		/// and the template grows to hold them.
		/// </summary>
		protected override void ChildPositionChanged(TemplateItem child, Rectangle oldBounds)
		{
			if (this.calculating)
				return;
			this.calculating = true;
			try
			{
				CalculateItemPosition(this);
				int rows = 0;
				foreach (TemplateItem item in this.Childs)
					rows += item.TextSize.Height;
				if (rows > this.TextSize.Height)
					this.TextSize = new Size(this.TextSize.Width, rows);
			}
			finally
			{
				this.calculating = false;
			}
		}
		#endregion
	}
}
