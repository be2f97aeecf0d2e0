using System;

using QuaneRen.Globals.PrintService.Templates.Cheque.Positions;

namespace QuaneRen.Globals.PrintService.Templates.Cheque
{
	/// <summary>
	/// Band of a cheque template. Receipt positions given to it are printed one per row.
	/// </summary>
	public abstract class ChequeBaseTemplateBand : TemplateBand
	{
		protected delegate void AddToChildsDelegate(TemplateItem item);

		/// <param name="allowAddChilds">The editor lets items be dropped on the band.</param>
		protected ChequeBaseTemplateBand(bool allowAddChilds) : base()
		{
			this.AllowAddChilds = allowAddChilds;
		}

		internal abstract ChequePart BandType
		{
			get;
		}

		internal void AddPosition(ChequeBasePosition position)
		{
			AddPositionInternal(position, delegate(TemplateItem item)
			{
				this.Childs.Add(item);
			});
		}

		/// <summary>
		/// Wraps the position in a one-row item and hands it to addDelegate.
		/// </summary>
		protected virtual void AddPositionInternal(ChequeBasePosition position,
			AddToChildsDelegate addDelegate)
		{
			addDelegate(new ChequePositionTemplateItem(position));
		}
	}
}
