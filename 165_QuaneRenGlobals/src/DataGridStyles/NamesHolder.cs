using System;

namespace QuaneRen.Globals.DataGridStyles
{
	/// <summary>
	/// Пара "значение - отображаемое имя". Списки таких пар служат источником данных
	/// для ComboBox (DisplayMember = "DisplayMember", ValueMember = "ValueMember")
	/// и для колонки NameViewColumn.
	/// </summary>
	[Serializable]
	public class NamesHolder
	{
		private readonly object valueMember;
		private readonly object displayMember;

		public NamesHolder(object valueMember, object displayMember)
		{
			this.valueMember = valueMember;
			this.displayMember = displayMember;
		}

		/// <summary>
		/// Хранимое значение (ключ).
		/// </summary>
		public object ValueMember
		{
			get { return valueMember; }
		}

		/// <summary>
		/// Имя, показываемое пользователю.
		/// </summary>
		public object DisplayMember
		{
			get { return displayMember; }
		}
	}
}
