namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain
{
	/// <summary>
	/// Параметр функции: имя параметра в адресе запроса и в тексте запроса (:имя); тип значения
	/// берётся из поля таблицы TableName.FieldName, без таблицы значение передаётся строкой.
	/// </summary>
	public class Parameter
	{
		private int parameterDbId;
		private int functionId;
		private string name;
		private string tableName;
		private string fieldName;

		public Parameter(int parameterDbId, int functionId, string name, string tableName, string fieldName)
		{
			this.parameterDbId = parameterDbId;
			this.functionId = functionId;
			this.name = name;
			this.tableName = tableName;
			this.fieldName = fieldName;
		}

		public int ParameterDbId { get { return parameterDbId; } }
		public int FunctionId { get { return functionId; } }
		public string Name { get { return name; } set { name = value; } }
		public string TableName { get { return tableName; } set { tableName = value; } }
		public string FieldName { get { return fieldName; } set { fieldName = value; } }

		public override bool Equals(object obj)
		{
			Parameter other = obj as Parameter;
			return other != null && other.parameterDbId == parameterDbId && other.functionId == functionId;
		}

		public override int GetHashCode()
		{
			return parameterDbId.GetHashCode() ^ functionId.GetHashCode();
		}

		public override string ToString()
		{
			return name;
		}
	}
}
