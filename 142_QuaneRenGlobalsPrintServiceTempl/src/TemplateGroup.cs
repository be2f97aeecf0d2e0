using System;

namespace QuaneRen.Globals.PrintService.Templates
{
	/// <summary>
	/// Представляет класс для описания группы компонентов печатной формы для вывода их в панель инструментов.
	/// </summary>
	[Serializable]
	public class TemplateGroup
	{
		private ComponentType componentType;

		/// <summary>
		/// Создает экземпляр объекта TemplateGroup
		/// </summary>
		/// <param name="componentType">Тип компонентов, которые будут выводиться</param>
		public TemplateGroup(ComponentType componentType)
		{
			this.componentType = componentType;
		}

		/// <summary>
		/// Создает экземпляр объекта TemplateGroup для элементов (ComponentType.Item)
		/// </summary>
		public TemplateGroup() : this(ComponentType.Item)
		{
		}

		/// <summary>
		/// Возвращает имя группы компонентов печатной формы.
		/// </summary>
		public string Name
		{
			get
			{
				// Only Item and Band have a display name; any other ComponentType throws
				// NotImplementedException.
				switch (ComponentType)
				{
					case ComponentType.Item:
						return CultureStrings.TemplateGroupItemName;
					case ComponentType.Band:
						return CultureStrings.TemplateGroupBandName;
					default:
						throw new NotImplementedException();
				}
			}
		}

		/// <summary>
		/// Возвращает тип компонентов, которые будут выводиться под эти именем в панель инструментов.
		/// </summary>
		public ComponentType ComponentType
		{
			get { return componentType; }
		}

		/// <summary>
		/// Возвращает имя группы.
		/// </summary>
		public override string ToString()
		{
			// The toolbox shows the group by its localized name, so ToString can throw on an
			// unsupported type, like Name.
			return Name;
		}
	}
}
