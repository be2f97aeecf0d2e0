namespace GarvaNix.BaseTypes
{
    /// <summary>
    /// Whether an operation runs as a single exchange or in two steps.
    /// </summary>
    internal enum ScenaryType
    {
        Simple= 0,
        Step2
    }

    internal class Operation
    {
        internal ScenaryType Scenary { get; set; }
        /// <summary> Тип операции. </summary>
        internal OperationType OperationType { get; set; }

        /// <summary> Сумма операции. </summary>
        internal decimal? Amount { get; set; }

        /// <summary> Валюта операции. </summary>
        internal string Currency { get; set; }

        /// <summary>
        /// Refers back to an earlier transaction. It is set only for operations that act on one,
        /// such as a reversal.
        /// </summary>
        internal int? OriginalCode { get; set; }

        internal DetailReportType? DetailReport { get; set; }
    }
}
