namespace QuaneRen.MP2003.CommonUnits.UserInterface
{
	/// <summary>
	/// Значение признака для выбора в окне: да или нет.
	/// </summary>
	public class CheckProperty
	{
		private readonly bool value;
		private readonly string name;

		public CheckProperty(bool value, string name)
		{
			this.value = value;
			this.name = name;
		}

		public bool Value
		{
			get { return value; }
		}

		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Оба значения признака: "Нет", "Да".
		/// </summary>
		public static CheckProperty[] GetList()
		{
			return new CheckProperty[] { new CheckProperty(false, "Нет"), new CheckProperty(true, "Да") };
		}

		public override string ToString()
		{
			return name;
		}
	}
}
