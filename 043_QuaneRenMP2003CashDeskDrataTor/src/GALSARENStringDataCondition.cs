/*
 * Defines a string data condition that takes its display name from a culture string, reports an
 * empty DBData and uses '=' as its expression symbol. The internal constructor parses the given
 * condition text at once through the base ParseDataValue, while CreateInstance returns a new
 * instance without parsing anything.
 */
using QuaneRen.MP2003.Globals.CashDesk.MessageService;
using DriverGlobals = QuaneRen.MP2003.Globals.CashDesk;
using static QuaneRen.MP2003.Globals.SyncConst;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using Globals = QuaneRen.Globals;
using Discount = QuaneRen.MP2003.CashDesk.Discount;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode;

namespace QuaneRen.MP2003.CashDesk.DrataTor
{
	public class GALSARENStringDataCondition : StringDataConditionBase
	{
		#region ictor
		public GALSARENStringDataCondition() { }

		internal GALSARENStringDataCondition(string condition) {
			ParseDataValue(condition);
		}

		public override string Name
		{
			get { return CultureStrings.GALSARENClntSumName; }
		}

		public override string DBData
		{
			get { return ""; }
		} 
		#endregion

		protected override ExpressionObject CreateInstance(string expression)
		{
			return new GALSARENStringDataCondition();
		}
		protected override char ExpressionSymbol
		{
			get { return '='; }
		}
	}
}
