/*
 * Models one comparison: a left operand, an operator, a right operand and a negation flag.
 * XmlBuilder writes these as four child elements, and SqlBuilder writes them as left, operator,
 * right with an optional NOT. XmlParser rebuilds a Clause from the same four elements.
 */
using System;

namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits
{
    /// <summary>
    /// Клауза аккордового сложного выражения.
    /// </summary>
    public class Clause : Condition
    {
        /// <summary>
        /// The fields are set once in the constructor and exposed only through getters.
        /// </summary>
        LOperand leftOperand;
        /// <summary>
        /// Any Operator is accepted, including AND and OR; nothing here limits it to comparisons.
        /// </summary>
        Operator clauseOperator;
        ROperand rightOperand;
        NegationClauseStatement negation;

        /// <summary>
        /// Used as the Clause element name by XmlBuilder.AddClause and checked by
        /// XmlParser.ParseCondition and ParseClause.
        /// </summary>
        public static readonly string clauseNodeName = "Clause";

        /// <summary>
        /// Создаёт новый экземпляр клаузы.
        /// </summary>
        public Clause(LOperand eLeftOperand, Operator eClauseOperator, ROperand eRightOperator, NegationClauseStatement eNegation) : base(Clause.clauseNodeName, Condition.ConditionType.Clause)
        {
            // The three operands must be present. Only the negation is stored without a null
            // check, and the shorter constructor supplies NegationClauseStatement.Positive for it.
            if (eLeftOperand == null)
                throw new ArgumentNullException("eLeftOperand");

            if (eClauseOperator == null)
                throw new ArgumentNullException("eClauseOperator");

            if (eRightOperator == null)
                throw new ArgumentNullException("eRightoperator");

            leftOperand = eLeftOperand;
            clauseOperator = eClauseOperator;
            rightOperand = eRightOperator;
            negation = eNegation;
        }

        /// <summary>
        /// Создаёт новый экземпляр клаузы.
        /// </summary>
        public Clause(LOperand eLeftOperand, Operator eClauseOperator, ROperand eRightOperator) : this(eLeftOperand, eClauseOperator, eRightOperator, NegationClauseStatement.Positive)
        { }

        /// <summary>
        /// Значение, которое будет принадлежать левой части операнда.
        /// </summary>
        public LOperand LeftOperand
        {
            get { return leftOperand; }
        }


        /// <summary>
        /// Оператор, который будет подставлен между левым и правым 
        /// операндами. Так же несёт в себе знаечния для Xml и SQL.
        /// </summary>
        public Operator ClauseOperator
        {
            get { return clauseOperator; }
        }


        /// <summary>
        /// Значение, которое будет принадлежать для правой части операнда.
        /// </summary>
        public ROperand RightOperand
        {
            get { return rightOperand; }
        }

        /// <summary>
        /// Аннулирует всю клаузу.
        /// </summary>
        public NegationClauseStatement Negation
        {
            get { return this.negation; }
        }
    }
}
