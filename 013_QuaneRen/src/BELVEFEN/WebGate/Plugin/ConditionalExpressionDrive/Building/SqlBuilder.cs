/*
 * Turns the builder calls into a SQL condition string. OpenDocument starts a fresh buffer, and
 * each condition is wrapped in parentheses. Operators are padded with spaces, and CloseDocument
 * freezes the text into ResultSqlStatement. Opening and closing an expression add nothing, so
 * nesting shows only as the extra parentheses of the enclosing condition.
 */
using System;
using System.Text;

using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Building
{
    public class SqlBuilder : IBuilder
    {
        StringBuilder stringBuilder;

        string resultString;

        public SqlBuilder()
        { }

        public string ResultSqlStatement
        {
            get
            {
                // Stays null until CloseDocument has run once, so reading the result early throws.
                // After a later OpenDocument it still returns the previous text until the next
                // CloseDocument.
                if(this.resultString == null)
                    throw new InvalidOperationException(CultureStrings.SqlExpressionWasNotBuild);

                return this.resultString;
            }
        }

        public void OpenDocument()
        {
            this.stringBuilder = new StringBuilder();
        }

        public void OpenExpression()
        { }

        public void CloseExpression()
        { }

        public void OpenCondition()
        {
            this.stringBuilder.Append(@"(");
        }

        public void CloseCondition()
        {
            this.stringBuilder.Append(@")");
        }

        public void AddStatement(Operator statementOperator)
        {
            this.stringBuilder.Append(@" ");
            this.stringBuilder.Append(statementOperator.SqlValue);
            this.stringBuilder.Append(@" ");
        }

        public void AddClause(Clause clause)
        {
            // For LOperand Age, operator < and ROperand 18 with negation set, this writes NOT (Age
            // < 18). The negation's own SqlValue is not used here.
            if (clause.Negation.NegationValue)
            {
                this.stringBuilder.Append(@"NOT");
                this.stringBuilder.Append(@" (");
            }

            this.stringBuilder.Append(clause.LeftOperand.SqlValue);
            this.stringBuilder.Append(@" ");
            this.stringBuilder.Append(clause.ClauseOperator.SqlValue);
            this.stringBuilder.Append(@" ");
            this.stringBuilder.Append(clause.RightOperand.SqlValue);

            if (clause.Negation.NegationValue)
                this.stringBuilder.Append(@")");
        }

        public void CloseDocument()
        {
            this.resultString = this.stringBuilder.ToString();
        }
    }
}
