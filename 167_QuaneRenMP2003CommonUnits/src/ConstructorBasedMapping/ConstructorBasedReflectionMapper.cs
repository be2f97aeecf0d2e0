using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators;

namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping
{
	/// <summary>
	/// Строит объекты T из строк таблицы: для каждой строки создатели параметров дают
	/// аргументы, и вызывается открытый конструктор T с этими аргументами (в том же порядке).
	/// </summary>
	public abstract class ConstructorBasedReflectionMapper<T>
	{
		protected abstract IEnumerable<IParameterCreator> GetConstructorParameterCreators();

		public IEnumerable<T> CreateFromTable(DataTable table)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			List<IParameterCreator> creators = new List<IParameterCreator>(GetConstructorParameterCreators());
			List<T> result = new List<T>();
			foreach (DataRow row in table.Rows)
			{
				object[] args = new object[creators.Count];
				for (int i = 0; i < args.Length; i++)
				{
					args[i] = creators[i].CreateParameter(row);
				}
				result.Add((T)Activator.CreateInstance(typeof(T), args));
			}
			return result;
		}
	}
}
