/*
 * Turns the builder calls into indented XML held in a StringBuilder. OpenDocument must come first,
 * because it creates the buffer and the XmlWriter that every other call writes through.
 * CloseDocument ends and flushes the document, and only after that is XmlText complete.
 * Expressions and conditions become Expression and Condition elements. AddStatement writes an
 * Operator element between conditions, and AddClause writes a Clause with its four children in the
 * order XmlParser expects.
 */
using System;
using System.Text;
using System.Xml;

using QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.Building
{
    /// <summary>
    /// Строитель, собирающий Xml представление полностью скомпилированного выражения в Аккорде.
    /// </summary>
    public class XmlBuilder : IBuilder
    {
        StringBuilder stringBuilder;
        XmlWriter xmlWriter;

        /// <summary>
        /// Создаёт новый экземпляр Xml строителя. 
        /// Текущая логика реализации рассчитана на использование объекта циклически (создание-сборка-создание-сборка).
        /// </summary>
        public XmlBuilder()
        { }

        /// <summary>
        /// Xml текст представляющий структуру сложного выражения. Не формируется, пока экземпляр не просборщит сам себя.
        /// </summary>
        public string XmlText
        {
            get
            {
                string buildedResult = stringBuilder.ToString();
                // в объявлении документа кодировка utf-16 заменяется на utf-8
                if (stringBuilder[34] == '1' && stringBuilder[35] == '6')
                {
                    // Remove and Insert change the buffer itself, so later reads find utf-8 and
                    // take the else branch.
                    buildedResult = stringBuilder.Remove(34, 2).Insert(34, "8").ToString();
                }
                else
                {
                    buildedResult = stringBuilder.ToString();
                }
                return buildedResult;
            }
        }

        /// <summary>
        /// Записывает простое значение.
        /// </summary>
        void WriteClauseStatement(ClauseStatement statement)
        {
            this.xmlWriter.WriteStartElement(statement.NodeName);
            this.xmlWriter.WriteValue(statement.XmlValue);
            this.xmlWriter.WriteEndElement();
        }

        public void OpenDocument()
        {
            this.stringBuilder = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            this.xmlWriter = XmlWriter.Create(this.stringBuilder, settings);
            this.xmlWriter.WriteStartDocument();
        }

        public void OpenExpression()
        {
            this.xmlWriter.WriteStartElement(Expression.expressionNodeName);
        }

        public void CloseExpression()
        {
            this.xmlWriter.WriteEndElement();
        }

        public void OpenCondition()
        {
            this.xmlWriter.WriteStartElement(Condition.conditionNodeName);
        }

        public void CloseCondition()
        {
            this.xmlWriter.WriteEndElement();
        }

        public void AddStatement(Operator statementOperator)
        {
            // Of the built-in operators, only AND and OR pass this check.
            if (!statementOperator.IsExpressionOperator)
                throw new ArgumentException(CultureStrings.OperatotIsNotStatemenOperator);

            this.WriteClauseStatement(statementOperator);
        }

        /// <summary>
        /// Добавляет клаузу сложного выражения.
        /// </summary>
        public void AddClause(Clause clause)
        {
            this.xmlWriter.WriteStartElement(clause.NodeName);
            this.WriteClauseStatement(clause.LeftOperand);
            this.WriteClauseStatement(clause.ClauseOperator);
            this.WriteClauseStatement(clause.RightOperand);
            // Negation is written last, as 0 or 1; ParseClause requires exactly this child order.
            this.WriteClauseStatement(clause.Negation);
            this.xmlWriter.WriteEndElement();
        }

        public void CloseDocument()
        {
            this.xmlWriter.WriteEndDocument();
            this.xmlWriter.Flush();
        }
    }
}
