/*
 * Walks an Expression tree and drives an IBuilder through it, so one traversal yields either SQL
 * or XML text. BuildExpression wraps the walk in OpenDocument and CloseDocument. AddExpression
 * calls OpenCondition and CloseCondition around each statement, recursing into nested expressions,
 * and calls AddStatement between statements. With SqlBuilder, clauses A and B joined by AND give
 * (A) AND (B), and an empty expression gives an empty string.
 */
using System;

using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Building
{
    public class ExpressionBuilder
    {
        public ExpressionBuilder()
        {
        }

        public void BuildExpression(Expression expression, IBuilder builder)
        {
            builder.OpenDocument();
            this.AddExpression(expression, builder);
            builder.CloseDocument();
        }

        void AddExpression(Expression expression, IBuilder builder)
        {
            builder.OpenExpression();
            // Пройдемся циклом по условиям, из которых состоит выражение (1..n), операторы промежутков подбираются самостоятельно.
            for (int conditionIndex = 0; conditionIndex < expression.Count; conditionIndex++)
            {
                builder.OpenCondition();
                ExpressionStatement statement = expression[conditionIndex];

                // Type is checked before AsClause or AsExpression because each of those casts
                // throws for the other kind.
                if (statement.Condition.Type == Condition.ConditionType.Clause)
                    builder.AddClause(statement.Condition.AsClause);
                else
                    this.AddExpression(statement.Condition.AsExpression, builder);

                // закрываем условие и записываем оператор сложного выражения 
                builder.CloseCondition();

                // добавим условие в Composition Expression (`&` или `|` ) ( all если это не последнее условие)
                if (!statement.IsLastCondition)
                    builder.AddStatement(statement.ExpressionOperator);
            }
            builder.CloseExpression();
        }
    }
}
