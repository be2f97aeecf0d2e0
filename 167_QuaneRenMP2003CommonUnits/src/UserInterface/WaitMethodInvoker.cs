namespace QuaneRen.MP2003.CommonUnits.UserInterface
{
	/// <summary>
	/// Действие, выполняемое под окном ожидания.
	/// </summary>
	public delegate void WaitMethodInvoker();
}
