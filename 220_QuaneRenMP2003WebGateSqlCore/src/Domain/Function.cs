/*
 * Holds one callable function: its SQL text, query kind, active flag, owning group id and ordered
 * parameter list. Identity is DbId only. SetParam, AddParameter and DeleteParam edit the list in
 * place, and SetParam and DeleteParam find entries through List equality, that is
 * Parameter.Equals.
 */
using System.Collections.Generic;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain
{
	/// <summary>
	/// Функция: текст запроса, его вид и параметры; вызывается по имени (/PluginID/имя?параметр=значение).
	/// </summary>
	public class Function
	{
		private int dbId;
		private int groupId;
		private string name;
		private string sqlText;
		private SQLQueryType queryType;
		private bool isActive;
		private List<Parameter> parameters;

		public Function(int dbId, int groupId, string name, string sqlText, SQLQueryType queryType, bool isActive, List<Parameter> parameters)
		{
			this.dbId = dbId;
			this.groupId = groupId;
			this.name = name;
			this.sqlText = sqlText;
			this.queryType = queryType;
			this.isActive = isActive;
			// A null list is replaced by an empty one, so Parameters is never null and callers can
			// loop over it without a check.
			this.parameters = parameters ?? new List<Parameter>();
		}

		public int DbId { get { return dbId; } }
		public int GroupId { get { return groupId; } set { groupId = value; } }
		public string Name { get { return name; } set { name = value; } }
		public string SqlText { get { return sqlText; } set { sqlText = value; } }
		public SQLQueryType QueryType { get { return queryType; } set { queryType = value; } }
		/// <summary>Неактивная функция не выполняется (новая функция неактивна, пока не задан её запрос).</summary>
		public bool IsActive { get { return isActive; } set { isActive = value; } }
		public List<Parameter> Parameters { get { return parameters; } }

		/// <summary>
		/// Заменяет параметр с тем же идентификатором.
		/// </summary>
		public void SetParam(Parameter parameter)
		{
			// IndexOf matches by Equals, so the incoming object takes the place of the stored one
			// it equals; a parameter that is not in the list is ignored, not added.
			int index = parameters.IndexOf(parameter);
			if (index >= 0)
				parameters[index] = parameter;
		}

		public void AddParameter(Parameter parameter)
		{
			parameters.Add(parameter);
		}

		public void DeleteParam(Parameter parameter)
		{
			// Remove also matches by Equals and does nothing when no entry matches.
			parameters.Remove(parameter);
		}

		public override bool Equals(object obj)
		{
			Function other = obj as Function;
			return other != null && other.dbId == dbId;
		}

		public override int GetHashCode()
		{
			return dbId.GetHashCode();
		}

		public override string ToString()
		{
			return name;
		}
	}
}
