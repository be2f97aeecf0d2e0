using System;

namespace QuaneRen.Devices
{
	public delegate void StringDataInputedEventHandler(object sender, StringDataInputedEventArgs e);

	/// <summary>
	/// Строка, пришедшая от устройства ввода.
	/// </summary>
	public class StringDataInputedEventArgs : EventArgs
	{
		private readonly string message;
		private readonly bool pieceOfMessage;

		/// <param name="message">Строка.</param>
		/// <param name="pieceOfMessage">true - пришла только часть сообщения.</param>
		public StringDataInputedEventArgs(string message, bool pieceOfMessage)
		{
			this.message = message;
			this.pieceOfMessage = pieceOfMessage;
		}

		public string Message
		{
			get { return message; }
		}

		public bool PieceOfMessage
		{
			get { return pieceOfMessage; }
		}
	}
}
