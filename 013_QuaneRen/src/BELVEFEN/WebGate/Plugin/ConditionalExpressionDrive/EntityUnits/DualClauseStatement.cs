/*
 * Stores two independent texts for a clause part and returns them unchanged as XmlValue and
 * SqlValue; LOperand and Operator build on it. The values never change after construction.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits
{
    /// <summary>
    /// Описывает клаузу, имеющую различные текстовые значения для Xml и Sql.
    /// </summary>
    public class DualClauseStatement : ClauseStatement
    {
        string xmlValue;
        string sqlValue;

        /// <summary>
        /// Protected, so only subclasses create instances; null texts are stored as given.
        /// </summary>
        protected DualClauseStatement(string nodeName, string eXmlValue, string eSqlValue) : base(nodeName) 
        {
            this.xmlValue = eXmlValue;
            this.sqlValue = eSqlValue;
        }

        /// <summary>
        /// Значение в Xml структуре.
        /// </summary>
        public override string XmlValue
        {
            get { return this.xmlValue; }
        }

        /// <summary>
        /// Значение в Sql структуре.
        /// </summary>
        public override string SqlValue
        {
            get { return this.sqlValue; }
        }
    }
}
