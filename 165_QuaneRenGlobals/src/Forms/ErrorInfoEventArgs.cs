using System;

namespace QuaneRen.Globals.Forms
{
	/// <summary>
	/// Сведения об ошибке, которую элемент управления сообщает владельцу
	/// (например, неверное значение параметра в <see cref="ParametersPanel"/>).
	/// </summary>
	public class ErrorInfoEventArgs : EventArgs
	{
		private string message;

		public ErrorInfoEventArgs(string message)
		{
			this.message = message;
		}

		/// <summary>
		/// Текст ошибки для показа пользователю.
		/// </summary>
		public string Message
		{
			get { return message; }
		}
	}
}
