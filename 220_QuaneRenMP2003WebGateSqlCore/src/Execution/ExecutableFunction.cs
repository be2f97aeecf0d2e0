using System;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Execution
{
	/// <summary>
	/// Функция вместе с группой, на соединении которой она выполняется.
	/// </summary>
	public class ExecutableFunction
	{
		private readonly Function function;
		private readonly Group group;

		public ExecutableFunction(Function function, Group group)
		{
			if (function == null)
				throw new ArgumentNullException("function");
			if (group == null)
				throw new ArgumentNullException("group");
			this.function = function;
			this.group = group;
		}

		public Function Function { get { return function; } }
		public Group Group { get { return group; } }

		/// <summary>
		/// Выполняется ли функция: активны она и её группа, у группы есть соединение.
		/// </summary>
		public bool IsExecutable
		{
			get { return function.IsActive && group.IsActive && group.Connection != null; }
		}
	}
}
