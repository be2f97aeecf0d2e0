using System;

namespace QuaneRen.Devices
{
	/// <summary>
	/// Текстовое сообщение устройства.
	/// </summary>
	public class MessageEventArgs : EventArgs
	{
		private readonly string message;
		private bool isForClient;

		public MessageEventArgs(string message)
		{
			this.message = message;
		}

		public string Message
		{
			get { return message; }
		}

		/// <summary>
		/// true - текст для покупателя (второй экземпляр слипа), false - для кассира.
		/// </summary>
		public bool IsForClient
		{
			get { return isForClient; }
			set { isForClient = value; }
		}

		/// <summary>
		/// Картинка к сообщению (QR-код оплаты и т.п.); null - нет.
		/// </summary>
		public System.Drawing.Image Image { get; set; }

		/// <summary>
		/// Код к сообщению (например, текст QR-кода); null - нет.
		/// </summary>
		public string Code { get; set; }
	}
}
