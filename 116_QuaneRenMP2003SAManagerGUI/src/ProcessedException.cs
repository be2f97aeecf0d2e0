/*
 * An Exception subclass that adds no members; its three constructors pass their arguments straight
 * to the base class.
 */
using System;

namespace QuaneRen.MP2003.SAManager.GUI {
	public class ProcessedException : Exception {
		public ProcessedException():base() {
		}

		public ProcessedException(string message) : base(message) {
		}

		public ProcessedException(string message, Exception innerException) : base(message, innerException) {
		}
	}
}
