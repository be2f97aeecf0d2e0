/*
 * Turns the XML condition format into an Expression with XmlParser, and writes it back out with
 * ExpressionBuilder to either a SqlBuilder or an XmlBuilder. The parser resolves each LOparand
 * name through its LOperand repository, so operands must be registered before parsing.
 */
using System;
using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Building;
using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Parsing;
using Xunit;

namespace ConditionalExpressionDrive.Tests
{
	public class ConditionalExpressionTests
	{
		const string TwoClauses =
			"<Expression>" +
			"<Condition><Clause><LOparand>Code</LOparand><Operator>MORE</Operator><ROperand>10</ROperand><Negation>0</Negation></Clause></Condition>" +
			"<Operator>AND</Operator>" +
			"<Condition><Expression>" +
			"<Condition><Clause><LOparand>Area</LOparand><Operator>Equals</Operator><ROperand>3</ROperand><Negation>1</Negation></Clause></Condition>" +
			"</Expression></Condition>" +
			"</Expression>";

		static XmlParser NewParser()
		{
			XmlParser parser = new XmlParser();
			// Maps the XML operand names to the SQL columns they become.
			parser.ParserHelper.AddToLOperandRepository(new LOperand("Code", "EV.CODE"));
			parser.ParserHelper.AddToLOperandRepository(new LOperand("Area", "EV.SAREAID"));
			return parser;
		}

		static string ToSql(Expression expression)
		{
			SqlBuilder sql = new SqlBuilder();
			new ExpressionBuilder().BuildExpression(expression, sql);
			return sql.ResultSqlStatement;
		}

		[Fact]
		public void XmlConditionBecomesSqlWhereFragment()
		{
			Expression expression = NewParser().ParseFromText(TwoClauses);

			// The nested Expression adds its own parentheses, and Negation 1 wraps its clause in
			// NOT.
			Assert.Equal("(EV.CODE > 10) AND ((NOT (EV.SAREAID = 3)))", ToSql(expression));
		}

		[Fact]
		public void XmlBuilderWritesWhatTheParserReadsBack()
		{
			Expression expression = NewParser().ParseFromText(TwoClauses);
			XmlBuilder xml = new XmlBuilder();
			new ExpressionBuilder().BuildExpression(expression, xml);

			// The written XML carries a utf-8 declaration and parses back to the same SQL.
			Assert.Contains("encoding=\"utf-8\"", xml.XmlText);
			Expression again = NewParser().ParseFromText(xml.XmlText);
			Assert.Equal(ToSql(expression), ToSql(again));
		}

		[Fact]
		public void UnknownOperandAndDanglingOperatorAreRejectedWithTheirMessages()
		{
			// A parser with an empty repository rejects Code, with a non-empty message.
			ArgumentException unknown = Assert.Throws<ArgumentException>(() => new XmlParser().ParseFromText(TwoClauses));
			Assert.False(string.IsNullOrEmpty(unknown.Message));

			string dangling = "<Expression><Condition><Clause><LOparand>Code</LOparand><Operator>LESS</Operator>" +
				"<ROperand>1</ROperand><Negation>0</Negation></Clause></Condition><Operator>OR</Operator></Expression>";
			// An OR with no Condition after it is rejected.
			Assert.Throws<ArgumentException>(() => NewParser().ParseFromText(dangling));
		}
	}
}
