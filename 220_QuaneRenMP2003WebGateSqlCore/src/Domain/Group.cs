/*
 * Holds a function group: its name, active flag and the Connection its functions run on. Equality
 * and hash use DbId only, so a group edited in place still matches itself in sets and
 * dictionaries; ToString returns the name.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain
{
	/// <summary>
	/// Группа функций: функции группы выполняются на её соединении.
	/// </summary>
	public class Group
	{
		private int dbId;
		/// <summary>
		/// Not checked for null here, neither in the constructor nor in the setter.
		/// </summary>
		private Connection connection;
		private string name;
		private bool isActive;

		public Group(int dbId, Connection connection, string name, bool isActive)
		{
			this.dbId = dbId;
			this.connection = connection;
			this.name = name;
			this.isActive = isActive;
		}

		public int DbId { get { return dbId; } }
		public string Name { get { return name; } set { name = value; } }
		public Connection Connection { get { return connection; } set { connection = value; } }
		/// <summary>Функции неактивной группы не выполняются.</summary>
		public bool IsActive { get { return isActive; } set { isActive = value; } }

		public override bool Equals(object obj)
		{
			Group other = obj as Group;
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
