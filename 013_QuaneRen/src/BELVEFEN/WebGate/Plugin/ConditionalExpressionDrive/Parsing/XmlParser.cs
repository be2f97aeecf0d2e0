/*
 * Rebuilds an Expression from XML text in the shape that XmlBuilder writes. ParseFromText loads
 * the document and hands the root to ParseExpression, which reads the children as Condition,
 * Operator, Condition and so on. ParseCondition sends each condition's first child to ParseClause,
 * or back into ParseExpression for nesting, and ParseExpressionStatement checks each joining
 * operator. Operand and operator texts are resolved through the ParserHelper, so registration must
 * happen before parsing. Any mismatch in names, child counts or texts throws, and no partial
 * result is returned.
 */
using System;
using System.Xml;

using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Parsing
{
    /// <summary>
    /// Основной класс парсера сложного выражения.
    /// </summary>
    public class XmlParser
    {
        ParserHelper helper;

        /// <summary>
        /// Создаёт новый экземпляр парсера c новым экземпляром помощника внутри.
        /// </summary>
        public XmlParser()
        {
            // Each parser owns its own helper, so operands registered on one parser are not seen
            // by another.
            this.helper = new ParserHelper();
        }

        /// <summary>
        /// Помощник используемый для данного экземпляра парсера.
        /// </summary>
        public ParserHelper ParserHelper
        {
            // Callers use this to register left operands before calling ParseFromText.
            get
            { return helper; }
        }

        /// <summary>
        /// Осуществляет основной процесс парсинга сложного выражения из xml текста.
        /// </summary>
        public Expression ParseFromText(string xmlText)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver stops the document from loading external resources such as a
            // referenced DTD.
            doc.XmlResolver = null;
            // Malformed text makes LoadXml throw XmlException before any of the checks below run.
            doc.LoadXml(xmlText);
            return this.ParseExpression(doc.DocumentElement);
        }
        #region Parsing

        /// <summary>
        /// Парсит элемент в отдельный сложный объект.
        /// </summary>
        Expression ParseExpression(XmlNode node)
        {
            Expression result;

            if (node.Name != Expression.expressionNodeName)
                throw new ArgumentException(CultureStrings.ExpressionNodeInvalidName);

            // An Expression with no children, or with only text, is refused here rather than
            // producing an empty Expression.
            if (!XmlHelper.HasNonTextSubNodes(node))
                throw new ArgumentException(CultureStrings.ExpressionNodeSubnodesAbsence);

            // Пока не прошли последнее условие сложного выражения (если их несколько)
            // Нужно, во - первых, получить само условие, будь то клауза или выражение
            // и если это не последнее условие в выражении ( то есть на 1 индекс больше),
            // то получить стейтментный оператор (AND, OR), который формирует общую логику выражения.

            XmlNode currentCondition = null;
            // Holds the Operator element seen at the end of the previous iteration. The operator
            // is therefore parsed one step later and passed to AddCondition together with the
            // condition that follows it.
            XmlNode lastExpression = null;

            result = new Expression();

            //итерируем по подчиним_условиям_сложного_выр
            // в котором может быть Условие || (Условие && Условие)
            for (int index = 0; index < node.ChildNodes.Count; index++)
            {
                // Trace for children C0, AND, C1: at index 0 this stays null, C0 is parsed, index
                // moves to 1 with the AND element remembered, and C0 is added. At index 2, AND is
                // parsed and added with C1, and the loop ends.
                Operator lastExpressionOperator = null; // оператор выражения до какого либо условия (начиная со второго)

                // получаем один из последних операторов Операторов(оператор || и &&)
                if (lastExpression != null) // если на преведущей итерации был оператор,
                    lastExpressionOperator = ParseExpressionStatement(lastExpression); // то находим его в списке выражения


                // Установка текущего условия с точки зрения XML схемы.
                currentCondition = node.ChildNodes[index];
                if (currentCondition.Name != Condition.conditionNodeName)
                    throw new ArgumentException(CultureStrings.ConditionNodeInvalidName);

                // A Condition needs at least one child; only its first child is parsed, and any
                // further children are skipped.
                if (!currentCondition.HasChildNodes)
                    throw new ArgumentException(CultureStrings.ConditionNodeClauseAndExpressionAbsence);

                // Для состояния, какие загрузились в переменную currentCondition
                // получаем Условие(Клаузу или одно из выражений)
                Condition condition = this.ParseCondition(currentCondition.FirstChild);

                // в случае если это не последнее условие выражения, то необходимо рассмотреть
                // у этого условия тип Выужения-статемента (& или |)
                // предварительно проверив что условие не последнее

                if (node.ChildNodes.Count > index + 1)
                {
                    // Reaching here means at least one more child follows. If exactly one does, it
                    // is an Operator with no condition after it, so an even number of children
                    // always fails.
                    if (node.ChildNodes.Count == index + 2)
                        throw new ArgumentException(CultureStrings.ExpressionNodeUnexpectedEnd);
                    // The pre-increment skips the Operator element, and the loop's own increment
                    // then lands on the next Condition, so index advances by two per pass.
                    lastExpression = node.ChildNodes[++index];
                }

                // For the first condition the operator is null, which AddCondition accepts only on
                // an empty expression.
                result.AddCondition(lastExpressionOperator, condition);
            }

            return result;
        }

        /// <summary>
        /// Создаёт новое условие из xml данных: клаузы или выражения.
        /// </summary>
        Condition ParseCondition(XmlNode node)
        {
            // Recursion through ParseExpression allows nesting to any depth.
            if (node.Name == Clause.clauseNodeName)
                return this.ParseClause(node);
            else if (node.Name == Expression.expressionNodeName)
                return this.ParseExpression(node);
            else
                throw new ArgumentException(CultureStrings.ConditionSubnodeIncorrectName);
        }

        /// <summary>
        /// Разбирает клаузы xml выражения.
        /// </summary>
        Clause ParseClause(XmlNode node)
        {
            if (node.Name != Clause.clauseNodeName)
                throw new ArgumentException(CultureStrings.ClauseNodeIncorrectName);

            // The child count must be exact, and the order is fixed as LOparand, Operator,
            // ROperand, Negation, matching XmlBuilder.AddClause.
            if (node.ChildNodes.Count != 4)
                throw new ArgumentException(CultureStrings.ClauseNodeShouldHaveFourSubnodes);

            // Получаем имя левого операнда.
            XmlNode lOperandNode = node.ChildNodes[0];
            if (lOperandNode.Name != LOperand.lOperandNodeName)
                throw new ArgumentException(CultureStrings.LOperandNodeInvalidName);

            if (!XmlHelper.CanGetTextValue(lOperandNode))
                throw new ArgumentException(CultureStrings.CanNotGetTextFromLOperandNode);

            LOperand lOperand = this.helper.GetLOperandByXmlValue(XmlHelper.GetNodeValue(lOperandNode));
            if(lOperand == null)
                throw new ArgumentException(CultureStrings.CanNotParseLOperandFromText);

            // Получаем имя оператора.
            XmlNode operatorNode = node.ChildNodes[1];
            if (operatorNode.Name != Operator.operatorNodeName)
                throw new ArgumentException(CultureStrings.OperatorNodeInvalidName);

            if (!XmlHelper.CanGetTextValue(operatorNode))
                throw new ArgumentException(CultureStrings.CanNotGetTextFromOperatorNode);

            // Any registered operator is accepted here, AND and OR included, since
            // IsExpressionOperator is not checked for clauses.
            Operator op = this.helper.GetOperatorByXmlValue(XmlHelper.GetNodeValue(operatorNode));
            if (op == null)
                throw new Exception(CultureStrings.CanNotParseOperatorFromText);

            // Получаем имя правого операнда.
            XmlNode rOperandNode = node.ChildNodes[2];
            if (rOperandNode.Name != ROperand.rOperandNodeName)
                throw new ArgumentException(CultureStrings.ROperandInvalidnodeName);

            if (!XmlHelper.CanGetTextValue(rOperandNode))
                throw new ArgumentException(CultureStrings.CanNotGetTextFromROperandNode);

            // The right operand is taken as free text and not looked up in the helper.
            ROperand rOperand = new ROperand(XmlHelper.GetNodeValue(rOperandNode));

            // Получаем узел аннулирования (отрицания) сложного выражения 
            // и соответствующее данному узлу значение.
            XmlNode invalidateNode = node.ChildNodes[3];
            if (invalidateNode.Name != NegationClauseStatement.negationNodeName)
                throw new ArgumentException(CultureStrings.NegationNodeInvalidName);

            if (!XmlHelper.CanGetTextValue(invalidateNode))
                throw new ArgumentException(CultureStrings.CanNotGetTextFromNegationNode);

            string negationText = XmlHelper.GetNodeValue(invalidateNode);
            if (negationText != @"0" && negationText != @"1")
                throw new ArgumentOutOfRangeException(CultureStrings.NegationNodeInvalidText);

            // A fresh instance, true only for the text 1, rather than the shared Positive or
            // Negative.
            NegationClauseStatement invalidateStatement = new NegationClauseStatement(negationText == @"1");

            // Собираем и возвращаем Клаузу по новой.
            return new Clause(lOperand, op, rOperand, invalidateStatement);
        }

        Operator ParseExpressionStatement(XmlNode node)
        {
            if (node.Name != Operator.operatorNodeName)
                throw new ArgumentException(CultureStrings.ExpressionOperatorNodeInvalidName);

            if (!XmlHelper.CanGetTextValue(node))
                throw new ArgumentException(CultureStrings.CanNotGetTextFromExpressionOperatorNode);

            string nodeVal = XmlHelper.GetNodeValue(node);

            // Uses the same helper as ParseClause, reached through the public property.
            Operator op = this.ParserHelper.GetOperatorByXmlValue(nodeVal);
            if(op == null)
                throw new ArgumentException(CultureStrings.CanNotParseExpressionOperatorFromText);

            // Rejects comparison operators between conditions; of the built-ins, only AND and OR
            // pass.
            if (!op.IsExpressionOperator)
                throw new ArgumentException(CultureStrings.ExpressionOperatorIsNotExpression);

            return op;
        }

        #endregion
    }
}
