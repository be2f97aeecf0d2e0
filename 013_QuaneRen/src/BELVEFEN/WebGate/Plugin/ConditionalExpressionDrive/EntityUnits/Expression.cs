/*
 * An ordered list of statements, each holding a condition and, except for the last, the operator
 * that joins it to the next one. AddCondition attaches each new operator to the previous
 * statement. ExpressionBuilder reads the list back in order through Count and the indexer.
 */
using System.Collections.Generic;

namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits
{
    /// <summary>
    /// Сложное выражение - комбинация других клауз или сложных выражений.
    /// </summary>
    public class Expression : Condition
    {
        public static readonly string expressionNodeName = "Expression";

        /// <summary>
        /// Создаёт новый экземпляр сложного выражения.
        /// </summary>
        public Expression() : base(Expression.expressionNodeName, Condition.ConditionType.Expression)
        { }

        List<ExpressionStatement> statements = new List<ExpressionStatement>();

        /// <summary>
        /// Добавляет новое условие (клаузу или выражение) к текущему выражению без стейтментного оператора.
        /// </summary>
        public void AddCondition(Condition expressionCondition)
        {
            // Valid only for the first condition; on a non-empty expression the null operator
            // makes the next call throw.
            this.AddCondition(null, expressionCondition);
        }

        /// <summary>
        /// Добавляет новое условие (клаузу или выражение) к текущему выражению 
        /// и присоединяет к нему соотвествующий статментный оператор (&amp;&amp; или ||).
        /// </summary>
        public void AddCondition(Operator expressionOperator, Condition expressionCondition)
        {
            ExpressionStatement parsedStatement = new ExpressionStatement(expressionCondition);
            // The operator passed with the first condition is ignored. For example,
            // AddCondition(A), AddCondition(AND, B), AddCondition(OR, C) leaves A joined by AND
            // and B joined by OR, with C last.
            if (statements.Count != 0)
            {
                if (expressionOperator == null)
                    throw new System.ArgumentNullException("expressionOperator");

                // Для последнего до добавленния нового условия установим оператор добавленного условия.
                // то есть 1 должен закрыть само себя к следующему.
                statements[statements.Count - 1].ExpressionOperator = expressionOperator;
            }
            statements.Add(parsedStatement);
        }

        /// <summary>
        /// Возвращает одно из условий сложного выражения (клаузу или выражение).
        /// </summary>
        public ExpressionStatement this[int index]
        {
            // Throws ArgumentOutOfRangeException for an index outside 0 to Count minus 1.
            get { return this.statements[index]; }
        }

        /// <summary>
        /// Возвращает текущее количество условий в экземпляре.
        /// </summary>
        public int Count
        {
            get { return this.statements.Count; }
        }
    }
}
