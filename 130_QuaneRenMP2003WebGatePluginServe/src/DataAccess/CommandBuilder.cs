/*
 * Turns a parsed filter expression into SQL text appended to an existing command, binding each
 * compared value as a command parameter instead of placing it in the text. The expression walker
 * calls OpenDocument first, then the condition, statement and clause callbacks, and CloseDocument
 * last. The callbacks share the text buffer and the parameter counter.
 */
using System;
using System.Data;
using System.Text;

using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Building;
using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.DataAccess
{
    /// <summary>
    /// Appends a filter expression to the command's text as SQL, each right operand's value a
    /// command parameter typed by its left operand.
    /// </summary>
    internal class CommandBuilder : IBuilder
    {
        private const string ParameterNamePrefix = "FilterValue";

        private readonly IDbFacade dbFacade;
        private readonly IDbCommand command;
        private StringBuilder stringBuilder;
        /// <summary>
        /// The counter is never reset, not even by OpenDocument, so names stay unique on one
        /// command: FilterValue0, FilterValue1 and so on.
        /// </summary>
        private int parameterCount;

        public CommandBuilder(IDbFacade eDbFacade, IDbCommand eCommand)
        {
            if (eDbFacade == null)
                throw new ArgumentNullException("eDbFacade");
            if (eCommand == null)
                throw new ArgumentNullException("eCommand");
            dbFacade = eDbFacade;
            command = eCommand;
        }

        public void OpenDocument()
        {
            stringBuilder = new StringBuilder();
        }

        public void OpenExpression()
        { }

        public void CloseExpression()
        { }

        public void OpenCondition()
        {
            // Before OpenDocument the buffer is null, so any callback before it throws
            // NullReferenceException.
            stringBuilder.Append("(");
        }

        public void CloseCondition()
        {
            stringBuilder.Append(")");
        }

        public void AddStatement(Operator statementOperator)
        {
            stringBuilder.Append(" ");
            stringBuilder.Append(statementOperator.SqlValue);
            stringBuilder.Append(" ");
        }

        public void AddClause(Clause clause)
        {
            // For example, a negated "=" clause becomes "NOT (<left> = <prefix>FilterValue0)", and
            // the right operand's text is bound to FilterValue0.
            if (clause.Negation.NegationValue)
                stringBuilder.Append("NOT (");

            string parameterName = ParameterNamePrefix + parameterCount++;
            stringBuilder.Append(clause.LeftOperand.SqlValue);
            stringBuilder.Append(" ");
            stringBuilder.Append(clause.ClauseOperator.SqlValue);
            stringBuilder.Append(" ");
            stringBuilder.Append(dbFacade.ParameterPrefix);
            stringBuilder.Append(parameterName);

            ServerMonitorLOperand operand = clause.LeftOperand as ServerMonitorLOperand;
            // A monitor left operand parses the right operand's text into its own DbType and size.
            // Any other left operand sends the raw text as a string with size 0.
            if (operand != null)
                dbFacade.AddParameterToCommand(command, parameterName, operand.DbType, operand.Size, operand.ParseValue(clause.RightOperand.SqlValue));
            else
                dbFacade.AddParameterToCommand(command, parameterName, DbType.String, 0, clause.RightOperand.SqlValue);

            if (clause.Negation.NegationValue)
                stringBuilder.Append(")");
        }

        public void CloseDocument()
        {
            // The text is appended rather than replaced, so the command must already hold the
            // query up to the point where the filter belongs.
            command.CommandText += stringBuilder.ToString();
        }
    }
}
