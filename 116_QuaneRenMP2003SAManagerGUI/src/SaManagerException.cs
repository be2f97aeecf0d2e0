using System;

namespace QuaneRen.MP2003.SAManager.GUI {
	/// <summary>
	/// Adds no members. Only the type distinguishes it from Exception.
	/// </summary>
	public class SaManagerException : Exception {
		public SaManagerException():base() {
		}

		public SaManagerException(string message) : base(message) {
		}

		public SaManagerException(string message, Exception innerException) : base(message, innerException) {
		}
	}
}
