using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.SAManager.Domain.BaseFunctionality
{
	/// <summary>
	/// Группа справочника в дереве групп: родитель (null у корневой), признак удаления и объекты
	/// группы, показанные последними.
	/// </summary>
	[Serializable]
	public abstract class BaseGroup : ICloneable
	{
		private int id;
		private string name;
		private BaseGroup parentGroup;
		private bool isDeleted;
		[NonSerialized]
		private List<object> objects = new List<object>();

		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public BaseGroup ParentGroup
		{
			get { return parentGroup; }
			set { parentGroup = value; }
		}

		public bool IsDeleted
		{
			get { return isDeleted; }
			set { isDeleted = value; }
		}

		public object[] Objects
		{
			get { return objects.ToArray(); }
		}

		public void ClearObjects()
		{
			objects.Clear();
		}

		public void AddRangeObject(object[] items)
		{
			objects.AddRange(items);
		}

		/// <summary>Копия группы без её объектов; родитель — тот же объект.</summary>
		public object Clone()
		{
			BaseGroup copy = (BaseGroup)MemberwiseClone();
			copy.objects = new List<object>();
			return copy;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
