using System.Windows.Forms;

namespace QuaneRen.MP2003.CashDesk.Globals.Forms
{
	/// <summary>
	/// Быстрая клавиша команды кассы: номер команды, клавиша, название и описание.
	/// </summary>
	public class FastKey
	{
		public FastKey(int id, Keys key, string name, string description)
		{
			Id = id;
			Key = key;
			Name = name;
			Description = description;
		}

		public int Id { get; private set; }

		public Keys Key { get; private set; }

		public string Name { get; private set; }

		public string Description { get; private set; }

		/// <summary>Клавиша, как её видит кассир ("1", "Esc", "←").</summary>
		public string KeyName
		{
			get
			{
				if (Key >= Keys.D0 && Key <= Keys.D9)
				{
					return (Key - Keys.D0).ToString();
				}
				switch (Key)
				{
					case Keys.Escape:
						return "Esc";
					case Keys.Left:
						return "←";
					case Keys.Right:
						return "→";
					default:
						return Key.ToString();
				}
			}
		}
	}
}
