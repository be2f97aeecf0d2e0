/*
 * Flag that negates a whole clause. It renders as 0 or 1 in XML and as NOT or an empty string in
 * SQL, though SqlBuilder reads NegationValue directly to wrap the clause in NOT ( ... ).
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ConditionalExpressionDrive.EntityUnits
{
    /// <summary>
    /// Класс, отвечающий за аннулирование (отрицание) клаузы.
    /// </summary>
    public class NegationClauseStatement : ClauseStatement
    {
        bool negationValue;

        public static readonly NegationClauseStatement Positive;
        public static readonly NegationClauseStatement Negative;
        public static readonly string negationNodeName = "Negation";

        /// <summary>
        /// Positive and Negative are shared instances for callers outside the assembly, since the
        /// constructor is internal. XmlParser creates a new instance per clause instead.
        /// </summary>
        static NegationClauseStatement()
        {
            Positive = new NegationClauseStatement(false);
            Negative = new NegationClauseStatement(true);
        }

        internal NegationClauseStatement(bool eNegationValue) : base(NegationClauseStatement.negationNodeName)
        {
            this.negationValue = eNegationValue;
        }

        /// <summary>
        /// Значение, которое указывает на необходимость аннулирования клаузы.
        /// </summary>
        public override string XmlValue
        {
            get
            {
                // False gives 0 and true gives 1, the only texts XmlParser accepts back.
                if (!this.negationValue)
                    return "0";
                return "1";
            }
        }

        /// <summary>
        /// Строковое значение в формате SQL.
        /// </summary>
        public override string SqlValue
        {
            get
            {
                if (!this.negationValue)
                    return string.Empty;
                return "NOT";
            }
        }

        public bool NegationValue
        {
            get { return this.negationValue; }
        }
    }
}
