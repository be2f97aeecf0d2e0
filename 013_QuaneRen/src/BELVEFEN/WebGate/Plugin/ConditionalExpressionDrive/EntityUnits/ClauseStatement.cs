/*
 * Base for the parts of a clause, each of which has one text for XML and one for SQL. XmlBuilder
 * writes XmlValue as element text under NodeName, and SqlBuilder appends SqlValue. Subclasses
 * decide whether the two texts differ.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits
{
    /// <summary>
    /// Базовый класс для всех типов значений клаузы.
    /// </summary>
    public abstract class ClauseStatement : BaseNode
    {
        /// <summary>
        /// Строификация значения, которое будет представлено в Xml структуре.
        /// </summary>
        public abstract string XmlValue
        {
            get;
        }

        /// <summary>
        /// Строификация значения, которое будет представлено в SQL структуре.
        /// </summary>
        public abstract string SqlValue
        {
            get;
        }
        /// <param name="eOperatorNodeName">Node name for Clause Statement (NegationClauseStatement.negationNodeName)</param>
        protected ClauseStatement(string eOperatorNodeName) : base(eOperatorNodeName)
        {
        }
    }
}
