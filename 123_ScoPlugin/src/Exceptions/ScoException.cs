/*
 * Exception that carries an ErrorType category and an IsUser flag alongside the usual message and
 * inner exception.
 */
using System;
using ScoPlugin.Common.BaseTypes.Enums;

namespace ScoPlugin.Exceptions
{
	public class ScoException : Exception
	{		
		public ErrorType ErrorType { get; set; }

        /// <summary>
        /// No constructor sets this, so it stays false unless a caller assigns it.
        /// </summary>
        public bool IsUser { get; set; }

		public ScoException(ErrorType type)
		{
			ErrorType = type;
		}

        public ScoException(ErrorType type, string message)
            : base(message)
        {
            ErrorType = type;
        }

		public ScoException(ErrorType type, string message, Exception innerException)
			: base(message, innerException)
		{
			ErrorType = type;
		}		
	}
}
