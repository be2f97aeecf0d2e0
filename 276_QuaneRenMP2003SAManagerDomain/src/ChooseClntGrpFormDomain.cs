/*
 * Serves the client-group picker for discount conditions. GetClntGrps reads undeleted CLNTGRP rows
 * into code–name pairs on every call, with no caching. DiscFormDomain is declared across several
 * partial parts and answers most of the discount-window interfaces itself, so the chain from the
 * window down to the group picker mostly returns the same object.
 */
using System.Collections.Generic;
using System.Data;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Выбор групп клиентов (CLNTGRP).
	/// </summary>
	public interface IChooseClntGrpFormDomain
	{
		/// <summary>Действующие группы клиентов: код — название, по названию.</summary>
		List<KeyValuePair<int, string>> GetClntGrps();
	}

	public interface IUpdateDiscValAndCondFormDomain
	{
		IChooseClntGrpFormDomain IChooseClntGrpDomain { get; }
		IChooseDiscountClientFormDomain IChooseDiscountClientDomain { get; }
		IChooseDiscountArtFormDomain IChooseDiscountArtDomain { get; }
	}

	public interface IUpdateDiscFormDomain
	{
		IUpdateDiscValAndCondFormDomain IUpdateDiscValAndCondFormDomain { get; }
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateDiscFormDiscDomain IDiscDomain { get; }
		void Save();
		void Clear();
	}

	/// <summary>
	/// Домен окна скидок: здесь — только путь к выбору групп клиентов, которым пользуются
	/// условия скидок и рассылка.
	/// </summary>
	public interface IDiscFormDomain
	{
		IUpdateDiscFormDomain IUpdateDiscFormDomain { get; }
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IDiscFormDiscDomain IDiscDomain { get; }
		void Save();
		void Clear();
	}

	internal partial class DiscFormDomain : IDiscFormDomain, IUpdateDiscFormDomain, IUpdateDiscValAndCondFormDomain, IChooseClntGrpFormDomain
	{
		/// <summary>
		/// Unlike the accessors next to it, this one builds a new DiscFormDomain on every read.
		/// Each caller gets its own instance, and state held by one instance is not seen through
		/// another.
		/// </summary>
		public IUpdateDiscFormDomain IUpdateDiscFormDomain { get { return new DiscFormDomain(); } }
		public IUpdateDiscValAndCondFormDomain IUpdateDiscValAndCondFormDomain { get { return this; } }
		public IChooseClntGrpFormDomain IChooseClntGrpDomain { get { return this; } }

		public List<KeyValuePair<int, string>> GetClntGrps()
		{
			List<KeyValuePair<int, string>> result = new List<KeyValuePair<int, string>>();
			foreach (DataRow row in SADataBase.Select(
				"SELECT CLNTGRPID, CLNTGRPNAME FROM CLNTGRP WHERE DELFLAG = 0 ORDER BY CLNTGRPNAME, CLNTGRPID").Rows)
			{
				// Rows arrive sorted by name and then by id, so equal names keep a fixed order. A
				// null name is stored as an empty string, so callers can show Value without a null
				// check.
				result.Add(new KeyValuePair<int, string>(SADataBase.ToInt(row["CLNTGRPID"]), SADataBase.ToStr(row["CLNTGRPNAME"]) ?? ""));
			}
			return result;
		}
	}
}
