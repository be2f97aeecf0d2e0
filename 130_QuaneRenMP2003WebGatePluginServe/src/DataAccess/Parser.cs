/*
 * Parses filter XML into an Expression, using a new XmlParser that knows the monitor's left
 * operands.
 */
using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Parsing;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.DataAccess
{
    /// <summary>
    /// Reads a request's Filter (013's conditional expression XML) with the monitor's left
    /// operands (129's ExpressionHelper).
    /// </summary>
    internal static class Parser
    {
        /// <summary>
        /// A new parser is built on every call, and these eight operands are registered before
        /// parsing. Filters can name only client event, client directory event and system event
        /// operands, and the time operands exist only for the two client kinds.
        /// </summary>
        public static Expression ParseFromText(string xmlText)
        {
            XmlParser parser = new XmlParser();
            ParserHelper helper = parser.ParserHelper;
            helper.AddToLOperandRepository(ExpressionHelper.ClientEventAreaIdOperand);
            helper.AddToLOperandRepository(ExpressionHelper.ClientEventCodeOperand);
            helper.AddToLOperandRepository(ExpressionHelper.ClientEventTimeOperand);
            helper.AddToLOperandRepository(ExpressionHelper.ClientDirectoryEventAreaIdOperand);
            helper.AddToLOperandRepository(ExpressionHelper.ClientDirectoriesEventCodeOperand);
            helper.AddToLOperandRepository(ExpressionHelper.ClientDirectoriesEventTimeOperand);
            helper.AddToLOperandRepository(ExpressionHelper.SystemEventAreaIdOperand);
            helper.AddToLOperandRepository(ExpressionHelper.SystemEventCodeOperand);
            return parser.ParseFromText(xmlText);
        }
    }
}
