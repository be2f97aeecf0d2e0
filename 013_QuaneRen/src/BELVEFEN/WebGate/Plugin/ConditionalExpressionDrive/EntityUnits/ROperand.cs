/*
 * Right side of a clause, holding one free text used unchanged as both XmlValue and SqlValue.
 * Unlike LOperand, it is not looked up in a registry. XmlParser builds one from whatever text the
 * ROperand element holds, and SqlBuilder appends it as is.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits
{
    /// <summary>
    /// Представляет правую часть операнда сложного выражения.
    /// </summary>
    public class ROperand : ClauseStatement
    {
        public static readonly string rOperandNodeName = "ROperand";

        public ROperand(string eValue) : base(ROperand.rOperandNodeName)
        {
            this.value = eValue;
        }

        string value;

        /// <summary>
        /// Для данного типа XML и SQL значения совпадают.
        /// </summary>
        public override string XmlValue
        {
            get { return this.value; }
        }

        /// <summary>
        /// Для данного типа XML и SQL значения совпадают.
        /// </summary>
        public override string SqlValue
        {
            get { return this.value; }
        }
    }
}
