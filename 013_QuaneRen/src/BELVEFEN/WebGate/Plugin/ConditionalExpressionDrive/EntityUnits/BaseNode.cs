/*
 * Holds the element name shared by every node of a conditional expression; the builders and the
 * parser use it as the XML element name.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits
{
    /// <summary>
    /// Базовый класс, описывающий элемент сложного выражения в Аккорде.
    /// </summary>
    public class BaseNode
    {
        private string nodeName;

        /// <param name="eNodeName">Node name (for example NegationClauseStatement.negationNodeName)</param>
        protected BaseNode(string eNodeName)
        {
            // A null name is refused at construction, so NodeName is never null.
            if (eNodeName == null)
                throw new System.ArgumentNullException("eNodeName");
            this.nodeName = eNodeName;
        }

        /// <summary>
        /// Name of this Node (for example NegationClauseStatement.negationNodeName)
        /// </summary>
        public string NodeName
        {
            get { return nodeName; }
        }
    }
}
