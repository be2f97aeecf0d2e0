using System;

namespace QuaneRen.MP2003.MPASPServer.SettingsSupport
{
	/// <summary>
	/// Структура, описывающая один псевдоним из списка
	/// </summary>
	[Serializable]
	public class Alias : ICloneable
	{
		private Guid id;
		private string name = string.Empty;
		private string path = string.Empty;
		private bool enabled = true;
		private string description = string.Empty;
		private string startupFile = string.Empty;
		private string notFoundPagePath = string.Empty;

		/// <summary>
		/// Конструктор, требующий задания создаваемому элементу уникального имени
		/// </summary>
		/// <param name="name">Имя создаваемого элемента</param>
		public Alias(string name) : this(Guid.NewGuid(), name)
		{}

		/// <summary>
		/// Конструктор, требующий задания создаваемому элементу
		/// уникального имени и назначения для обработки
		/// </summary>
		/// <param name="id">Идентификатор назначения</param>
		/// <param name="name">Имя создаваемого элемента</param>
		public Alias(Guid id, string name)
		{
			// The id is never changed after construction, so it stays fixed for the life of the
			// object.
			this.id = id;
			this.name = name;
		}

		/// <summary>
		/// Идентификатор назначения
		/// </summary>
		public Guid ID
		{
			get { return id; }
		}

		/// <summary>
		/// Имя псевдонима
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Путь на локальном диске
		/// </summary>
		public string Path
		{
			get { return path; }
			set { path = value; }
		}

		/// <summary>
		/// Разрешен ли псевдоним к использованию
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		/// <summary>
		/// Описание псевдонима
		/// </summary>
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		/// <summary>
		/// Стартовая страница для отображения
		/// </summary>
		public string StartupFile
		{
			get { return startupFile; }
			set { startupFile = value; }
		}

		/// <summary>
		/// Страница, отображаемая при ошибке 404 (страница не найдена)
		/// </summary>
		public string NotFoundPagePath
		{
			get { return notFoundPagePath; }
			set { notFoundPagePath = value; }
		}

		#region ICloneable Members

		/// <summary>
		/// Клонирование текущего объекта
		/// </summary>
		/// <returns>Клонированный объект</returns>
		public object Clone()
		{
			// The copy keeps the same ID rather than getting a new Guid, so the original and the
			// copy still count as the same alias by ID and compare equal by Equals.
			Alias copy = new Alias(this.ID, this.Name);
			copy.description = this.Description;
			copy.enabled = this.Enabled;
			copy.notFoundPagePath = this.NotFoundPagePath;
			copy.path = this.Path;
			copy.startupFile = this.StartupFile;

			return copy;
		}

		#endregion

		/// <summary>
		/// Перегрузка метода ToString
		/// </summary>
		/// <returns>Строковое представление объекта</returns>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Перегрузка метода сравнения для размещения в коллекции
		/// </summary>
		/// <param name="obj">Объект для сравнения</param>
		/// <returns>True, если объекты одного типа и данные равны</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			// Exact type match is required, so an instance of a derived class never equals a plain
			// Alias even when all fields match.
			if (this.GetType() != obj.GetType())
				return false;

			Alias a = (Alias)obj;

			// Every field is compared, so two aliases with the same ID but a different name or
			// path are not equal.
			return ((this.id == a.id) &&
						(this.name == a.name) &&
						(this.path == a.path) &&
						(this.enabled == a.enabled) &&
						(this.description == a.description) &&
						(this.startupFile == a.startupFile) &&
						(this.notFoundPagePath == a.notFoundPagePath)
					);
		}

		/// <summary>
		/// Перегрузка метода получения хэш-кода
		/// </summary>
		/// <returns>Хэш-код объекта</returns>
		public override int GetHashCode()
		{
			// Each field that takes part in Equals also feeds the hash, so equal aliases always
			// produce equal hash codes.
			return
				this.id.GetHashCode() &
				this.name.GetHashCode() &
				this.path.GetHashCode() &
				this.enabled.GetHashCode() &
				this.description.GetHashCode() &
				this.startupFile.GetHashCode() &
				this.notFoundPagePath.GetHashCode();
		}
	}
}
