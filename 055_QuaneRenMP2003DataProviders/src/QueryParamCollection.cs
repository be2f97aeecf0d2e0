using System;
using System.Collections;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Parameters of a PrepQuery in the order they were added. Parameter names are compared
	/// without regard to case, as the database engines compare them.
	/// </summary>
	public class QueryParamCollection : CollectionBase
	{
		public QueryParamCollection()
		{
		}

		/// <summary>
		/// Parameter at the given position.
		/// </summary>
		public QueryParam this[int index]
		{
			get
			{
				return (QueryParam)List[index];
			}
		}

		/// <summary>
		/// Parameter with the given name.
		/// </summary>
		/// <exception cref="ArgumentException">No parameter has this name.</exception>
		public QueryParam this[string paramName]
		{
			get
			{
				return Find(paramName);
			}
		}

		/// <summary>
		/// Adds a parameter to the end of the collection.
		/// </summary>
		/// <param name="param">Parameter to add.</param>
		/// <returns>Position of the parameter.</returns>
		public int Add(QueryParam param)
		{
			return List.Add(param);
		}

		/// <summary>
		/// Whether a parameter has this name.
		/// </summary>
		public bool HasParameter(string paramName)
		{
			return IndexOf(paramName) >= 0;
		}

		/// <summary>
		/// Returns the value of the named parameter.
		/// </summary>
		/// <param name="paramName">Parameter name without the prefix.</param>
		/// <exception cref="ArgumentException">No parameter has this name.</exception>
		public object GetValue(string paramName)
		{
			return Find(paramName).ParamValue;
		}

		/// <summary>
		/// Sets the value of the named parameter.
		/// </summary>
		/// <param name="paramName">Parameter name without the prefix.</param>
		/// <param name="paramValue">New value; null is sent as DBNull.</param>
		/// <exception cref="ArgumentException">No parameter has this name.</exception>
		public void SetValue(string paramName, object paramValue)
		{
			Find(paramName).ParamValue = paramValue;
		}

		/// <summary>
		/// Names of the tables whose columns type the parameters, each once, in the order of
		/// their first parameter. Explicitly typed parameters are not counted.
		/// </summary>
		public string[] GetDirsList()
		{
			ArrayList dirs = new ArrayList();
			foreach (QueryParam param in List)
			{
				if (param.DbType.HasValue)
				{
					continue;
				}
				bool known = false;
				foreach (string dirName in dirs)
				{
					if (string.Compare(dirName, param.DirName, true) == 0)
					{
						known = true;
						break;
					}
				}
				if (!known)
				{
					dirs.Add(param.DirName);
				}
			}
			return (string[])dirs.ToArray(typeof(string));
		}

		/// <summary>
		/// Parameters typed by columns of the given table, in the order they were added.
		/// </summary>
		/// <param name="dirName">Table name as GetDirsList returns it.</param>
		public QueryParam[] GetParamList(string dirName)
		{
			ArrayList result = new ArrayList();
			foreach (QueryParam param in List)
			{
				if (!param.DbType.HasValue && string.Compare(param.DirName, dirName, true) == 0)
				{
					result.Add(param);
				}
			}
			return (QueryParam[])result.ToArray(typeof(QueryParam));
		}

		/// <summary>
		/// Parameters whose type is given by DbType and not by a table column.
		/// </summary>
		public QueryParam[] GetTypedParamList()
		{
			ArrayList result = new ArrayList();
			foreach (QueryParam param in List)
			{
				if (param.DbType.HasValue)
				{
					result.Add(param);
				}
			}
			return (QueryParam[])result.ToArray(typeof(QueryParam));
		}

		private int IndexOf(string paramName)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if (string.Compare(((QueryParam)List[i]).ParamName, paramName, true) == 0)
				{
					return i;
				}
			}
			return -1;
		}

		private QueryParam Find(string paramName)
		{
			int index = IndexOf(paramName);
			if (index < 0)
			{
				throw new ArgumentException(CultureStrings.ParamNotFound + paramName, "paramName");
			}
			return (QueryParam)List[index];
		}
	}
}
