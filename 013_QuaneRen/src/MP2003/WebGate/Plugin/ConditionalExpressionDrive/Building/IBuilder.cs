/*
 * Declares a builder interface with calls to open and close a document, expressions and
 * conditions, and to add operator statements and clauses.
 */
using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Building {
    public interface IBuilder {
        void OpenDocument();
        void OpenExpression();
        void CloseExpression();
        void OpenCondition();
        void CloseCondition();
        void AddStatement(Operator statementOperator);
        void AddClause(Clause clause);
        void CloseDocument();
    }
}
