namespace QuaneRen.Devices.BankTerminals
{
	/// <summary>Текст, который нужно напечатать (слип терминала).</summary>
	public delegate void PrintMessageEventHandler(object sender, MessageEventArgs e);

	/// <summary>Сообщение о ходе операции терминала.</summary>
	public delegate void StatusMessageEventHandler(object sender, MessageEventArgs e);
}
