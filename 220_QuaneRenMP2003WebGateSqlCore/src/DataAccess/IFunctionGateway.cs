/*
 * Storage contract for functions and their parameters: read all functions, the functions of one
 * group, or one function by database id; check whether a function or a parameter may be saved; and
 * create, update and delete each, with newly created objects returned through an out argument.
 */
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess
{
	/// <summary>
	/// Хранилище функций и их параметров.
	/// </summary>
	public interface IFunctionGateway
	{
		Function[] GetFunctions();
		bool CanBeSaved(Function function);
		void SetFunction(Function function);
		void Delete(Function function);
		void CreateNewFunction(out Function function, int groupId);
		Parameter[] GetFunctionParameters(int functionDbId);
		Function[] GetFunctionsOfGroup(int groupDbId);
		Function GetFunction(int dbId);
		bool CanParameterBeSaved(Function function, Parameter parameter);
		void SetParameter(Parameter parameter);
		void CreateParameter(out Parameter parameter, int functionDbId);
		void DeleteParam(Parameter parameter);
	}
}
