/*
 * Registry of the left operands and operators that XmlParser will accept, looked up by their XML
 * text. Operators start with the seven built-ins. Left operands start empty and must be added
 * through AddToLOperandRepository before parsing, or every clause fails.
 */
using System.Collections.Generic;

using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Parsing
{
    /// <summary>
    /// Класс сопровождающий парсинг xml выражения.
    /// </summary>
    public class ParserHelper
    {
        /// <summary>
        /// Создает новый экземпляр помощника и инициализирует его списком операторов.
        /// </summary>
        public ParserHelper()
        {
            // Экземпляры стандартных операторов инициализированы и добавлены в хранилище по умолчанию.
            this.AddToOperatorRepository(Operator.AND);
            this.AddToOperatorRepository(Operator.Equality);
            this.AddToOperatorRepository(Operator.OR);
            this.AddToOperatorRepository(Operator.LESS);
            this.AddToOperatorRepository(Operator.NOTMORE);
            this.AddToOperatorRepository(Operator.MORE);
            this.AddToOperatorRepository(Operator.NOTLESS);
        }

        #region LOperand storage handling

        /// <summary>
        /// Хранит все зарегистрированные операнды.
        /// </summary>
        List<LOperand> lOperands = new List<LOperand>();

        /// <summary>
        /// Регистрирует левый операнд в хранилище.
        /// </summary>
        public void AddToLOperandRepository(LOperand lOperand)
        {
            this.lOperands.Add(lOperand);
        }

        /// <summary>
        /// Returns the first registered operand whose XmlValue equals the text under an ordinal,
        /// case-sensitive comparison, or null when none does. With duplicates, the earliest
        /// registration wins.
        /// </summary>
        public LOperand GetLOperandByXmlValue(string xmlValue)
        {
            return this.lOperands.Find(
                 delegate(LOperand operandToCheck)
                 {
                     return (operandToCheck.XmlValue == xmlValue);
                 }
            );
        }

        #endregion

        #region Operator storage handling

        /// <summary>
        /// Хранит все зарегистрированные операторы.
        /// </summary>
        List<Operator> operators = new List<Operator>();

        public void AddToOperatorRepository(Operator operatorToAdd)
        {
            // There is no duplicate check; an added operator with the same XmlValue as a built-in
            // is never found, because the built-in comes first.
            this.operators.Add(operatorToAdd);
        }

        public Operator GetOperatorByXmlValue(string xmlValue)
        {
            return this.operators.Find(
                 delegate(Operator operatorToCheck)
                 {
                     // For example, AND returns Operator.AND, while and returns null, which the
                     // parser turns into an exception.
                     return (operatorToCheck.XmlValue == xmlValue);
                 }
            );
        }

        #endregion
    }
}
