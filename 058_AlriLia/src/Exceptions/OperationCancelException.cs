using System;

namespace AlriLia.Exceptions
{
    /// <summary>
    /// Exception при не удачной отмене операции.
    /// </summary>
    internal class OperationCancelException : Exception
    {
        /// <summary>
        /// Carries no message, so the catching code relies on the type alone.
        /// </summary>
        public OperationCancelException() { }
    }
}
