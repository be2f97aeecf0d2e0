/*
 * Base for the two things an expression statement can hold, a clause or a nested expression. Each
 * is tagged with a ConditionType so callers can branch before casting.
 */
using System;

namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits
{
    /// <summary>
    /// Базовый класс для условий сложного выражения.
    /// </summary>
    public abstract class Condition : BaseNode
    {
        /// <summary>
        /// Name of the wrapper element that XmlBuilder writes around each statement and that
        /// XmlParser requires.
        /// </summary>
        public static readonly string conditionNodeName = "Condition";

        /// <summary>
        /// Тип условия.
        /// </summary>
        public enum ConditionType
        {
            Clause,
            Expression
        }
        ConditionType type;

        protected Condition(string eNodeName, ConditionType eType) : base(eNodeName) 
        {
            this.type = eType;
        }

        /// <summary>
        /// Возвращает тип экземпляра.
        /// </summary>
        public ConditionType Type
        {
            get { return this.type; }
        }

        /// <summary>
        /// Конвертирует текущее условие в тип клаузы.
        /// </summary>
        public Clause AsClause
        {
            // A plain cast, so calling AsClause on an Expression throws InvalidCastException;
            // check Type first.
            get { return (Clause)this; }
        }

        /// <summary>
        /// Конвертирует текущее условие в тип выражения.
        /// </summary>
        public Expression AsExpression
        {
            get { return (Expression)this; }
        }
    }
}
