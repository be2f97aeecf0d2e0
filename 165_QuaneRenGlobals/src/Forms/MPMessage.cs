using System;
using System.Windows.Forms;

namespace QuaneRen.Globals.Forms
{
	/// <summary>
	/// Стандартные сообщения приложений: ошибки, предупреждения, информация и вопросы.
	/// Заголовок окна - название приложения. Если владелец - элемент управления другого
	/// потока, окно показывается в потоке владельца.
	/// </summary>
	public sealed class MPMessage
	{
		private delegate DialogResult ShowBoxDelegate(IWin32Window owner, string text,
			MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton);

		private delegate void ShowExDelegate(IWin32Window owner, string text, Exception exception);

		private MPMessage()
		{
		}

		#region Ошибки

		public static void ShowError(string text)
		{
			ShowError(null, text);
		}

		public static void ShowError(IWin32Window owner, string text)
		{
			ShowBox(owner, text, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Сообщение об ошибке с возможностью раскрыть подробности исключения.
		/// </summary>
		public static void ShowErrorEx(string text, Exception exception)
		{
			ShowErrorEx(null, text, exception);
		}

		/// <summary>
		/// Сообщение об ошибке с возможностью раскрыть подробности исключения.
		/// </summary>
		public static void ShowErrorEx(IWin32Window owner, string text, Exception exception)
		{
			Control control = GetLiveControl(ref owner);
			if (control != null && control.InvokeRequired)
			{
				control.Invoke(new ShowExDelegate(ShowErrorEx), new object[] { owner, text, exception });
				return;
			}

			using (MessageBoxExForm form = new MessageBoxExForm())
			{
				form.Show(owner, Caption, text, exception, MessageBoxIcon.Error);
			}
		}

		#endregion

		#region Предупреждения и информация

		public static void ShowWarning(string text)
		{
			ShowWarning(null, text);
		}

		public static void ShowWarning(IWin32Window owner, string text)
		{
			ShowBox(owner, text, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
		}

		public static void ShowInfo(string text)
		{
			ShowInfo(null, text);
		}

		public static void ShowInfo(IWin32Window owner, string text)
		{
			ShowBox(owner, text, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
		}

		#endregion

		#region Вопросы

		/// <summary>
		/// Вопрос Да/Нет. По умолчанию выбрано "Да".
		/// </summary>
		public static DialogResult YesNoQuestion(string text)
		{
			return YesNoQuestion(null, text);
		}

		/// <summary>
		/// Вопрос Да/Нет. По умолчанию выбрано "Да".
		/// </summary>
		public static DialogResult YesNoQuestion(IWin32Window owner, string text)
		{
			return ShowBox(owner, text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Вопрос Да/Нет/Отмена. По умолчанию выбрано "Да".
		/// </summary>
		public static DialogResult YesNoCancelQuestion(string text)
		{
			return ShowBox(null, text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Предупреждение с вопросом Да/Нет (подтверждение опасного действия).
		/// По умолчанию выбрано "Нет", чтобы случайное нажатие Enter ничего не меняло.
		/// </summary>
		public static DialogResult YesNoWarning(string text)
		{
			return ShowBox(null, text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
		}

		#endregion

		/// <summary>
		/// Заголовок сообщений - название приложения.
		/// </summary>
		internal static string Caption
		{
			get
			{
				try
				{
					return Application.ProductName;
				}
				catch (Exception)
				{
					// Без входной сборки (например, при вызове из чужого процесса) названия нет.
					return String.Empty;
				}
			}
		}

		private static DialogResult ShowBox(IWin32Window owner, string text,
			MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			Control control = GetLiveControl(ref owner);
			if (control != null && control.InvokeRequired)
			{
				return (DialogResult)control.Invoke(new ShowBoxDelegate(ShowBox),
					new object[] { owner, text, buttons, icon, defaultButton });
			}

			if (owner == null)
				return MessageBox.Show(text, Caption, buttons, icon, defaultButton);
			return MessageBox.Show(owner, text, Caption, buttons, icon, defaultButton);
		}

		/// <summary>
		/// Возвращает владельца как элемент управления, если он им является.
		/// Уничтоженный или ещё не созданный владелец заменяется на null: окно
		/// показывается без владельца.
		/// </summary>
		private static Control GetLiveControl(ref IWin32Window owner)
		{
			Control control = owner as Control;
			if (control == null)
				return null;
			if (control.IsDisposed || !control.IsHandleCreated)
			{
				owner = null;
				return null;
			}
			return control;
		}
	}
}
