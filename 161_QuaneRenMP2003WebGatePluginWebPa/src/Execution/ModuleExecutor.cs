using System;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution
{
	/// <summary>
	/// Модуль, выполняемый на источнике данных из пула плагина.
	/// </summary>
	public abstract class ModuleExecutor : ModuleExecutorBase
	{
		protected ModuleExecutor(String eName, Boolean eIsPostModule)
			: base(eName, eIsPostModule)
		{
		}

		/// <summary>
		/// Выполняет модуль с разобранными параметрами.
		/// </summary>
		public abstract DataSet ExecuteModule(ParameterSet parameterSet, IDbFacade dbFacade);
	}
}
