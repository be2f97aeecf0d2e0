namespace QuaneRen.Globals.Forms
{
	/// <summary>
	/// Обработчик события с описанием ошибки.
	/// </summary>
	public delegate void ErrorInfoEventHandler(object sender, ErrorInfoEventArgs e);
}
