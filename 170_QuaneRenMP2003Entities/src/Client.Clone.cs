namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Копия клиента для редактирования в форме клиента кассы (095).
	/// </summary>
	public partial class Client
	{
		/// <summary>
		/// Поверхностная копия: тот же загрузчик и уже загруженная группа.
		/// </summary>
		public Client Clone()
		{
			return (Client)MemberwiseClone();
		}
	}
}
